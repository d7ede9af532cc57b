using UnityEngine;

public class SkyBox : MonoBehaviour {
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void LateUpdate () {
		//Move next to the camera every frame
		transform.position = Camera.main.transform.position;
	}
}
