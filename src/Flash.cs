/*
 * Every second, moves the object between z 1 and z 100 while keeping its X and Y.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	float TimeValue;
	bool FlashOn;
	void Start ()
	{
		TimeValue = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		TimeValue+=Time.deltaTime;

		if (TimeValue>1.0f)
		{
			TimeValue = 0.0f;
			FlashOn = !FlashOn;
		}

		if (FlashOn)
		{
			Vector3 pos = transform.position;
			pos.z = 1.0f;
			transform.position = pos;
		}
		else
		{
			Vector3 pos = transform.position;
			pos.z = 100.0f;
			transform.position = pos;
		}
	}
}
