using UnityEngine;

public class Teleporter:MonoBehaviour
{
	
	//Define the teleporters paired as two teleporters
	public Teleporter Twin;
	
	private CharacterController2D player;
	
	//Oneway teleports don't teleport back as soon as you get there
	public bool oneWay;
	
	//Track wherever the player is in our zone or not, so we can avoid
	//multiple triggers
	private bool prevInZone = true;
	
	// Use this for initialization
	void Start () {
		player = FindObjectOfType<CharacterController2D>();

	}
	
	public void TeleportTo()
	{
		// Marking the destination as occupied stops the player bouncing straight back.
		prevInZone = true;
		player.transform.position = transform.position+transform.up*3.0f;

	}
	
	// Update is called once per frame
	void Update () {
		
		//Don't auto teleport if we are a one way teleporter
		if (oneWay)
			return;
		
		// The zone is a sphere of radius 2 centred 3 units above the pad; it re-arms only once the
		// player is more than about 7.07 units away, and not while flying.
		Vector3 diff = (player.transform.position) - (transform.position+transform.up*3.0f);
		if ((diff.sqrMagnitude < 4.0f) && (!player.IsFlying())) {
			if (!prevInZone) {
				FindObjectOfType<FollowCam2D>().lerpSpeed = 1.0f;
				Twin.TeleportTo();	
			}
			
			prevInZone = true;
		} else {
			//Reset out constraint when the character isnt near, so we cant actually reset
			//when the player is close
			if (diff.sqrMagnitude > 50.0f) {
				prevInZone = false;
			}
		}
	}
}
