using UnityEngine;

public class RestartButton : BaseButton {
	
	public MenuActivator _MenuSytem;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public override void OnPress ()
	{
		base.OnPress ();
		
		_MenuSytem.KillMenu();
		
		// Reloads the currently loaded scene, restarting the level.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
