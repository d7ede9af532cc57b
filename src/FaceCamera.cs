using UnityEngine;

public class FaceCamera : MonoBehaviour {
    
    public FaceCamera()
    {
    }


    // Use this for initialization
    void Start ()  {
        // Forward points away from the camera, set once at start; later moves don't update it.
        Vector3 dir = transform.position - Camera.main.transform.position;
        dir.Normalize();
        transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
    }
	
	// Update is called once per frame
	void Update () 
    {
	}
}
