using UnityEngine;

/// <summary>
/// Displays the current setting of the option, used for things like
/// 'music ON'
/// </summary>
public class OptionDisplay : MonoBehaviour {
	
	
	public enum OptionType {
		Music = 0,
		Sound
	};
	
	public OptionType _Type ;
	
	Vector3 OrigPos;
	
	// Use this for initialization
	void Start () {
		// The position is captured once at start, so moving the object afterwards is undone
		// whenever the option is on.
		OrigPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// A hidden option is moved 100 units behind the origin rather than disabled, and snaps
		// back to its starting position when the option turns on.
		switch (_Type) {
			case OptionType.Music:
				if (GameOptions.MusicOn) {
					transform.position = OrigPos;
				} else {
					transform.position = -Vector3.forward * 100;
				}
				break;
			case OptionType.Sound:
				if (GameOptions.SoundOn) {
					transform.position = OrigPos;
				} else {
					transform.position = -Vector3.forward * 100;
				}
				break;
		}
	
	}
}
