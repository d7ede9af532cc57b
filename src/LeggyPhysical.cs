/*
 * Pushes this rigidbody away from either of mrLegs' feet whenever that foot lies inside this
 * object's box collider bounds.
 */
using UnityEngine;

public class LeggyPhysical : MonoBehaviour
{
	public MrLegController mrLegs;

	void Start ()
	{
		
	}
	
	void Update ()
	{
		if (GetComponent<BoxCollider> ().bounds.Contains (mrLegs.lFoot.transform.position)) {
			Vector3 dif = transform.position - mrLegs.lFoot.transform.position;
			dif.Normalize ();
			dif *= 100;
			// The force has size 100 along the line from the foot to this object's position and is
			// applied at the foot, so off-centre contacts also add spin. The bounds are
			// world-axis-aligned, so a rotated box is tested against its enclosing box.
			GetComponent<Rigidbody> ().AddForceAtPosition (dif, mrLegs.lFoot.transform.position);

		}
		
		if (GetComponent<BoxCollider> ().bounds.Contains (mrLegs.rFoot.transform.position)) {
			Vector3 dif = transform.position - mrLegs.rFoot.transform.position;
			dif.Normalize ();
			dif *= 100;
			GetComponent<Rigidbody> ().AddForceAtPosition (dif, mrLegs.rFoot.transform.position);
			
		}
		
		
		
	}
}
