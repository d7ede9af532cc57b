/*
 * Any collider entering the trigger collects the item while the scene's CharacterController2D
 * exists and is alive. It marks the item collected, plays the collect sound and a particle burst
 * when those objects are found, and then deactivates the item.
 */
using UnityEngine;

public class PickUp : MonoBehaviour {
	
	public bool collected;
	private CharacterController2D player;
	
	// Use this for initialization
	void Start () {
		player = FindObjectOfType<CharacterController2D>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if ((player) && (player.alive)) {
			collected = true;
		
			SoundEffects sounds = FindObjectOfType<SoundEffects>();
			ParticleEffect particles = FindObjectOfType<ParticleEffect>();
		
			if (sounds)
				sounds.PlaySound(SoundEffects.SoundEffect.Collect);
			
			if (particles)
				particles.Trigger(transform.position);
			
			gameObject.SetActive(false);
		}
	}
}
