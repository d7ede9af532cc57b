/*
 * Moves the camera through a created parent, GO, scaled by 50, and positions and rotates GO
 * instead of the camera. Start puts the camera under GO, moves most of its children to GO, and
 * sets GO's depth and the intro orbit offset from the CharacterController2D. FixedUpdate runs an
 * intro until it finishes or LevelLogic reports it inactive, then applies the chosen tracking
 * mode.
 */
using UnityEngine;

public class FollowCam2D : MonoBehaviour
{
	public float maxX = 2.0f;
	public float minX = -2.0f;	
	private Transform followTarget;
	public CameraTrackMode mode;
	public CameraIntroMode introMode;
	private bool introComplete;
	private float introAngle;
	public Vector3 introScale = Vector3.one;
	private Vector3 baseRelPos;
	Vector3 StartPos;
	Quaternion StartOri;
	public float lerpSpeed = 0.1f;
	private GameObject GO;
	public bool IsTitleScreen;
	private GravityCentre GravCentre;
	public bool ForceEndlessSpin;
	// Use this for initialization
	void Start ()
	{
		GravCentre = FindObjectOfType<GravityCentre>();
		float cameraScaleFactor = 50.0f;

		Camera camera = GetComponent<Camera>();		
		camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f);
		GO = new GameObject ("CameraBase");
		GO.transform.position = transform.position;
		GO.transform.rotation = transform.rotation;
		GO.transform.parent = null;

		transform.parent = GO.transform;
		GO.transform.localScale = Vector3.one * cameraScaleFactor;	

		// Children are copied into an array first, because reparenting them changes the child list
		// while it is being walked.
		Transform[] childrenList = new Transform[transform.childCount];
		for (int i = 0; i < childrenList.Length; i++)
		{
			childrenList[i] = transform.GetChild(i);
		}
		for (int i = 0; i < childrenList.Length; i++)
		{
			// Pointer, FadePlane and ScreenSpaceObjects stay on the camera; every other child
			// moves to GO. HudFrame is first divided by cameraScaleFactor, the same 50 applied to
			// GO.
			if (childrenList[i].gameObject.name != "Pointer" && childrenList[i].gameObject.name != "FadePlane" && childrenList[i].gameObject.name != "ScreenSpaceObjects")
			{				
				if (childrenList[i].gameObject.name == "HudFrame")
				{
					childrenList[i].transform.localPosition = childrenList[i].transform.localPosition / cameraScaleFactor;
					childrenList[i].transform.localScale = childrenList[i].transform.localScale / cameraScaleFactor;
				}
				childrenList[i].parent = transform.parent;
			}
		}

		Vector3 opos = GO.transform.position;
		// GO sits at z -100, or -150 on the title screen. This becomes StartPos.z, which Normal
		// and Twist tracking hold.
		opos.z = -100.0f;
		if (IsTitleScreen)
			opos.z = -150.0f;
		GO.transform.position = opos;
		introComplete = false;
		introAngle = 0.0f;
		followTarget = FindObjectOfType<CharacterController2D>().transform;
		baseRelPos = GO.transform.position - followTarget.position;
		// The orbit offset keeps only the Z distance, with X set to zero and Y fixed at 5.
		baseRelPos.x = 0.0f;
		baseRelPos.y = 5.0f;
		StartPos = GO.transform.position;
		StartOri = GO.transform.rotation;
		FixAspect();
	}
	void FixAspect()
	{

	}

	void FixedUpdate ()
	{
		if (!introComplete)
		{
			if (ForceEndlessSpin)
			{
				UpdateEndlessSpin();				
				return;
			}
			// When LevelLogic stops reporting the intro as active, this frame still runs one more
			// intro step before tracking begins.
			if (!FindObjectOfType<LevelLogic>().IsIntroActive())
			{
				introComplete = true;				
			}
			switch(introMode)
			{
			case CameraIntroMode.Normal:				
				UpdateIntroNormal();
				break;
			case CameraIntroMode.Alternative:
				UpdateIntroAlternate();
				break;
			case CameraIntroMode.None:
				// None only marks the intro as done; tracking starts on the next FixedUpdate.
				introComplete = true;
				break;
			}
			return;
		}

		switch(mode)
		{
		case CameraTrackMode.Normal:
			UpdateNormal();
			break;
		case CameraTrackMode.Point:
			UpdatePoint();
			break;
		case CameraTrackMode.Twist:
			UpdateTwist();
			break;
		case CameraTrackMode.Locked:
			GO.transform.position = Vector3.Lerp(GO.transform.position, StartPos, 0.1f);
			GO.transform.rotation = Quaternion.Lerp(GO.transform.rotation, StartOri, 0.1f);
			break;
		}
		
		// lerpSpeed is reset to 0.1 after each tracking step, so an outside change to it lasts for
		// one step.
		lerpSpeed = 0.1f;
	}
	void UpdateEndlessSpin()
	{
		// Endless spin holds the orbit at a fixed 70 degrees about Y and aims 4 units above the
		// character; it never sets introComplete.
		introAngle = 70.0f;


		Quaternion rot = Quaternion.AngleAxis(introAngle, new Vector3(0.0f,1.0f,0.0f));
		Vector3 newPos = rot * baseRelPos;
		
		GO.transform.position = newPos + followTarget.position;
		Vector3 dir = (followTarget.position + Vector3.up * 4.0f) - GO.transform.position;
		dir.Normalize();
		Quaternion ori = Quaternion.LookRotation(dir, Vector3.up);
		GO.transform.rotation = ori;
	}
	void UpdateIntroNormal()
	{	
		// Adds one degree per fixed step, so the orbit ends after 361 steps, about 7.2 seconds at
		// a 0.02 second step.
		introAngle += 1.0f;

		Quaternion rot = Quaternion.AngleAxis(introAngle, new Vector3(0.0f,1.0f,0.0f));
		Vector3 newPos = rot * baseRelPos;
		GO.transform.position = newPos + followTarget.position;
		Vector3 dir = followTarget.position - GO.transform.position;
		dir.Normalize();
		Quaternion ori = Quaternion.LookRotation(dir, Vector3.up);
		GO.transform.rotation = ori;

		if (introAngle > 360.0f)
		{
			introComplete = true;
		}
	}
	void UpdateIntroAlternate()
	{
		introAngle += 1.0f;
		Quaternion rot = Quaternion.AngleAxis(introAngle, new Vector3(0.0f,0.0f,1.0f));
		// Only rotation changes here: the offset to the target is turned about Z, scaled per axis
		// by introScale and used as the look direction.
		Vector3 newPos = followTarget.position - GO.transform.position;
		Vector3 rotPos = rot*newPos;
		rotPos.Scale(introScale);
		Vector3 lookPoint = rotPos + GO.transform.position;
		Vector3 rel = lookPoint - GO.transform.position;
		rel.Normalize();
		Quaternion ori = Quaternion.LookRotation(rel, Vector3.up);		
		GO.transform.rotation = ori;
	
		if (introAngle > 360.0f)
		{
			introComplete = true;
		}
	}
	void UpdateNormal()
	{
		Vector3 newPos = GO.transform.position;
		newPos.z = StartPos.z;
		newPos.x = followTarget.position.x;

		// With a GravityCentre, the camera aims 6 units along the gravity direction from the
		// character in X and Y; otherwise it aims 5 units above. A lerpSpeed of 0.1 closes 10% of
		// the gap each step.
		if (GravCentre)
		{
			Vector3 gravDir = GravCentre.GravDir(followTarget.transform.position);
			newPos.x = followTarget.position.x+gravDir.x * 6.0f;
			newPos.y = followTarget.position.y+gravDir.y * 6.0f;
		}
		else
			newPos.y = followTarget.position.y+5.0f;
			
		newPos = Vector3.Lerp(GO.transform.position, newPos, lerpSpeed);
		GO.transform.position = newPos;
		Vector3 dir = followTarget.position - GO.transform.position;
		dir.Normalize();
		Quaternion ori = Quaternion.LookRotation(dir, Vector3.up);
		GO.transform.rotation = Quaternion.Lerp(GO.transform.rotation, ori, 0.1f);
	}
	void UpdatePoint()
	{
		// Aims along the line from StartPos to the character and places GO 40 units back along it.
		Vector3 newPos = followTarget.position - StartPos;
		
		newPos.Normalize();
		
		Quaternion ori = Quaternion.LookRotation(newPos, Vector3.up);
		GO.transform.rotation = ori;	
		GO.transform.position = followTarget.position - newPos * 40.0f;
	}
	void UpdateTwist()
	{
		Vector3 newPos = GO.transform.position;
		newPos.z = StartPos.z;
		newPos.x = followTarget.position.x;
		newPos.y = followTarget.position.y+5.0f;
			
		newPos = Vector3.Lerp(GO.transform.position, newPos, 0.1f);
		GO.transform.position = newPos;
		Vector3 forwardNorm = followTarget.transform.up;
		Quaternion ori = Quaternion.LookRotation(Vector3.forward, forwardNorm);
		// The slerp fraction grows with the square of the angle gap. At 90 degrees the step is
		// 2.5%, and at 18 degrees it is 0.1%.
		float t = Quaternion.Angle(GO.transform.rotation, ori) / 180.0f;
		GO.transform.rotation = Quaternion.Slerp(GO.transform.rotation, ori, t * t * 0.1f);
	}

	public enum CameraIntroMode
	{
		Normal,
		Alternative,
		None
	}
	public enum CameraTrackMode
	{
		Normal,
		Point,
		Twist, // lerps to character up vector
		Locked,
		/// <summary>
		/// Free has no case in FixedUpdate, so GO stays where it is.
		/// </summary>
		Free
	}
}
