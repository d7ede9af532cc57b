/*
 * Hides the three diamond objects and shows the stored best time for the current level as seconds
 * and hundredths, refreshed every frame.
 */
using UnityEngine;

public class LevelCompletionLogic : MonoBehaviour 
{
	
	int LevelID;
	
	public TextMesh completionTimeText;
	public GameObject DiamondA;
	public GameObject DiamondB;
	public GameObject DiamondC;
	// Use this for initialization
	void Start () 
	{
		LevelID = LevelUnlockLogic.GetCurrentLevel ();
		
		DiamondA.SetActive(false);
		DiamondB.SetActive(false);
		DiamondC.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// E.g. 12.345 s gives 1234 − 1200 = 34, shown as "12.34".
		int hundredths = (int)(LevelUnlockLogic.GetBestLevelTime(LevelID)*100f);
		hundredths -= (int)LevelUnlockLogic.GetBestLevelTime(LevelID) *100;
		
		completionTimeText.text = "Time: " + (int)LevelUnlockLogic.GetBestLevelTime (LevelID)+"."+hundredths.ToString("00");
	}
}
