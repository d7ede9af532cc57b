using UnityEngine;

/// <summary>
/// Displays the required time display (in place of the X Diamonds Required Display)
/// once the current level is unlocked
/// </summary>
public class RequireTimeDisplay : MonoBehaviour {

	Vector3 nearPos = new Vector3(0,0,0);
	Vector3 awayPos = new Vector3(0,0,1000);
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Shown at the origin while the current level is unlocked, otherwise pushed 1000 units
		// away.
		if (LevelUnlockLogic.IsLevelUnlocked(LevelUnlockLogic.GetCurrentLevel())) {
			transform.position = nearPos;
		} else {
			transform.position = awayPos;
		}
	}
}
