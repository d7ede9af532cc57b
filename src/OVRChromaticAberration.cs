/*
 * Toggles OVRManager's chromatic setting with a gamepad button, X by default, starting from off
 * because the flag defaults to false.
 */
using UnityEngine;

public class OVRChromaticAberration : MonoBehaviour
{
    bool chromatic;
    public OVRGamepadController.Button toggleButton = OVRGamepadController.Button.X;

    void Start()
    {
        OVRManager.instance.chromatic = chromatic;
    }

    void Update()
    {
        if (OVRGamepadController.GPC_GetButtonDown(toggleButton))
        {
            chromatic = !chromatic;
            OVRManager.instance.chromatic = chromatic;
        }
    }
}
