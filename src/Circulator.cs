/*
 * Swings or spins the object about the GravityCentre on the Z axis in each PostWobble, writing the
 * orbit point into basePosition and the turn onto the transform. The change in position and
 * rotation since the last call is kept so that getDelta can carry a point along with the object.
 */
using UnityEngine;

public class Circulator : wobbler 
{
	private float startAngle;
	public float deltaAngle;
	private Vector3 relPos;
	private float currentAngle;
	private Quaternion origRot;
	public float rotT;
	public bool infinateLoop;	
	private Quaternion deltaRot;
	private Quaternion oldRot;
	private Vector3 oldPos;
	private GravityCentre GravCentre;
	public int state;
	public float speed = 1.0f;	
	/// <summary>
	/// Returns how far a point at pos moves this frame. The point is taken relative to the previous
	/// position, turned by the frame's rotation change, and the frame's translation is added.
	/// </summary>
	public Vector3 getDelta(Vector3 pos)
	{
		Vector3 relPos = pos - (transform.position - delta);
		Vector3 rotatedRelPos = deltaRot * relPos;
		Vector3 del =  rotatedRelPos - relPos;
		return del + delta;
	}
	void Start () 
	{
		Initialise();
		GravCentre = FindObjectOfType<GravityCentre>();
		relPos = transform.position - GravCentre.transform.position;
		origRot = transform.rotation;
		oldPos = transform.position;
		oldRot = transform.rotation;
	}
	public override void PostWobble()
	{
		if (infinateLoop)
		{
			// rotT is used directly as degrees here, so a speed of 1 turns 0.1 degrees per second.
			rotT += Time.deltaTime * speed * 0.1f;
			Quaternion rot = Quaternion.Euler(new Vector3(0, 0, rotT));
			basePosition = rot * relPos + GravCentre.transform.position;
			transform.rotation = rot * origRot;			
		}
		else
		{
			// rotT goes from 0 to 1 and back; with a speed of 1 each half takes about 10 seconds.
			if (state == 0)
			{
				if (rotT < 1.0f)
				{
					rotT += Time.deltaTime * speed * 0.1f;
				}
				else
				{
					state = 1;
				}
			}
			if (state == 1)
			{
				if (rotT > 0.0f)
				{
					rotT -= Time.deltaTime * speed * 0.1f;
				}
				else
				{
					state = 0;
				}
			}
			Quaternion rot = Quaternion.Euler(new Vector3(0, 0, GetCurve().Evaluate(rotT)*deltaAngle));
			basePosition = rot * relPos + GravCentre.transform.position;
			transform.rotation = rot * origRot;
		}
		delta = transform.position - oldPos;
		deltaRot = transform.rotation*Quaternion.Inverse(oldRot);
		oldPos = transform.position;
		oldRot = transform.rotation;
	}
}
