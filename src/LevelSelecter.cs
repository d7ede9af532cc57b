/*
 * Front-end level picker: levelID indexes both the display names in levels and the scene names in
 * levelFiles, is written back as the current level every frame, and drives the padlock's
 * visibility. Pressing it on an unlocked level asks FrontEndLogic to exit, and once that reaches
 * eFrontendExitComplete the chosen scene is loaded.
 */
using UnityEngine;

public class LevelSelecter : BaseButton 
{
	public int levelID;
	public string[] levels;
	public string[] levelFiles;
	
	LevelLock padLock;
	public FrontEndLogic logic;
	
	
	// Use this for initialization
	void Start () 
	{
		padLock = (LevelLock)FindObjectOfType (typeof(LevelLock));
		levelID = LevelUnlockLogic.GetCurrentLevel ();
		
		LevelUnlockLogic.Save();
		LevelUnlockLogic.LevelNames = levelFiles;
		
	}
	
	public override void OnPress ()
	{
		base.OnPress ();
		
		if( LevelUnlockLogic.IsLevelUnlocked (levelID))
		{
			logic.state = FrontEndLogic.FrontEndState.eFrontendExit;
		}
	}
	
	public void Next()
	{
		levelID++;
		
		// Wraps at both ends: with 4 levels, Next from 3 gives 0 and Prev from 0 gives 3.
		if(levelID>=levels.Length)
		{
			levelID = 0;
		}
	}
	
	public void Prev()
	{
		levelID--;
		
		if(levelID<0)
		{
			levelID = levels.Length-1;
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetButtonDown("Fire1"))
		{
			OnPress ();
		}
		
		LevelUnlockLogic.SetCurrentLevel(levelID);
		
		GetComponent<TextMesh>().text = levels[levelID];
		
		if(LevelUnlockLogic.IsLevelUnlocked (levelID))
		{
			padLock.gameObject.SetActive(false);
		}
		else
		{
			padLock.gameObject.SetActive(true);
		}
		
		DoLevelLoading ();
	}
	
	void DoLevelLoading()
	{
		if(logic.state == FrontEndLogic.FrontEndState.eFrontendExitComplete)
		{
			LevelUnlockLogic.SetCurrentLevel(levelID);
			LevelUnlockLogic.SetCurrentLevelName (levelFiles[levelID]);
			Application.LoadLevel(levelFiles[levelID]);
		}
	}
}
