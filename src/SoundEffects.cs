using UnityEngine;

/// <summary>
/// Global sound effects manager object
/// </summary>
public class SoundEffects : MonoBehaviour {
	
	public enum SoundEffect {
		Collect = 0,
		Footsteps,
		Jump,
		Die
	};

	public AudioSource CollectSound;
	public AudioSource FootStepSound;
	public AudioSource JumpSound;
	public AudioSource DieSound;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void PlaySound(SoundEffect ID)
	{
		// Sound-off is checked at the moment of playing, so sounds already playing are not
		// stopped.
		if (!GameOptions.SoundOn)
			return;
		
		
		switch (ID) {
			case SoundEffect.Collect:
				CollectSound.Play();
				break;
			case SoundEffect.Footsteps:
				FootStepSound.Play();
				break;
			case SoundEffect.Jump:
				JumpSound.Play();
				break;
			case SoundEffect.Die:
				DieSound.Play();
				break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
