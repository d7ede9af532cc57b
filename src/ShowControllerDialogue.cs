/*
 * Each frame shows one of two objects depending on whether a joystick is connected: the dialogue
 * while none is present, the play object once one appears.
 */
using UnityEngine;

public class ShowControllerDialogue : MonoBehaviour {

    public GameObject _Dialogue;

    public GameObject _Play;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(_Dialogue.activeSelf == true)
        {
            // The switch happens only when the connection state disagrees with what is shown, so
            // SetActive is not called on every frame.
            if(Input.GetJoystickNames().Length > 0)
            {
                _Dialogue.SetActive(false);
                _Play.SetActive(true);
            }
        }
        else
        {
            if (Input.GetJoystickNames().Length == 0)
            {
                _Dialogue.SetActive(true);
                _Play.SetActive(false);

            }
        }
	}
}
