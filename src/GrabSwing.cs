/*
 * Offers this grab point to the scene's CharacterController2D when its grab location comes near.
 * The point offers itself once per approach, withdraws the offer when out of range, and re-arms
 * only after the character moves farther away.
 */
using UnityEngine;

public class GrabSwing : MonoBehaviour
{
	private CharacterController2D character;
	bool hasLeft = true;

	// Use this for initialization
	void Start ()
	{
		
		character = (CharacterController2D)FindObjectOfType (typeof(CharacterController2D));
	}

	
	// Update is called once per frame
	void Update ()
	{

		Vector3 dist = transform.position - character.GetGrabLocation ();
		dist.y *= 0.75f;
		// Scaling y by 0.75 stretches the range vertically. Offers need a squared distance under 9
		// (radius 3), and re-arming needs one over 10, so between 9 and 10 neither happens.
		if (dist.sqrMagnitude < (3.0f * 3.0f)) {
			if (hasLeft == true) {
				character.availableGrabSwing = this;
				hasLeft = false;
			}
		} else {
			if (character.availableGrabSwing == this)
				character.availableGrabSwing = null;


		}
		if (dist.sqrMagnitude > 10f) {
			hasLeft = true;
		}
	}
}
