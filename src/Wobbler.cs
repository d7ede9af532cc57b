/*
 * Moves an object around a base position with a smoothed random drift, and can slide that base
 * back and forth between two transforms. Each frame the drift velocity is pulled toward a random
 * point in a 2×2 square and damped; wobbleMag scales the result after PostWobble runs. With
 * reOrient set, OrientToFloor on the GravityCentre is then called.
 */
using UnityEngine;

//NOTE THIS is a simple wobble generator in a weird 2d space, Vector v has randomness X,Y built on some Vz
public class wobbler : MonoBehaviour
{
	//because my components inherit from this date one
	protected Vector3	basePosition;

	public bool reOrient = true; 
	GravityCentre gravCentre;
	
	public float wobbleMag = 1f;
	public float wobbleSpeed = 1f;
	public float MovementSpeed  = 1f;

	private Vector3 velocity = Vector3.zero;
	private Vector3 MetaPos = Vector3.zero;

	public Vector3 delta;

	//wobble from point to point flag
	public Transform from;
	public Transform to;
	Vector3 vFrom;
	Vector3 vTo;

	public	AnimationCurve	curve;	

	public AnimationCurve GetCurve()
	{
		return curve;
	}


	int state;
	public float t;

	void Start()
	{
		Initialise();

	}

	public void Initialise()
	{
		gravCentre = FindObjectOfType<GravityCentre>();

		basePosition = transform.position;

		
		if(from != null)
		{
			vFrom = from.transform.position;
			vTo = to.transform.position;
		}
	}

	void Update()
	{

        // Skips the update while the game is paused with timeScale near zero.
        if (Time.timeScale < 0.01f)
        {
            return;
        }
		if(from != null)
		{
			// t ping-pongs between 0 and 1 at MovementSpeed per second, and the curve maps it onto
			// a lerp between the stored from and to positions.
			if(state == 0)
			{
				t+= (Time.deltaTime * MovementSpeed);

				
				if(t >= 1)
				{
					state = 1;
				}

			}
			else
			{
		
				t-= (Time.deltaTime * MovementSpeed);

				if(t <= 0)
				{
					state = 0;
				}
			}
			basePosition = Vector3.Lerp( vFrom, vTo, curve.Evaluate(t) );

		}
			Vector3 oldPos = transform.position;

		MetaPos += velocity;

		Vector3 randomTarget = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0);

		randomTarget *= 2;
		Vector3 pull =(randomTarget - MetaPos);
		pull *=	0.01f * wobbleSpeed;
		velocity *= 0.99f;
		velocity += pull;

		PostWobble();

		transform.position = basePosition + wobbleMag * MetaPos;



		delta = transform.position - oldPos;

		if(reOrient)
		{
			gravCentre.OrientToFloor(this.gameObject);
		}
	}

	public virtual void  PostWobble()
	{

	}
	
}
