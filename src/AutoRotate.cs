using UnityEngine;

public class AutoRotate : MonoBehaviour {
	
	public float speed = 1;
	public Vector3 axis = new Vector3(1,0,0);
	
	float angle;
	
	LevelLogic _logic;
	// Use this for initialization
	void Start () 
		{
		_logic = FindObjectOfType(typeof(LevelLogic)) as LevelLogic;
		}
	
	// Update is called once per frame
	void Update () 
		{
		
		// Pauses during the intro. With no LevelLogic in the scene it always spins.
		if (!_logic || !_logic.IsIntroActive()) {
			angle +=  speed * Time.deltaTime;
			// The angle is in degrees. Scaling axis by angle means a longer axis spins faster.
			transform.localRotation = Quaternion.Euler(axis*angle);
		}


		}
}
