using UnityEngine;

public class RollingRoad : MonoBehaviour {
	
	private Vector3 initialPosition;
	private CharacterController2D character;

	// Use this for initialization
	void Start () {
		character = FindObjectOfType<CharacterController2D>();
		initialPosition = transform.position;
	}
	
	public void Reset()
	{
		Debug.Log("resetting");
		transform.position = initialPosition;
	}
	
	// Update is called once per frame
	void Update () {
		//Don't run if the game is paused
		if (Time.timeScale < 0.01f)
			return;
		
		//Don't run if the last diamond has been hit
		LevelLogic logic = FindObjectOfType<LevelLogic>();
		if (logic.IsInputLocked()) {
			return;
		}
		
		Vector3 speed = new Vector3(0,0,-3.0f);
		transform.position = transform.position + speed;
		//Reset back to start if we go too far down the road
		if ((transform.position.z < -500) && (FindObjectOfType<FinalLevelLogic>().GetState() == FinalLevelLogic.FinalLevelState.Main)) {
			Vector3 newPos  = new Vector3(Random.Range(-50.0f,50.0f),0,500);
			transform.position = newPos;
			
			float scaleMod = Random.Range(-10.0f,10.0f) + 15.0f;
			transform.localScale= Vector3.one*scaleMod;
		}
		
		Vector3 diff = character.transform.position - transform.position;
		
		//Trigger death if we hit the character
		if (diff.magnitude < transform.localScale.x*0.5f) {
			Reset( );
			RollingRoad[] roads = FindObjectsOfType<RollingRoad>();
			for (int i = 0; i < roads.Length; i++) {
				roads[i].Reset();
			}

			character.alive = false;
		}
	}

}
