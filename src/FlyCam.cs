/*
 * Sets full screen, then each frame yaws by half the mouse X and pitches by half its offset from
 * screen middle, moving 0.1 units forward.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Screen.fullScreen = true;
	}
	
	// Update is called once per frame
	void Update ()
	{			
		Quaternion rot = transform.rotation;		
		rot = Quaternion.AngleAxis(Input.mousePosition.x*0.5f, new Vector3(0.0f,1.0f,0.0f))*Quaternion.AngleAxis((Input.mousePosition.y - Screen.height * 0.5f)*0.5f, new Vector3(1.0f,0.0f,0.0f));
		transform.rotation = rot;
		Vector3 pos = transform.position;
		pos+=transform.forward* 0.1f;
		transform.position = pos;
	}
}
