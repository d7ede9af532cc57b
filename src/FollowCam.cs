/*
 * Each Update, places and aims the camera at targetObject's follow position in one of three modes,
 * then lifts it onto any collider found by a vertical ray. The two flat modes stay the target's
 * followDistance back along the horizontal direction, tilted by verticleOffset. The velocity mode
 * also leads its aim by smoothed Rigidbody velocity. Follow_Direct keeps the full 3D direction.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
	public CameraTrackable targetObject;
	public float followDist = 5.0f;
	public float verticleOffset = 0.25f;
	public FollowMode mode = FollowMode.FollowFlat;
	private Vector3 smoothOffset = new Vector3(0.0f, 0.0f, 0.0f);
	public enum FollowMode
	{
		Follow_Direct,
		FollowFlat,
		FollowFlatPlusVel
	}
	// Use this for initialization
	void Start ()
	{
		// The smoothing below works per frame, so the frame cap sets its rate.
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (mode == FollowMode.FollowFlatPlusVel)
		{
			Vector3 rel = targetObject.GetCameraFollowPosition() - this.transform.position;
			rel.y = 0.0f;
			Vector3 nrel = rel;
			nrel.Normalize();
			// Lowering the flat direction before renormalising puts the camera above the target;
			// 0.25 gives about 14 degrees of tilt.
			nrel.y-=verticleOffset;
			nrel.Normalize();
			Vector3 newPos = targetObject.GetCameraFollowPosition() - nrel * targetObject.followDistance; 
			transform.position = newPos;

			Vector3 vel = targetObject.GetComponent<Rigidbody>().velocity * 0.1f;
			// Each frame moves the offset 10% toward one tenth of the velocity, so the aim lags
			// behind changes.
			smoothOffset = smoothOffset + (vel - smoothOffset) * 0.1f;
			rel = targetObject.GetCameraFollowPosition() + smoothOffset - transform.position;
			rel.Normalize();
			Quaternion ori = Quaternion.LookRotation(rel, Vector3.up);
			transform.rotation = ori;
			
		}
		else if (mode == FollowMode.FollowFlat)
		{
			Vector3 rel = targetObject.GetCameraFollowPosition() - this.transform.position;
			rel.y = 0.0f;
			Vector3 nrel = rel;
			nrel.Normalize();
			nrel.y-=verticleOffset;
			nrel.Normalize();
			Vector3 newPos = targetObject.GetCameraFollowPosition() - nrel * targetObject.followDistance; 
			transform.position = newPos;
			rel = targetObject.GetCameraFollowPosition() - transform.position;
			rel.Normalize();
			Quaternion ori = Quaternion.LookRotation(rel, Vector3.up);
			transform.rotation = ori;
			
		}
		else
		{
			Vector3 toTarget = targetObject.GetCameraFollowPosition() - this.transform.position;
			Vector3 rel = toTarget;
			rel.Normalize();
		
			Vector3 newPos = targetObject.GetCameraFollowPosition() - rel * targetObject.followDistance; 
			transform.position = newPos;
							
			toTarget = targetObject.GetCameraFollowPosition() - this.transform.position;
			toTarget.Normalize();
			Quaternion ori = Quaternion.LookRotation(toTarget, Vector3.up);
		
			transform.rotation = ori;
		}

		PreventGeometryClipping();
	}
	void PreventGeometryClipping()
	{
		float dist = 5.0f;
		Vector3 pos = transform.position + Vector3.up * dist;
		Vector3 dir = -Vector3.up;
		Ray ray = new Ray(pos, dir);
		RaycastHit hit;
		// The ray starts 5 units above the camera and runs 10 units down, so it finds surfaces
		// within 5 units either side. The camera is then placed 5 units above the hit.
		bool hitObject = Physics.Raycast(ray, out hit, dist*2.0f);
		if (hitObject)
		{
			transform.position = hit.point - dist * dir;
		}
	}
}
