using UnityEngine;

/// <summary>
/// Rotates an object
/// </summary>
public class PingPongRotator : MonoBehaviour {

	public float speed = 1.0f;
	public Vector3 axis = new Vector3(0,0,1);
	
	public float maxAngle = 45.0f;
	public float minAngle = -45.0f;
	private float angle;
	public int state = 0;
	public bool natural;

	private LevelLogic _logic;

	// Use this for initialization
	void Start () {
		_logic = FindObjectOfType<LevelLogic>();
	}
		
	// Update is called once per frame
	void Update () {
		
		// Rotation is frozen while the level intro plays.
		if (_logic && _logic.IsIntroActive())
			return;
		
		// Natural mode swings smoothly as sin(angle) times maxAngle; angle here acts as a phase in
		// radians, so speed 1 gives one full swing every 2π seconds.
		if (natural) {
			//Rotate it using a sine wave
			if (state == 0) {
				angle += speed * Time.deltaTime;
				transform.localRotation = Quaternion.Euler(axis * Mathf.Sin(angle) * maxAngle);
			}
		} else {
			//Manually set the angle
			if (state == 0) {
				angle += speed * Time.deltaTime;
				transform.localRotation = Quaternion.Euler(axis * angle);
				if (angle > maxAngle)
					state = 1;
			} 
			if (state == 1) {
				angle -= speed * Time.deltaTime;
				transform.localRotation = Quaternion.Euler(axis * angle);
				if (angle < minAngle)
					state = 0;
			}
		}
	}
}
