/*
 * Each frame finds the GravityCentre and has it orient this object to the floor.
 */
using UnityEngine;

public class RightWayUp : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		GravityCentre gravSrce = FindObjectOfType<GravityCentre>();
		gravSrce.OrientToFloor(gameObject);
	}
}
