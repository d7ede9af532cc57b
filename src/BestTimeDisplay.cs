/*
 * Shows the best time for the current level, as seconds and hundredths, on this object's TextMesh,
 * recomputing it every frame.
 */
using UnityEngine;

public class BestTimeDisplay : MonoBehaviour {

	
	private TextMesh text;
	void Start () {
		
		text = GetComponent<TextMesh>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		int hundredths = (int)(LevelUnlockLogic.GetBestLevelTime(LevelUnlockLogic.GetCurrentLevel())*100);
		hundredths -= (int)LevelUnlockLogic.GetBestLevelTime(LevelUnlockLogic.GetCurrentLevel())*100;
	
		// 12.345 shows as "12.34".
		int seconds = (int)LevelUnlockLogic.GetBestLevelTime(LevelUnlockLogic.GetCurrentLevel());
		
		// Stored times of 1000 seconds or more are shown as "--" instead of a number.
		if (seconds > 999) //bonk
			text.text = "Best Time: --";
		else
			text.text = "Best Time: " + seconds + "." + hundredths.ToString("00");


	}
}
