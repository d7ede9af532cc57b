using UnityEngine;

/// <summary>
/// Has no behaviour; only its presence on a GameObject can matter.
/// </summary>
public class CantGrab : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
