/*
 * Tracks the object's per-frame movement and rotation so getDelta can move a point riding on it.
 */
using UnityEngine;

public class MovingBase : MonoBehaviour 
{
	
	public Vector3 delta= Vector3.zero;
	
	Vector3 oldPos;
	
	Quaternion deltaRot;
	Quaternion oldRot;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public Vector3 getDelta(Vector3 pos)
	{
		Vector3 rel = pos - (transform.position - delta);
		
		Vector3 unrotatedRel = rel;
		
		
		// E.g. a 90° turn about z carries offset (1,0,0) to (0,1,0), adding (−1,1,0) to delta.
		rel = deltaRot*rel;
		
		Vector3 delt =rel - unrotatedRel;
		
		return delt + delta;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		delta = transform.position - oldPos;
		deltaRot = transform.rotation * Quaternion.Inverse(oldRot);
		oldPos = transform.position;
		oldRot = transform.rotation;
	}
}
