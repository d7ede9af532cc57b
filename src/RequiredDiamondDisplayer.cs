/*
 * Each frame, while the current level needs more diamonds than have been collected so far, this
 * shows "Win N Stars" at a fixed local position. Otherwise it blanks the text and moves it to z
 * 1000.
 */
using UnityEngine;

public class RequiredDiamondDisplayer : MonoBehaviour {
	
	public Transform background;
	
	private Vector3 nearPos = new Vector3(0.1103122f,-2.910762f,1);
	private Vector3 awayPos = new Vector3(0,0.2f,1000.000f);
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		int requiredDiamonds = LevelUnlockLogic.GetRequiredDiamonds(LevelUnlockLogic.GetCurrentLevel());
		// The test is strictly greater: with 5 required and 5 collected, the message hides.
		if (requiredDiamonds > LevelUnlockLogic.NumDiamondsSoFar()) {
			GetComponent<TextMesh>().text = "Win " + requiredDiamonds + " Stars";	
			transform.localPosition = nearPos;	
		} else {
			GetComponent<TextMesh>().text = string.Empty;		
			transform.localPosition = awayPos;
		}
	}
}
