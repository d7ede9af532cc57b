/*
 * After TriggerMove, moves this object in a straight line to TargetTrans over about one second,
 * turning it toward the travel direction. It then eases toward the target's rotation and sets
 * Done.
 */
using UnityEngine;

public class MoveToPoint : MonoBehaviour 
{
	//members
	Vector3 OrigPos;
	Vector3 TargetPos;
	public Transform TargetTrans;
	Quaternion FinalRot;
	bool moving;
	float _T;
	Vector3 TargetDir;
	public bool Done;

	// Use this for initialization
	void Start () 
	{
		
	}

	/// <summary>
	/// Takes a snapshot of start, target and direction, so later movement of TargetTrans is not
	/// followed.
	/// </summary>
	public void TriggerMove()
	{
		moving = true;
		
		OrigPos = transform.position;
		TargetPos = TargetTrans.position;
		TargetDir = TargetPos - OrigPos;
		TargetDir.Normalize();
	
		_T=0.0f;
		FinalRot = TargetTrans.rotation;
		Done=false;
	}
	
	// Update is called once per frame
	void Update () {
		if(moving)
		{
			
			if(_T<1.0f)
			{
				//lerp the position
				_T+=Time.deltaTime;
				// _T may pass 1 on the last step; Lerp clamps it, so the object lands exactly on
				// TargetPos.
				transform.position = Vector3.Lerp(OrigPos,TargetPos,_T);
				
				//lerp the direction
				Quaternion targetRot = Quaternion.LookRotation( TargetDir, Vector3.up );
				// Uses a fixed factor of 0.1 per frame, so turn speed depends on frame rate.
				transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, 0.1f);
			}
			else
			{
				
				Done=true;
				transform.rotation = Quaternion.Lerp(transform.rotation, FinalRot, 0.1f);
			}
				
		}
			
	}
}
