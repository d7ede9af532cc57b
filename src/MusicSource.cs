/*
 * Plays the attached AudioSource from the start only if music is on, at 0.25 volume unless
 * ForceFullVolume is set, and pauses it while MenuActivator.MenuActive holds.
 */
using UnityEngine;

public class MusicSource : MonoBehaviour {
	
	private AudioSource _Source;
	public bool ForceFullVolume;
	
	/// <summary>
	/// Marks a pause made by the menu, so only music the menu paused is resumed afterwards.
	/// </summary>
	private bool paused;
	
	void Start () {
		if (GameOptions.MusicOn) {
			_Source = GetComponent<AudioSource>();
			_Source.Play();
			if (!ForceFullVolume)
				_Source.volume = 0.25f;
		}
	}
	
	void Update () {
		if (_Source == null)
			return;
		
		if (MenuActivator.MenuActive) {
			if (_Source.isPlaying)
				paused = true;
			_Source.Pause();
		} else {
			if (_Source.isPlaying == false && paused) {
				_Source.Play();
				paused = false;
			}
		}
	}
}
