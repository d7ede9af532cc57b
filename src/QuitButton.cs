using UnityEngine;

public class QuitButton : BaseButton {

	public MenuActivator _MenuSytem;
	
	private LevelLogic logic;
	
	// Use this for initialization
	void Start () {
		logic = FindObjectOfType<LevelLogic>();
	}
	
	/// <summary>
	/// The menu is closed before QuitLevel is called; logic is looked up at start and is expected
	/// to exist.
	/// </summary>
	public override void OnPress()
	{
		base.OnPress();
		_MenuSytem.KillMenu();
		logic.QuitLevel();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
