using UnityEngine;

public class AutoScale : MonoBehaviour {
	
	public float speed = 5;
	
	Vector3 OrigScale;
	// Use this for initialization
	void Start () {
		OrigScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Pulses the start scale by ±5%.
		transform.localScale = OrigScale*(1.0f + Mathf.Sin(Time.time*speed)*0.05f);

	}
}
