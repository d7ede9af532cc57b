using UnityEngine;

/// <summary>
/// The button that toggles the option
/// </summary>
public class OptionToggle : BaseButton {

	public enum OptionType {
		Music = 0,
		Sound
	};
	
	public OptionType _Type;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Flips the static option flag, which displays and sound code read every time they check it.
	/// </summary>
	public override void OnPressRelease()
	{
		base.OnPressRelease();
		// This enum's values mirror OptionDisplay.OptionType by number, so keep both in step.
		switch (_Type) {
		case OptionType.Music:
			GameOptions.MusicOn = !GameOptions.MusicOn;
			break;
		case OptionType.Sound:
			GameOptions.SoundOn = !GameOptions.SoundOn;
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
