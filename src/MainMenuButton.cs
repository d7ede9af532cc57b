using UnityEngine;

public class MainMenuButton : BaseButton 
{
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public override void OnPressRelease()
	{
		// Progress is saved before leaving, because loading the scene ends this one.
		LevelUnlockLogic.Save ();
		Application.LoadLevel("Init");
	}
}
