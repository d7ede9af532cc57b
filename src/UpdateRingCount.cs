/*
 * Each frame writes collected and total rings from GameGlobals into this TextMesh, for example
 * Rings:3/10.
 */
using UnityEngine;

public class UpdateRingCount : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        GetComponent<TextMesh>().text = "Rings:" + GameGlobals.ringsCollected + "/" + GameGlobals.totalRings;
    }
}
