/*
 * Animates a two-legged character from two Verlet systems and draws it as a strip mesh.
 * physicsSystem holds a body particle and two foot particles; touch drags on each half of the
 * screen move foot targets that set body–foot lengths and foot positions. IKSystem's legs and eye
 * stalks are pinned to those particles each frame, then FixUpJointIK bends the knees to opposite
 * sides, UpdateVerts rebuilds the quads, and child objects are moved onto the particles, in that
 * order.
 */
using UnityEngine;

public class MrLegController : MonoBehaviour 
{
	
	private enum CharacterParts
	{
		Body = 0,
		LLeg = 1,
		RLeg = 2,
	};
	/// <summary>
	/// One drawn section: the segment from pointA to pointB plus a 0.1-long perpendicular offset
	/// giving the strip's half-width.
	/// </summary>
	private struct lineInfo
	{
		public Vector3 pointA;
		public Vector3 pointB;
		public Vector3 perpendicularDir;
		
		public void Set(Vector3 a, Vector3 b)
		{
			pointA = a;
			pointB = b;
			
			// E.g. a=(0,0,0), b=(1,0,0): dir becomes (0.1,0,0) and perp (0,0.1,0), a strip 0.2
			// wide; if a equals b the quad has no width.
			Vector3 dir = a - b;
			dir.Normalize();
			dir *= -0.1f;
			Vector3 perp = new Vector3(-dir.y,dir.x,0);
			perpendicularDir = perp;
		}
		
	};
	
	/// <summary>
	/// Index roles used below: physics particle 0 is the body and 1 and 2 the feet; IK particles
	/// 0–2 and 3–5 are hip, knee and foot of each leg, and 6–7 and 8–9 are eye stalks.
	/// </summary>
	VerletSystem physicsSystem = new VerletSystem();
	VerletSystem IKSystem = new VerletSystem();
	
	Vector2 leftTarget = new Vector3(0,0,0);
	Vector2 rightTarget = new Vector3(0,0,0);
	
	
	lineInfo[] lines = new lineInfo[maxSections];
	
	private const int maxSections = 7;
	/// <summary>
	/// Six vertices, two triangles, per section: 42 in all.
	/// </summary>
	private const int maxVerts = 6*(maxSections);
	
	Vector2 leftTouchCentre = new Vector3(0,0,0);
	Vector2 rightTouchCentre = new Vector3(0,0,0);
	
	bool prevLeftTouch;
	bool prevRightTouch;
	
	Vector2 prevLeftPos = new Vector3(0,0,0);
	Vector2 prevRightPos= new Vector3(0,0,0);
	
	/// <summary>
	/// Accumulated drag offsets, scaled by 0.1 and clamped to length 1.5; nothing shown resets them
	/// when a touch ends.
	/// </summary>
	Vector2 leftDelta = new Vector3(0,0,0);
	Vector2 rightDelta = new Vector3(0,0,0);
	
	public GameObject body;
	
	public GameObject rEye;
	public GameObject lEye;
	
	public GameObject rKnee;
	public GameObject lKnee;
	
	public GameObject rFoot;
	public GameObject lFoot;
	
	// Use this for initialization
	void Start () 
	{
		// The easing and eye nudges below are applied per frame, not scaled by deltaTime, so their
		// effect depends on this rate.
		Application.targetFrameRate = 60;
		
		physicsSystem.Init(0.0f,3,2);
		IKSystem.Init(0.0f,10,6);
		
		
		
		IKSystem.m_Constraints[0].m_ParticleA = IKSystem.m_Particles[0];
		IKSystem.m_Constraints[0].m_ParticleB = IKSystem.m_Particles[1];
		
		
		IKSystem.m_Constraints[1].m_ParticleA = IKSystem.m_Particles[1];
		IKSystem.m_Constraints[1].m_ParticleB = IKSystem.m_Particles[2];
		
		IKSystem.m_Constraints[2].m_ParticleA = IKSystem.m_Particles[3];
		IKSystem.m_Constraints[2].m_ParticleB = IKSystem.m_Particles[4];
		
		IKSystem.m_Constraints[3].m_ParticleA = IKSystem.m_Particles[4];
		IKSystem.m_Constraints[3].m_ParticleB = IKSystem.m_Particles[5];
		
		IKSystem.m_Constraints[4].m_ParticleA = IKSystem.m_Particles[6];
		IKSystem.m_Constraints[4].m_ParticleB = IKSystem.m_Particles[7];
		
		IKSystem.m_Constraints[5].m_ParticleA = IKSystem.m_Particles[8];
		IKSystem.m_Constraints[5].m_ParticleB = IKSystem.m_Particles[9];
		
		IKSystem.m_Particles[0].m_Damping = 0.5f;
		IKSystem.m_Particles[1].m_Damping = 0.5f;
		IKSystem.m_Particles[2].m_Damping = 0.5f;
		IKSystem.m_Particles[3].m_Damping = 0.5f;
		IKSystem.m_Particles[4].m_Damping = 0.5f;
		IKSystem.m_Particles[5].m_Damping = 0.5f;
		
		IKSystem.m_Constraints[0].m_Length = 1;
		IKSystem.m_Constraints[1].m_Length = 1;
		IKSystem.m_Constraints[2].m_Length = 1;
		IKSystem.m_Constraints[3].m_Length = 1;
		IKSystem.m_Constraints[4].m_Length = 1;
		IKSystem.m_Constraints[5].m_Length = 1;
		
		// Body starts at (0,1) with feet at (−1,0) and (1,0); the length of 2 is replaced every
		// frame by UpdatePlatformControls.
		physicsSystem.m_Particles[0].m_OldPos = new Vector3(0,1,0);
		physicsSystem.m_Particles[0].m_CurrentPos = new Vector3(0,1,0);
		
		physicsSystem.m_Particles[1].m_OldPos = new Vector3(-1,0,0);
		physicsSystem.m_Particles[1].m_CurrentPos = new Vector3(-1,0,0);
		
		physicsSystem.m_Particles[2].m_OldPos = new Vector3(1,0,0);
		physicsSystem.m_Particles[2].m_CurrentPos = new Vector3(1,0,0);
		
		
		physicsSystem.m_Constraints[0].m_ParticleA = physicsSystem.m_Particles[0];
		physicsSystem.m_Constraints[0].m_ParticleB = physicsSystem.m_Particles[1];
		physicsSystem.m_Constraints[0].m_Length = 2;
	
		
		physicsSystem.m_Constraints[1].m_ParticleA = physicsSystem.m_Particles[0];
		physicsSystem.m_Constraints[1].m_ParticleB = physicsSystem.m_Particles[2];
		physicsSystem.m_Constraints[1].m_Length = 2;
		
		
		MeshFilter filter = GetComponent<MeshFilter>();
		filter.mesh = new Mesh();
		
		Vector3[] verts = new Vector3[maxVerts];
		
		Vector3[] normals = new Vector3[maxVerts];
	
		int[] indices = new int[maxVerts];
		Color[] colours = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];
	
		
		// Placeholder segments along x, replaced by the real positions when UpdateVerts runs at
		// the end of Start.
		for(int i=0;i<maxSections;i++)
		{
			lines[i] = new lineInfo();
			lines[i].Set(new Vector3(i,0,0),new Vector3(i+1,0,0));
		}
		
		for(int i=0;i<maxVerts;i++)
		{
			verts[i] = new Vector3(0.0f,0,0);
		}
		
		// Identity indices make every three consecutive vertices one triangle; normals face −z.
		for(int i=0;i<maxVerts;i++)
		{
			indices[i] = i;
			colours[i] = new Color(1,1,1,1);
			uvs[i] = new Vector2(0.0f,0.0f);
			normals[i] = new Vector3(0,0,-1);
			
		}

		filter.mesh.vertices = verts;
		filter.mesh.triangles = indices;
		filter.mesh.uv = uvs;
		filter.mesh.colors = colours;
		filter.mesh.normals = normals;
		
		UpdateVerts();
	}
	
	private void UpdateVerts()
	{
		Vector3 pos = transform.position;
		
		
		
		// Sections 0–1 and 2–3 follow the two legs' constraints, 4 is a one-unit upright at the
		// body, and 5–6 follow the eye stalks.
		lines[0].Set(IKSystem.m_Constraints[0].m_ParticleA.m_CurrentPos,IKSystem.m_Constraints[0].m_ParticleB.m_CurrentPos);
		lines[1].Set(IKSystem.m_Constraints[1].m_ParticleA.m_CurrentPos,IKSystem.m_Constraints[1].m_ParticleB.m_CurrentPos);
		
		lines[2].Set(IKSystem.m_Constraints[2].m_ParticleA.m_CurrentPos,IKSystem.m_Constraints[2].m_ParticleB.m_CurrentPos);
		lines[3].Set(IKSystem.m_Constraints[3].m_ParticleA.m_CurrentPos,IKSystem.m_Constraints[3].m_ParticleB.m_CurrentPos);

		lines[4].Set(physicsSystem.m_Particles[0].m_CurrentPos,physicsSystem.m_Particles[0].m_CurrentPos+Vector3.up);
		lines[5].Set(IKSystem.m_Particles[6].m_CurrentPos,IKSystem.m_Particles[7].m_CurrentPos);
		lines[6].Set(IKSystem.m_Particles[8].m_CurrentPos,IKSystem.m_Particles[9].m_CurrentPos);
		
		MeshFilter filter = GetComponent<MeshFilter>();

		Vector3[] verts = new Vector3[maxVerts];
		
		for(int i=0;i<maxSections;i++)
		{
			// Each quad is triangles (A−p, A+p, B+p) and (B+p, B−p, A−p); subtracting pos makes
			// them relative to the object, which Update moves to the body particle.
			int vertIndex = i*6;
			verts[vertIndex] = lines[i].pointA - lines[i].perpendicularDir - pos;
			verts[vertIndex+1] = lines[i].pointA + lines[i].perpendicularDir - pos;
			verts[vertIndex+2] = lines[i].pointB + lines[i].perpendicularDir - pos;
			
			verts[vertIndex+3] = lines[i].pointB + lines[i].perpendicularDir - pos;
			verts[vertIndex+4] = lines[i].pointB - lines[i].perpendicularDir - pos;
			verts[vertIndex+5] = lines[i].pointA - lines[i].perpendicularDir - pos;
		}
		
		filter.mesh.vertices = verts;
		
		Bounds bounds = new Bounds(new Vector3(0,0,0),new Vector3(5,5,1));
		filter.mesh.bounds = bounds;
	}
	
	struct TouchLike
	{
		public Vector2 position;
		
	}
	
	TouchLike[] touches;
	
	private void UpdatePlatformControls()
	{
		touches = new TouchLike[Input.touchCount];
		
		
		for(int t=0;t<Input.touchCount;t++)
		{
			touches[t] = new TouchLike();
			touches[t].position = Input.touches[t].position;
		}
		
		float halfScreenWidth = Camera.main.pixelWidth/2.0f;
		
		Vector2 midPoint = new Vector3(Camera.main.pixelWidth/2.0f,Camera.main.pixelHeight/2.0f);
		
		bool touchingLeft = false;
		bool touchingRight = false;
		
		float maxRadius = 1.5f;
		
		foreach(TouchLike t in touches)
		{
			// A touch at or left of the screen centre updates the right-side state, one to its
			// right the left-side state; movement is added only if that side was touched last
			// frame, so a new touch just records its position.
			if(t.position.x<=halfScreenWidth)
			{
				touchingRight = true;
				if(prevRightTouch)
					rightDelta += (t.position - midPoint - prevRightPos) * 0.1f;
				
				prevRightPos = t.position -midPoint;
			}
			else
			{
				
				touchingLeft = true;
				if(prevLeftTouch)
					leftDelta += (t.position - midPoint - prevLeftPos)*0.1f;
				
				prevLeftPos = t.position - midPoint;
			}
			
		}
		
		if(leftDelta.magnitude>maxRadius)
		{
			leftDelta.Normalize();
			leftDelta *= maxRadius;
		}
		
		if(rightDelta.magnitude>maxRadius)
		{
			rightDelta.Normalize();
			rightDelta *= maxRadius;
		}
		prevRightTouch = false;
		prevLeftTouch = false;
		
		if(touchingRight) prevRightTouch = true;
		if(touchingLeft) prevLeftTouch = true;
		
		Vector3 dirVel = Vector3.zero;
		
		// Average per-frame velocity of the three particles, as Verlet stores it: current minus
		// old position.
		for(int i=0;i<3;i++)
		{
			dirVel+= physicsSystem.m_Particles[i].m_CurrentPos - physicsSystem.m_Particles[i].m_OldPos;
		}
		dirVel /=3;
		
		// Each target eases a quarter of the way toward its delta per frame: from 0 toward 1 it
		// goes 0.25, 0.4375, 0.578…
		leftTarget = leftTarget+(leftDelta-leftTarget)*0.25f;
		rightTarget = rightTarget +(rightDelta-rightTarget)*0.25f;
		
		// A target rising above 0.3 has its y snapped back to 0.
		if(leftTarget.y>0.3f)
		{
			leftTarget.y = 0;
		}
		
		if(rightTarget.y>0.3f)
		{
			rightTarget.y =0;
		}
		
		// Left target offsets particle 2 from (1,0) relative to the body and right target offsets
		// particle 1 from (−1,0); the constraint lengths are set to match.
		Vector3 tl = Vector2.right + leftTarget;
		physicsSystem.m_Constraints[1].m_Length = tl.magnitude;
		
		Vector3 tr = -Vector2.right + rightTarget;
		physicsSystem.m_Constraints[0].m_Length = tr.magnitude;
		
		physicsSystem.m_Particles[1].m_CurrentPos = physicsSystem.m_Particles[0].m_CurrentPos+tr;
		// Setting old equal to current, then to current minus dirVel, makes all three particles
		// carry the shared average velocity into the next step.
		physicsSystem.m_Particles[1].m_OldPos = physicsSystem.m_Particles[1].m_CurrentPos;
		
		physicsSystem.m_Particles[2].m_CurrentPos = physicsSystem.m_Particles[0].m_CurrentPos+tl;
		physicsSystem.m_Particles[2].m_OldPos = physicsSystem.m_Particles[2].m_CurrentPos;
		for(int i=0;i<3;i++)
		{
			physicsSystem.m_Particles[i].m_OldPos = physicsSystem.m_Particles[i].m_CurrentPos-dirVel;
		}
		
		Vector3 width = Vector3.right * 0.5f;
		Vector3 height = Vector3.up*0.85f;
		
		// Hips sit at body + (∓0.5, 0.85) with the leg ends pinned to the physics feet; eye stalk
		// bases sit at body + (∓0.25, 0.85).
		IKSystem.m_Particles[0].m_CurrentPos =  physicsSystem.m_Particles[0].m_CurrentPos + height - width;
		IKSystem.m_Particles[2].m_CurrentPos = physicsSystem.m_Particles[1].m_CurrentPos;
		
		IKSystem.m_Particles[3].m_CurrentPos = physicsSystem.m_Particles[0].m_CurrentPos + height + width;
		IKSystem.m_Particles[5].m_CurrentPos = physicsSystem.m_Particles[2].m_CurrentPos;
		
		IKSystem.m_Particles[6].m_CurrentPos =  physicsSystem.m_Particles[0].m_CurrentPos + height - width*0.5f;
		IKSystem.m_Particles[8].m_CurrentPos =  physicsSystem.m_Particles[0].m_CurrentPos + height + width*0.5f;
		
		// Eye tips are nudged up 0.1 and outward by 0.05 each frame before the next IK step.
		IKSystem.m_Particles[7].m_CurrentPos.y += 0.1f;
		IKSystem.m_Particles[7].m_CurrentPos.x -=0.05f;
		
		IKSystem.m_Particles[9].m_CurrentPos.y += 0.1f;
		IKSystem.m_Particles[9].m_CurrentPos.x +=0.05f;
	
	}
	
	/// <summary>
	/// Keeps each knee on one side of its hip-to-foot line: the first leg's knee is pushed when it
	/// lies counter-clockwise of the line, the second's when it lies clockwise.
	/// </summary>
	private void FixUpJointIK()
	{
		Vector3 d1 = IKSystem.m_Particles[2].m_CurrentPos - IKSystem.m_Particles[0].m_CurrentPos;
		d1.Normalize();
		Vector3 j1 = (IKSystem.m_Particles[1].m_CurrentPos - IKSystem.m_Particles[0].m_CurrentPos);
		Vector3 e1 = (IKSystem.m_Particles[2].m_CurrentPos - IKSystem.m_Particles[1].m_CurrentPos);
		j1.Normalize();
		// Cross(d1,j1).z equals the dot below, so this runs when the knee is counter-clockwise of
		// the line and d1.x is not exactly 0; a vertical leg is left alone.
		if((d1.x<0 && Vector3.Cross(d1,j1).z>0) || (d1.x>0 && Vector3.Cross(d1,j1).z>0))
		{
			Vector3 knee = new Vector3(-d1.y,d1.x,0);
			
			float dot = Vector3.Dot(j1,knee);
			// With d1=(1,0,0) and the knee straight above the hip, dot is 1 and the knee drops one
			// unit onto the line.
			IKSystem.m_Particles[1].m_CurrentPos-= knee*dot*1.0f;
			// When the lower leg turns away from the thigh's direction (unnormalized dot under
			// 0.8), the knee gets an extra 0.5 push.
			if(Vector3.Dot(e1,j1)<0.8f)
			{
				if(dot>0)
				{
					IKSystem.m_Particles[1].m_CurrentPos-= knee*0.5f;
				}
				else
				{
					IKSystem.m_Particles[1].m_CurrentPos+= knee*0.5f;
				}
			}
		}
		
		Vector3 d2 = IKSystem.m_Particles[5].m_CurrentPos - IKSystem.m_Particles[3].m_CurrentPos;
		d2.Normalize();
		Vector3 j2 = (IKSystem.m_Particles[4].m_CurrentPos - IKSystem.m_Particles[3].m_CurrentPos);
		Vector3 e2 = (IKSystem.m_Particles[5].m_CurrentPos - IKSystem.m_Particles[4].m_CurrentPos);
		j2.Normalize();
		if((d2.x<0 && Vector3.Cross(d2,j2).z<0) || (d2.x>0 && Vector3.Cross(d2,j2).z<0))
		{
			Vector3 knee = new Vector3(-d2.y,d2.x,0);
			
			float dot = Vector3.Dot(j2,knee);
			IKSystem.m_Particles[4].m_CurrentPos-= knee*dot*1.0f;
			if(Vector3.Dot(e2,j2)<0.8f)
			{
				if(dot>0)
				{
					IKSystem.m_Particles[4].m_CurrentPos-= knee*0.5f;
				}
				else
				{
					IKSystem.m_Particles[4].m_CurrentPos+= knee*0.5f;
				}
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves the object to the body position before stepping, so UpdateVerts uses the pre-step
		// body as its origin.
		transform.position = physicsSystem.m_Particles[0].m_CurrentPos;
		
		
		physicsSystem.UpdateSpecial();
		IKSystem.Update();
		FixUpJointIK();
		UpdatePlatformControls();
		
		UpdateVerts();
	
		body.transform.position = physicsSystem.m_Particles[0].m_CurrentPos + Vector3.up;
		
		lEye.transform.position = IKSystem.m_Particles[7].m_CurrentPos;
		rEye.transform.position = IKSystem.m_Particles[9].m_CurrentPos;
	
		// rKnee and rFoot follow the first leg (IK 1 and 2) and lKnee and lFoot the second (4 and
		// 5).
		rKnee.transform.position = IKSystem.m_Particles[1].m_CurrentPos;
		lKnee.transform.position = IKSystem.m_Particles[4].m_CurrentPos;
		
		rFoot.transform.position = IKSystem.m_Particles[2].m_CurrentPos;
		lFoot.transform.position = IKSystem.m_Particles[5].m_CurrentPos;
	}
}
