/*
 * Plays the character's animation clips from a state set from outside through SetState, with
 * speed, fly and swing values fed in through setters. Each Update dispatches on _state. Entry-only
 * cross-fades compare _state with _prevState, which is saved after the dispatch. Fly and GrabSwing
 * scrub a paused clip to the supplied value instead of playing it. Idle, Run and Jump also cast a
 * ray from each foot and emit dust particles and a footstep sound when a foot newly touches
 * ground.
 */
using UnityEngine;

public class CharacterAnimationController : MonoBehaviour {

	public Animation AnimSystem;
	CharacterState _state = CharacterState.Idle;
	CharacterState _prevState;
	
	Color32 particleColour = new Color32(255,255,255,255);
	
	SoundEffects _SoundEffects;
	
	float _speed;
	float _flyValue;
	float _swingValue;
	

	
	public void setFlyValue(float value)
		{
		
		
		_flyValue = value;
		}
	
	public void setSwingValue(float value)
		{
		
		
		_swingValue = value;
		}
	public void SetSpeed(float speed)
		{
		_speed = speed;
		// The value becomes the Run clip's playback speed, so it is limited to between stopped and
		// double speed.
		_speed = Mathf.Clamp(_speed,0,2);
		}
	
	public void SetState(CharacterState state)
		{
		_state = state;
		}
	
	public bool IsFlyLandFinished()
		{
		// The method reports true only while in FlyLand and only once that clip is past 99% of its
		// length.
		if (_state == CharacterState.FlyLand) {
			AnimationState astate = AnimSystem["FlyLand"];
			
			if (astate.normalizedTime > 0.99f)
				return true;
			}
		return false;
		}
	
	
	
	
	// Use this for initialization
	GravityCentre GravCentre;
	void Start () {

		GravCentre = (GravityCentre)FindObjectOfType(typeof(GravityCentre));
		
		
		_SoundEffects = (SoundEffects)FindObjectOfType(typeof(SoundEffects));

		
	}
	
	// Update is called once per frame
	void Update () {
	
		switch(_state)
			{
			case CharacterState.Idle: UpdateIdle(); break;
				
			case CharacterState.Run: UpdateRun();  break;
				
			case CharacterState.Jump: UpdateJump();  DoFootSteps(); break;
				
				
			case CharacterState.Fly: UpdateFly();  break;
			case CharacterState.FlyLand: UpdateFlyLand();  break;


			case CharacterState.GrabLand: UpdateGrabLand();  break;
			case CharacterState.GrabSwing: UpdateGrabSwing();  break;


			case CharacterState.Yey: UpdateYey();  break;

			}
		
		// This must come after the dispatch so that each handler can detect the first frame of a
		// new state.
		_prevState = _state;
	
	}
	
	void UpdateYey()
		{
		
		if(_prevState != _state) {
			AnimSystem.CrossFade("Give",0.1f);
			}
		}
	
	void UpdateGrabSwing()
		{
		
		AnimSystem.CrossFade("GrabSwing",0.1f);
		
		AnimationState astate = AnimSystem["GrabSwing"];
		// The swing clip is paused and its position moves 10% of the way toward _swingValue each
		// frame, which smooths changes in that value.
		astate.speed = 0;
		astate.normalizedTime = Mathf.Lerp(astate.normalizedTime,_swingValue,0.1f);
		
		}
	
	
	void UpdateGrabLand()
		{
		
		if(_prevState != _state) {
			AnimSystem.CrossFade("GrabLand",0.25f);
			}
		
		AnimationState astate = AnimSystem["GrabLand"];
		
		// After one second of GrabLand, control goes back to CharacterController2D, and Idle is
		// played and sampled at once without a fade.
		if (astate.time >= 1) {
			GetComponent<CharacterController2D>().EndGrabLand();
			AnimSystem.Play("Idle");
			AnimSystem.Sample();
			}
		
		}
	
	void UpdateIdle()
		{
		if(_prevState != _state) {
			AnimSystem.CrossFade("Idle",0.25f);
			}
		
		DoFootSteps();
		}
	
	void UpdateRun()
		{
		
		if(_prevState != _state) {
			AnimSystem.CrossFade("Run",0.25f);
			}
		
		AnimationState astate = AnimSystem["Run"];
		astate.speed = _speed;
		
		DoFootSteps();
		
		}
	
	void UpdateJump()
		{
		if(_prevState != _state) {
			AnimSystem.CrossFade("Jump2",0.1f);
			}
		
		AnimationState astate = AnimSystem["Jump2"];
		astate.speed = 0.8f;
		
		
		// Once Jump2 passes 30%, the animation fades into Jump3 over 0.7 seconds.
		if (astate.normalizedTime > 0.3f) {
			AnimSystem.CrossFade("Jump3",0.7f);
			AnimationState astate2 = AnimSystem["Jump3"];
			astate2.speed = 0.7f;
			}
		}
	
	void UpdateFly()
		{
		AnimSystem.CrossFade("Fly",0.25f);
		AnimationState astate = AnimSystem["Fly"];
		astate.speed = 0;
		// The Fly pose is picked directly by _flyValue, treated as the normalized time of the
		// paused clip.
		astate.normalizedTime = _flyValue;
		}
	
	void UpdateFlyLand()
		{
		
		if(_prevState != _state) {
			AnimSystem.CrossFade("FlyLand",0.25f);
			AnimationState astate = AnimSystem["FlyLand"];
			astate.speed = 1;
			}
		}
	
	
	
	public bool prevLFootOnFloor = false;
	public bool prevRFootOnFloor = false;
	
	public Transform LFoot;
	public Transform RFoot;
	
	
	
	
	void DoFootSteps()
		{
		
		Vector3 LFootPos = LFoot.position;
		Vector3 RFootPos = RFoot.position;
		
		// Each foot ray starts 0.25 back along the negated GravDir and casts 1.5 along it.
		Vector3 LFootDir = -GravCentre.GravDir(LFoot.position);
		Vector3 RFootDir = -GravCentre.GravDir(RFoot.position);
		
		LFootPos = LFootPos - LFootDir*0.25f;
		RFootPos = RFootPos - RFootDir*0.25f;
		
		bool LFootOnFloor = false;
		bool RFootOnFloor = false;
		
		
		Ray Lray = new Ray(LFootPos,LFootDir);
		Ray Rray = new Ray(RFootPos,RFootDir);
		
		if (Physics.Raycast(Lray,1.5f)) {
			LFootOnFloor = true;
			}
		
		if (Physics.Raycast(Rray,1.5f)) {
			RFootOnFloor = true;
			}
		
		// A step is only counted on the frame a foot changes from off the floor to on it. The
		// previous flags update only while DoFootSteps runs, so they can be stale after Fly or
		// Grab states.
		if (prevLFootOnFloor == false && LFootOnFloor == true)
			{
			
			Vector3 dir = -LFootDir;
			
			dir.x += (Random.value-0.5f)*0.95f;
			dir.y += (Random.value-0.5f)*0.95f;
			
			dir.Normalize();
			
			dir = dir*1.0f;
			
			for(int i=0; i<5; i++)
				{
				
				
				
				
				Vector3 Pos = LFoot.position+LFootDir*0.5f;
				Pos.x += Random.value*0.75f;
				Pos.y += Random.value*0.75f;
				
				
				
				// Each of the five particles gets a size between 0.5 and 1 and a lifetime of 0.5
				// seconds.
				float val = 1.0f - Random.value*0.5f;
				GetComponent<ParticleSystem>().Emit(Pos,dir,val,0.5f,particleColour);
				
				}
			
			if (_SoundEffects)
				_SoundEffects.PlaySound(SoundEffects.SoundEffect.Footsteps);
			
			}
		
		if (prevRFootOnFloor == false && RFootOnFloor == true)
			{
			
			Vector3 dir = -RFootDir;
			
			dir.x += (Random.value-0.5f)*0.5f;
			dir.y += (Random.value-0.5f)*0.5f;
			
			dir.Normalize();
			
			dir = dir*1.0f;
			
			for(int i=0; i<5; i++)
				{
				
				
				
				
				Vector3 Pos = RFoot.position + RFootDir*0.5f;
				Pos.x += Random.value*0.75f;
				Pos.y += Random.value*0.75f;
				
				
				
				float val = 1.0f - Random.value*0.5f;
				GetComponent<ParticleSystem>().Emit(Pos,dir,val,0.5f,particleColour);
				
				}
			
			if (_SoundEffects)
				_SoundEffects.PlaySound(SoundEffects.SoundEffect.Footsteps);
			
			}
		
		
		prevLFootOnFloor = LFootOnFloor;
		prevRFootOnFloor = RFootOnFloor;
		
		
		}
}
