/*
 * Holds width and height fields; Start and Update are empty.
 */
using UnityEngine;

public class FixedAspectCamera : MonoBehaviour {

	float _width;
	float _height;

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
