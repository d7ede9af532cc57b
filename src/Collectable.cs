/*
 * After Collect, the scale halves each frame from 10 and drops below 0.1 on the seventh frame,
 * which deactivates the object; Reset restores it.
 */
using UnityEngine;

public class Collectable : MonoBehaviour 
{
	public int state;
	float scale = 10.0f;
	// Use this for initialization
	void Start ()
	{
		Reset();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (state == 1)
		{
			scale*=0.5f;
			transform.localScale = new Vector3(scale, scale, scale);
		}
		if (scale <= 0.1f)
		{
			gameObject.SetActive(false);
		}
	}
	public void Reset()
	{
		state = 0;
		scale = 10.0f;
		gameObject.SetActive(true);
		transform.localScale = new Vector3(scale, scale, scale);
	}
	public void Collect()
	{
		state = 1;
	}
}
