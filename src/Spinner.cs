using UnityEngine;

public class Spinner : MonoBehaviour {
		
	public float speed = 1.0f;
	public Vector3 Axis = Vector3.forward;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//Don't run if the game is paused
		if (Time.timeScale < 0.01f)
			return;
		
		// Rotates by speed degrees per frame, so the spin rate depends on frame rate.
		transform.Rotate(Axis*speed);
	}
}
