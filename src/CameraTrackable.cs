using UnityEngine;

/// <summary>
/// Camera trackable is an object which is tracked by
/// the camera follow logic
/// </summary>
public class CameraTrackable : MonoBehaviour {
	
	//Which position does the camera target?
	public float verticleOffset;
	
	//How far is the camera from this object
	public float followDistance = 8.0f;
	
	/// <summary>
	/// The point the camera aims at: this object's position lifted by verticleOffset along world
	/// up.
	/// </summary>
	public Vector3 GetCameraFollowPosition()
	{ 
		return transform.position + Vector3.up* verticleOffset;
	}
}
