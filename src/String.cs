using UnityEngine;

//Basic holder for the verlet particle
public class verletParticle
{
	public Vector3 pos;
	public Vector3 oldPos;
	
	
	public GravityCentre gravCentre;
		
	public void Init(Vector3 startPos)
	{
		oldPos = startPos;
		pos = startPos;
	}
	
	public void Update()
	{
		// Velocity is implied by pos minus oldPos, capped at 0.5 per step and damped 1% per step.
		Vector3 speed = pos - oldPos;
		
		if (speed.magnitude > 0.5) {
			speed.Normalize();
			speed *=0.5f;
		}
		
		speed *= 0.99f;
		
		//Work out the gravity normal
		Vector3 gravNormal = gravCentre.GravDir(pos);
		// A fixed step of 0.002 against the direction GravDir returns for this position.
		speed-=0.002f * gravNormal;
		oldPos = pos;
		pos += speed;
	}
}

public class verletConstraint
{
	public verletParticle particleA;
	public verletParticle particleB;
	public float length;
	
	public void Init()
	{
		length = 1;
	}
	
	public void Update()
	{
		//Work out the difference
		Vector3 particleDiff = particleA.pos - particleB.pos;
		// A positive value means the pair is too close; each particle moves half the error so the
		// midpoint stays put.
		float currentDistance = length - particleDiff.magnitude;
		currentDistance *= 0.5f;
		//Adjust both particles till we match the length
		particleDiff.Normalize();
		
		particleA.pos += particleDiff*currentDistance;
		particleB.pos -= particleDiff*currentDistance;
	}
	
	/// <summary>
	/// Moves only particleB by the whole error, so when run from the anchored end outwards the
	/// length is exact at each link.
	/// </summary>
	public void UpdateFinal()
	{
		//Work out the difference
		Vector3 particleDiff = particleA.pos - particleB.pos;
		float currentDistance = length - particleDiff.magnitude;
		//Adjust both particles till we match the length
		particleDiff.Normalize();
		particleB.pos -= particleDiff*currentDistance;
	}
}

/// <summary>
/// String class.
/// Uses a Verlet system to simulate a string
/// </summary>
public class String : MonoBehaviour {
	
	//What this string is attached to
	public Transform constraintTo;
	public Transform RepelFrom;
	
	public float length = 1.0f;
	
	//How many joiners to create
	public int numConnections = 10;
	public int numItter = 5; 
	
	private verletConstraint[]	constraints;
	private verletParticle[]	particles;
	
	private bool fullyInitialised;
	
	private int numParticles;
	
	// Use this for initialization
	void Start () {
		
		//Work out how many particles we need
		numParticles = numConnections+1;
		
		constraints = new verletConstraint[numConnections];
		particles = new verletParticle[numParticles];
		
		//Make the particles
		for (int i = 0; i < numParticles; i++) {
			particles[i] = new verletParticle();
			particles[i].gravCentre = FindObjectOfType<GravityCentre>();
		}
		//Pair them up into constraints
		for (int i = 0; i < numConnections; i++) {
			constraints[i] = new verletConstraint();
			constraints[i].particleA = particles[i];
			constraints[i].particleB = particles[i+1];
			constraints[i].length= length;
		}
		
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.SetVertexCount(numParticles);
		particles[0].pos = transform.position;
		particles[0].oldPos = transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		// Re-pinned before drawing so the rendered line starts exactly at the anchor.
		particles[0].pos = constraintTo.position;
		particles[0].oldPos = constraintTo.position;
		
		//Write the line render positions to match the constraints
		for (int i = 0; i < numParticles; i++) {
			lineRenderer.SetPosition(i,particles[i].pos);
		}
	}
	
	//FixedUpdate because we want to have all the objects have moved before
	//starting the re-simulation
	void FixedUpdate () {
		
		//Can't do anything until we are sure that all of the items have moved on their first
		//updtae into a new position
		if (!fullyInitialised) {
			fullyInitialised = true;
			particles[0].pos = constraintTo.position;
			particles[0].oldPos = constraintTo.position;

			//Update the final constraints
			for (int i = 0; i < numConnections; i++) {
				constraints[i].UpdateFinal();	
			}
			
			//Damp the old positions
			for  (int k = 0; k <  numParticles; k++ ) {
				particles[k].oldPos = particles[k].pos;
			}
		}
		
		particles[0].pos = constraintTo.position;
		particles[0].oldPos = constraintTo.position;
		
		//Update the particles
		for (int i = 0; i < numParticles; i++) {
			particles[i].Update();
		}
		
		//Now constrain them together by the constraints
		for (int j = 0; j < numItter; j++) {
			//Update the non final constraints
			for (int i = 0; i < numConnections; i++) {
				// Particle 0 is re-pinned before each link because the half-split constraint moves
				// it as well.
				particles[0].pos = constraintTo.position;
				particles[0].oldPos = constraintTo.position;
		
				constraints[i].Update();	
	 	   }
			
			//Push the particles away from the repel object
			for (int i = 1; i < numParticles; i++) {
				Vector3 pos = particles[i].pos - RepelFrom.position;
				float repelRadius = 0.55f;
				if (pos.magnitude < repelRadius) {
					 float factor = 0.1f ;
					 float DistToMove = (repelRadius - pos.magnitude) * factor;
					 Vector3 moveDir = pos.normalized*DistToMove;
					 particles[i].pos += moveDir;
				}
			}
		}
		
		//Update the final constraints
		for (int i = 0; i < numConnections; i++) {
			particles[0].pos = constraintTo.position;
			particles[0].oldPos = constraintTo.position;
			constraints[i].UpdateFinal();	
		}
	}
}
