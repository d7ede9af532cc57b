using UnityEngine;

public class OptionsButton : BaseButton {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Leaves the current scene entirely, so nothing in it survives the switch.
	/// </summary>
	public override void OnPressRelease ()
	{
		Application.LoadLevel("OptionsScreen");
	}
	
}
