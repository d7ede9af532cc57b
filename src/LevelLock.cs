using UnityEngine;

public class LevelLock : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// One degree per frame about Y, so the spin speed follows the frame rate.
		transform.Rotate(new Vector3(0,1,0));
		
		
	}
}
