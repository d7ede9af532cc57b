/*
 * Runs a front-end, gameplay and result loop from LateUpdate, based on GameGlobals.mode. The menu
 * state parks the player far below the scene until triggerGameStart is set. StartGame then
 * activates the chosen vehicle, resets the collectables, and places the player and camera at the
 * start marker. Gameplay adds up time, detects ring pickups and switches to Result on timeout or
 * when every ring is taken. The result screen returns to the front end on a mouse release.
 * Collectables are gathered once in Start, and their count becomes totalRings.
 */
using UnityEngine;

public class GameLogicController : MonoBehaviour
{
	public GameObject HUDObject;
	public GameObject MenuObject;
	public GameObject ResultObject;
	public GameObject startPosObject;
	public CameraTrackable playerObject;
	public CameraTrackable playerRunObject;
	public CameraTrackable playerFlyObject;
	private Collectable[] _allCollectables;
	public FollowCam gameCamera;

	void Start ()
	{
		// Work out how many collectables we have in the scene and assign it to a static global.
		_allCollectables = FindObjectsOfType(typeof(Collectable)) as Collectable[];
		GameGlobals.totalRings = _allCollectables.Length;
		GameGlobals.ringsCollected = 0;

	}

	/// <summary>
	/// Running in LateUpdate means this logic sees the state left by every script's Update in the
	/// same frame.
	/// </summary>
	void LateUpdate ()
	{
		switch (GameGlobals.mode) {
		case GameGlobals.GameMode.FrontEnd:
			{
				UpdateMenuLogic ();
				break;
			}
		case GameGlobals.GameMode.GamePlay:
			{
				UpdateGameLogic ();
				break;
			}
		case GameGlobals.GameMode.Result:
			{
				UpdateResultLogic ();
				break;
			}
		}
	}

	// we have pushed the start button in the front end. 
	void StartGame ()
	{

		// reset things based on game mode
		if (GameGlobals.vehicleMode == GameGlobals.GameVehicleMode.Fly) {
			playerFlyObject.gameObject.SetActive (true);
			playerRunObject.gameObject.SetActive (false);
			playerObject = playerFlyObject;
			// The flying vehicle is launched forward at 40 units per second; the running one
			// starts at rest.
			playerObject.GetComponent<Rigidbody> ().velocity = playerObject.transform.forward * 40.0f;
			playerObject.GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);
		} 

		if (GameGlobals.vehicleMode == GameGlobals.GameVehicleMode.Run) {
			playerFlyObject.gameObject.SetActive (false);
			playerRunObject.gameObject.SetActive (true);
			playerObject = playerRunObject;
			playerObject.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
			playerObject.GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);
		}



		// playerObject is reassigned only here, so the menu and result screens keep moving
		// whichever vehicle was chosen last.
		gameCamera.targetObject = playerObject;


		// reset global game data
		GameGlobals.triggerGameStart = false;

		foreach (Collectable collectableItem in _allCollectables)
			collectableItem.Reset ();
		GameGlobals.ringsCollected = 0;


		//reset the player position pointing in the right direction. 
		playerObject.transform.rotation = startPosObject.transform.rotation;
		// The rotation is copied first so that forward matches the marker; the player then appears
		// 30 units ahead of it.
		playerObject.transform.position = startPosObject.transform.position + playerObject.transform.forward * 30.0f;

		// This places the camera 10 units behind the player along its facing.
		Camera.main.transform.position = playerObject.transform.position + playerObject.transform.forward * -10f;
	
		GameGlobals.mode = GameGlobals.GameMode.GamePlay;

	}

	void UpdateMenuLogic ()
	{
		// Update logic for front-end.
		playerObject.transform.position = new Vector3 (0.0f, -500.0f, 0.0f); 
		GameGlobals.gameTime = 0.0f;
		HUDObject.SetActive (false);
		MenuObject.SetActive (true);
		ResultObject.SetActive (false);
		if (GameGlobals.triggerGameStart == true)
			StartGame ();
		// quick hack to reset the collectables each frame. 
		foreach (Collectable collectableItem in _allCollectables)
			collectableItem.Reset ();
		GameGlobals.ringsCollected = 0;

	}

	void UpdateGameLogic ()
	{
		// Update logic for game-play
		GameGlobals.gameTime += Time.deltaTime;

		HUDObject.SetActive (true);
		MenuObject.SetActive (false);
		GameGlobals.triggerGameStart = false;
		ResultObject.SetActive (false);
		// The limit is 90 seconds. Because the win check comes after this one, collecting the last
		// ring on the timeout frame still counts as a win. If totalRings is 0, the win triggers on
		// the first gameplay frame.
		if (GameGlobals.gameTime > 90.0f) {
			GameGlobals.mode = GameGlobals.GameMode.Result;
			GameGlobals.subMode = GameGlobals.GameSubMode.Fail;
		}
		
		if (GameGlobals.ringsCollected == GameGlobals.totalRings) {
			GameGlobals.mode = GameGlobals.GameMode.Result;
			GameGlobals.subMode = GameGlobals.GameSubMode.Win;
		}



		foreach (Collectable collectableItem in _allCollectables) {
			Vector3 dif = collectableItem.transform.position - playerObject.transform.position;
			// A ring counts when it is within the square root of 60 (about 7.75 units), lies
			// behind the player's facing, and has state 0. For example, dif = (0,0,-5) with
			// forward (0,0,1) gives a squared magnitude of 25 and a dot product of -5, so the ring
			// is collected.
			if (dif.sqrMagnitude < 60.0f && Vector3.Dot (dif, playerObject.transform.forward) < 0.0f && collectableItem.state == 0) {
				GameGlobals.ringsCollected++;
				collectableItem.Collect ();
			}
		}


	}

	void UpdateResultLogic ()
	{
		// Update logic for result screen.
		playerObject.transform.position = new Vector3 (0.0f, -500.0f, 0.0f);
		HUDObject.SetActive (false);
		MenuObject.SetActive (false);
		ResultObject.SetActive (true);
		// GetMouseButtonUp is true only on the frame the left button is released.
		if (Input.GetMouseButtonUp (0))
			GameGlobals.mode = GameGlobals.GameMode.FrontEnd;
		

	}

}
