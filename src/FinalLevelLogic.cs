/*
 * Runs the final level's ending as a timed state machine. Each state advances once internalTimer
 * passes its limit, and the timer is then reset. In order, the states fly BigDiamond in,
 * celebrate, call GiveDiamonds, wake and walk the Robot, pan the camera and show credits before
 * forcing the level to complete. The timer also goes back to zero on any frame where the character
 * is not alive.
 */
using UnityEngine;

public class FinalLevelLogic : MonoBehaviour
{
	public enum FinalLevelState
	{
		Main,
		End,
		End2,
		End3,
		End4,
		End5,
		End6,
		Credits,
	}
	private FinalLevelState _state;
	private GameTimer gameTimer;
	private LevelLogic levelLogic;
	public Transform BigDiamond;
	private CharacterController2D character;
	private float internalTimer;
	public ParticleSystem particleSystem;
	private FollowCam2D camera;
	public Transform credits;
	public Transform credits2;
	public GameObject Robot;
	public DiamondGiveEffect giveDiamondEffect;
	public AudioSource endMusic;
	// Use this for initialization
	void Start ()
	{
		levelLogic = FindObjectOfType<LevelLogic> ();
		gameTimer = FindObjectOfType<GameTimer>();
		character = FindObjectOfType<CharacterController2D> ();
		camera = FindObjectOfType<FollowCam2D>();
		internalTimer = 0.0f;
		particleSystem.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColour0", Color.black);
	}
	public FinalLevelState GetState()
	{
		return _state;
	}


	// Update is called once per frame
	void Update ()
	{
		// A death restarts the current state's countdown, so Main needs 28 seconds without dying.
		if (!character.alive)
		{
			internalTimer = 0.0f;
		}
		internalTimer+= Time.deltaTime;
		switch(_state)
		{
		case FinalLevelState.Main:
			UpdateMain();
			break;
		case FinalLevelState.End:	
			UpdateEnd();
			break;
		case FinalLevelState.End2:	
			UpdateEnd2();
			break;
		case FinalLevelState.End3:	
			UpdateEnd3();
			break;
		case FinalLevelState.End4:	
			UpdateEnd4();
			break;
		case FinalLevelState.End5:	
			UpdateEnd5();
			break;
		case FinalLevelState.End6:	
			UpdateEnd6();
			break;
		case FinalLevelState.Credits:
			UpdateCredits();
			break;
		}		
	}
	void UpdateMain()
	{
		if (internalTimer > 28.0f)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.End;
		}
	}
	void UpdateEnd()
	{
		if (internalTimer > 5.0f)
		{			
			levelLogic.SuspendLogic();
			// BigDiamond moves 2 units toward negative Z each frame, so its speed depends on frame
			// rate. The music starts below z 300 and the stage ends below z 0.
			BigDiamond.transform.position = BigDiamond.transform.position - Vector3.forward * 2.0f;
			Vector3 pos = character.transform.position;		
			pos.x = 0.0f;
			// Each frame eases the character 5% of the way to x 0.
			character.transform.position = Vector3.Lerp(character.transform.position, pos, 0.05f);
			if (BigDiamond.transform.position.z < 300.0f && !endMusic.isPlaying)
				endMusic.Play();
			if (BigDiamond.transform.position.z < 0.0f)
			{				
				internalTimer = 0.0f;
				// The diamond is parked 10 units below the origin before End2.
				BigDiamond.transform.position = Vector3.zero - Vector3.up * 10.0f;
				_state = FinalLevelState.End2;				
				character.forceSpecial = false;
			}

		}
	}
	void UpdateEnd2()
	{
		// Until 0.7 seconds the character is held idle with the special flags once it is on the
		// ground. After that it plays Yey, and End3 begins after 1 second.
		if (internalTimer > 0.7f)
			character.animController.SetState(CharacterState.Yey);
		else if (character.GetOnGround())
		{
			character.forceSpecial = true;
			character.forceSpecialAlt = true;
			character.animController.SetState(CharacterState.Idle);
		}

		if (internalTimer > 1.0f)
		{	
			
			internalTimer = 0.0f;
			_state = FinalLevelState.End3;
			camera.mode = FollowCam2D.CameraTrackMode.Free;
			giveDiamondEffect.GiveDiamonds(7);
		}
	}	
	void UpdateEnd3()
	{
		// The timer keeps running while diamonds remain, so if handing them out takes longer than
		// 5 seconds, End4 starts as soon as none remain.
		if (giveDiamondEffect.RemainingDiamonds() <= 0)
		{
			if (internalTimer > 5.0f)
			{
				character.animController.SetState(CharacterState.Idle);
				internalTimer = 0.0f;
				Robot.GetComponent<Animation>().Play("Awake");
				_state = FinalLevelState.End4;
			}
		}

	}
	void UpdateEnd4()
	{
		// Over 3 seconds the particle colour ramps from black to white through the shared
		// material.
		particleSystem.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColour0", Color.white * internalTimer / 3.0f);
		if (internalTimer > 3.0f)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.End5;
			Robot.GetComponent<MoveToPoint>().TriggerMove();
			Robot.GetComponent<Animation>().Play("Walk");
		}
	}
	void UpdateEnd5()
	{
		// Once MoveToPoint reports Done, the Walk animation is swapped for Idle.
		if (Robot.GetComponent<MoveToPoint>().Done && Robot.GetComponent<Animation>().IsPlaying("Walk"))
		{
			Robot.GetComponent<Animation>().Play("Idle");
		}
		if (internalTimer > 3.0f)
		{
			Robot.GetComponent<Animation>().Play("HoldHand");
			internalTimer = 0.0f;
			_state = FinalLevelState.End6;
		}
	}
	void UpdateEnd6()
	{
		Vector3 targetPos = Vector3.up * 20.0f;
		targetPos+=Vector3.forward * -35.0f;
		camera.transform.position = Vector3.Lerp(camera.transform.position, targetPos, 0.005f);
		// Adding deltaTime a second time on top of Update makes this 5 second limit pass after
		// about 2.5 seconds.
		internalTimer += Time.deltaTime;
		if (internalTimer > 5.0f)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.Credits;
			credits.gameObject.SetActive(true);
			// Completion is saved as the credits appear.
			LevelUnlockLogic.gameCompleted = 1;
			LevelUnlockLogic.Save();
		}
	}
	
	void UpdateCredits()
	{
		// With the double count, credits2 appears after about 1.5 seconds and completion is forced
		// after about 8.
		internalTimer += Time.deltaTime;
		if (internalTimer > 3.0f)
			credits2.gameObject.SetActive(true);
		if (internalTimer > 16.0f)
		{			
			LevelUnlockLogic.gameCompleted = 1;
			// The condition stays true, so ForceCompleteLevel is called on every later frame while
			// this component updates.
			levelLogic.ForceCompleteLevel();
		}
	}
}
