/*
 * Flies a Rigidbody bird from keys or screen touches, using a rule set chosen by controlMode. Each
 * physics step runs four stages in order. A control routine turns input into leftWing, rightWing
 * and upDown. UpdateBirdPhysics converts those values into lift, roll, drag and thrust forces.
 * UpdateBirdAI pushes the bird away from surfaces found by raycasts. UpdateAnimation sends the
 * wing values to the Animator. The only state shared between stages is the set of wing fields.
 */
using UnityEngine;

public class BirdController : CameraTrackable {
	public enum ControlMethod
		{
		Control2Button,
		ControlAnalogue,
		Control2ButtonSmooth,
		}
		
	public ControlMethod controlMode = ControlMethod.Control2Button;
		
	float leftWing = 0;
	float rightWing = 0;
	float upDown = 0;
	
	float leftWingTarget = 0;
	float rightWingTarget = 0;
	
	Quaternion leftOrig;
	Quaternion rightOrig;
	
	Vector3 StartPos;
	public Animator animController;
	// Use this for initialization
	void Start () {
		
		StartPos = transform.position;
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
		// Any mode other than the first two, which here means only Control2ButtonSmooth, uses the
		// eased controls.
		if (controlMode == ControlMethod.Control2Button)
			UpdateControls();
		else if (controlMode == ControlMethod.ControlAnalogue)
			UpdateControls2();
		else
			UpdateControls3();
		UpdateBirdPhysics();
		UpdateBirdAI();
		UpdateAnimation();
	}
	
	void UpdateAnimation()
	{

		// The Animator receives Flap as upDown minus 0.1 and Turn as leftWing minus rightWing. In
		// two-button mode, Turn is -1, 0 or 1.
		animController.SetFloat("Flap",upDown-0.1f);
		animController.SetFloat("Turn",leftWing-rightWing);
		
	}	
	
	void UpdateControls()
	{
		bool leftHeld = false; bool rightHeld = false;
		
	
		if(Input.GetKey("a")) leftHeld = true;
		if(Input.GetKey("d")) rightHeld = true;

		
		// Touching with four or more fingers moves the bird back to its start position.
		if (Input.touchCount > 3) {
			transform.position = StartPos;
		}

		
		for(int i=0; i<Input.touchCount; i++)
			{
			Touch touch = Input.GetTouch(i);
			float slice_point = Camera.main.pixelWidth/2.0f;
			// A touch exactly on the screen's middle column counts as neither side.
			if (touch.position.x < slice_point) leftHeld = true;
			
			
			if (touch.position.x > slice_point) rightHeld = true;
			
			
			}
		
		
		if (leftHeld == true)
			leftWing = 1;
		else
			leftWing = 0;
			
		
		if (rightHeld == true)
			rightWing = 1;
		else
			rightWing = 0;
			
			
			
		// The product is 1 only when both sides are held, so lift comes from holding both and
		// turning from holding one.
		upDown = leftWing*rightWing;
	}

	void UpdateControls2()
	{
		bool leftHeld = false; bool rightHeld = false;
		
		
		if(Input.GetKey("a")) leftHeld = true;
		if(Input.GetKey("d")) rightHeld = true;

		
		if (Input.touchCount > 3) {
			transform.position = StartPos;
		}

		
		float left_val = 0;
		float right_val = 0;
		
		for(int i=0; i<Input.touchCount; i++)
			{
			Touch touch = Input.GetTouch(i);
			float slice_point = Camera.main.pixelWidth/2.0f;
	
			if (touch.position.x < slice_point) {
				leftHeld = true;
				// The touch height maps to [-1,1], with 0 at mid-screen and -1 at the top. For
				// example, with a 1000-pixel height, y=750 gives -0.5, and doubling it gives a
				// wing of -1.
				left_val = -((touch.position.y - Camera.main.pixelHeight/2.0f )/ (Camera.main.pixelHeight*0.5f));
			}
			
			
			if (touch.position.x > slice_point) {
				rightHeld = true;
				right_val = -((touch.position.y - Camera.main.pixelHeight/2.0f )/ (Camera.main.pixelHeight*0.5f));
			}
			}
		
		
		// Keys set leftHeld but leave left_val at 0, so in this mode keyboard input yields a wing
		// value of 0.
		if (leftHeld == true)
			leftWing = left_val*2.0f;
		else
			leftWing = 0;
			
		
		if (rightHeld == true)
			rightWing = right_val*2.0f;
		else
			rightWing = 0;
			
			
			
		// Both wings low gives a positive product, for example -1 times -1 is 1, the same as both
		// wings high.
		upDown = leftWing*rightWing;
	}
	
	void UpdateControls3()
	{
		bool leftHeld = false; bool rightHeld = false;
		
		
		if(Input.GetKey("a")) leftHeld = true;
		if(Input.GetKey("d")) rightHeld = true;

		
		if (Input.touchCount > 3) {
			transform.position = StartPos;
		}

		
		for(int i=0; i<Input.touchCount; i++)
			{
			Touch touch = Input.GetTouch(i);
			float slice_point = Camera.main.pixelWidth/2.0f;
			
			
			if (touch.position.x < slice_point) leftHeld = true;
			
			
			if (touch.position.x > slice_point) rightHeld = true;
			
			
			}
		
		
		if (leftHeld == true)
			leftWingTarget = 1;
		else
			leftWingTarget = 0;
			
		
		if (rightHeld == true)
			rightWingTarget = 1;
		else
			rightWingTarget = 0;
			
			
			
		upDown = leftWingTarget*rightWingTarget;
		
		// Wings ease 10% of the way to their target each step, taking the values 0.1, 0.19 and
		// 0.271 when rising from 0 to 1.
		rightWing = rightWing + (rightWingTarget-rightWing)*0.1f;
		leftWing = leftWing + (leftWingTarget-leftWing)*0.1f;
		
		if (upDown > 0.1f) {
			rightWingTarget = 0;
			leftWingTarget = 0;
			}
	}

	
	void UpdateBirdAI()
		{
		
		
		
		Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
		Vector3 testDir; //test for ground below
		float rayLengthDefault = 10.0f;
		
		testDir = new Vector3(0,-1,0);
		
		testDir.Normalize();
		Ray ray = new Ray(transform.position,testDir);
	
		// The probe reaches further when falling. At a downward speed of 20 it is 30 long, and it
		// is capped at 60.
		float rayLength = (rayLengthDefault + Mathf.Clamp(-rigidbody.velocity.y*1.0f,0,50.0f));
		RaycastHit hit;
		if (Physics.Raycast(ray,out hit,rayLength)) 
			{
			
				float wallScale = 1.0f;
				// If the bird is already moving away from the surface, the push is cut to 20%.
				if (Vector3.Dot(rigidbody.velocity,hit.normal) > 0) {
					wallScale = 0.2f;
				}
				
				
					
					
					// The push grows with how far inside the probe the hit is. A 30-long ray
					// hitting at 10 gives 20*20 = 400 along the normal.
					rigidbody.AddForce(hit.normal*wallScale*20.0f*(rayLength-hit.distance));
			}
			
		// A second probe runs along the direction of travel and uses the same length and push rule
		// as the downward one.
		testDir = rigidbody.velocity;
		testDir.Normalize();
		ray = new Ray(transform.position,testDir);
		
		rayLength = (rayLengthDefault + Mathf.Clamp(-rigidbody.velocity.y*1.0f,0,50.0f));
		if (Physics.Raycast(ray,out hit,rayLength)) 
			{
			
				float wallScale = 1.0f;
				if (Vector3.Dot(rigidbody.velocity,hit.normal) > 0) {
					wallScale = 0.2f;
				}

				
					
					
					rigidbody.AddForce(hit.normal*wallScale*20.0f*(rayLength-hit.distance));
			}
			
			
			
		}
	
	void UpdateBirdPhysics()
		{
		
		Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
		
		// Drag is applied at a point 10 units behind the body, so it also turns the nose toward
		// the direction of travel.
		Vector3 tailPos = transform.position - transform.forward.normalized*10.0f;
		Vector3 topWingPos = transform.position + transform.forward.normalized*0.1f;
		
		
		Vector3 _velocity = rigidbody.velocity;
		Vector3 _tailVelocity = rigidbody.GetRelativePointVelocity(tailPos-transform.position);
		
		//drag takes velocity into account and drag up and rotates to the right way	
		
		
		Vector3 dragDir = (-_velocity)*0.01f;
		
		//clamp in case we end up with a ridiculous tail drag force
		if (dragDir.magnitude > 10.0f)
			dragDir = dragDir.normalized*10;
		
		rigidbody.AddForceAtPosition(dragDir*1.0f,tailPos);
		
		//engine
		
		
		float forceAmt = 6.0f*Mathf.Clamp(Vector3.Dot(_velocity,transform.forward),0,10.0f);
		
		// Lift scales with upDown squared. In analogue mode upDown can reach 4, which gives 16
		// times the base lift.
		float speedLiftScale = upDown;
		
		//up thrust
		
		rigidbody.AddForce(forceAmt*transform.up*upDown * speedLiftScale);
		
		
		
		//balance
		rigidbody.AddTorque(transform.forward*leftWing*2.0f);
		// Left and right wings roll the bird in opposite directions about its forward axis.
		rigidbody.AddTorque((-transform.forward)*(rightWing)*2.0f);
		
		
		// The sideways push uses the bird's right vector flattened to horizontal, so turning
		// forces stay level.
		Vector3 leftOutPos = transform.right;
		leftOutPos.y = 0;
		leftOutPos.Normalize();
		
		
		// Both side forces share one vector and have opposite signs, so they cancel when both
		// wings are equal.
		rigidbody.AddForceAtPosition((-leftWing)*0.5f*forceAmt*leftOutPos,topWingPos);
		rigidbody.AddForceAtPosition((rightWing)*0.5f*forceAmt*leftOutPos,topWingPos);
		
		//stabilise by killing lift with up speed
		float upVelAmt = 0.1f*Vector3.Dot(_velocity,transform.up);
		// Velocity along the bird's up axis is damped by 10% as a force, and sideways velocity
		// below is damped fully.
		rigidbody.AddForce(-upVelAmt * transform.up);

		//stabilise by killing lateral lift
		float rightVelAmt = 1.0f * Vector3.Dot(_velocity,transform.right);
		rigidbody.AddForce(-rightVelAmt * transform.right);


		
		// The torque is proportional to the right vector's height, which levels the wings toward
		// horizontal.
		rigidbody.AddTorque((-transform.forward) * Vector3.Dot(transform.right,new Vector3(0,3.0f,0)));
		
		if (Vector3.Dot(_velocity,transform.forward) < 40) {
			// Below a forward speed of 40, a fixed thrust of 100 is added each step.
			rigidbody.AddForce(transform.forward*100);
			}
		
		//cap overall the speed
		if (rigidbody.velocity.magnitude > 200)
			rigidbody.velocity = rigidbody.velocity.normalized*200;
		
		// A constant extra downward force of 5 is added every step.
		rigidbody.AddForce(Vector3.down*5);
	
		}
}
