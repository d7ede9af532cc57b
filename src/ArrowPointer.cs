using UnityEngine;

public class ArrowPointer : MonoBehaviour {

	Vector3 OrigPos;
	public float speed = 1;
	// Use this for initialization
	void Start () {
		OrigPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Bobs up to 1 unit each way along its current up axis. One cycle takes 2π/speed seconds.
		transform.position = OrigPos + transform.up *Mathf.Sin(Time.time*speed);

	}
}
