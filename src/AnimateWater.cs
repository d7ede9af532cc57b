using UnityEngine;

public class AnimateWater : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Using .material makes a separate copy of the material for this renderer.
		GetComponent<MeshRenderer>().material.SetFloat("_Tim",Time.time);


	}
}
