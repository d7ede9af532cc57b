using UnityEngine;

public class QuadrupedController : CameraTrackable {
	
	
	//Flags to store our current controls state
	private float steerLeft;
	private float steerRight;

	private float jump;
	
	//Particle system objects
	public ParticleSystem dirt1;
	public ParticleSystem dirt2;
	public ParticleSystem dirt3;
	public ParticleSystem dirt4;
	
	
	public Animator animController;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Functions in FixedUpdate are called on a fixed time frequency, so more
	// reliable for physics and time critical updates.
	void FixedUpdate () {
		//Work out how we are steering
		UpdateControls();
		//Move using vehcile style physics
		UpdateRunPhysics();
		//Update the animation speed (much faster)
		UpdateAnimation();
	}
	
	//Get the forward component of our velocity and use it as the playback speed
	void UpdateAnimation()
	{
		//Grab the rigidbody of this object
		Rigidbody rb = gameObject.GetComponent<Rigidbody>();
		// Speed along the facing direction times 0.05, so 40 units per second plays at 2x and
		// moving backwards gives a negative speed.
		animController.speed = Vector3.Dot(rb.velocity,transform.forward)*0.05f;
	}
	
	//Work out where the keyboard or touches are to find
	//the steering flags
	void UpdateControls()
	{
		//Handle Keyboard Control
		bool leftInput = false;
		bool rightInput = false;
		
		if (Input.GetKey("a"))
			leftInput = true;
		
		if (Input.GetKey("d"))
			rightInput = true;
		
	   // Check for touch from pad
        for (int i = 0; i < Input.touchCount; i++)
        {
            var t = Input.GetTouch(i);

            // Convert to screen space
            var screenX = Camera.main.pixelWidth / 2.0f;

            // A touch on the left half steers left and one on the right half steers right; a touch
            // exactly on the centre line does neither.
            if (t.position.x < screenX)
                leftInput = true;

            if (t.position.x > screenX)
                rightInput = true;
        }
		
		//Set the flags
		if (leftInput) {
			steerLeft = 1.0f;
		} else {
			steerLeft = 0.0f;
		}
		
		if (rightInput) {
			steerRight = 1.0f;
		} else {
			steerRight = 0.0f;
		}
		
		// Jump is 1 only when left and right are both held, for example two touches on opposite
		// halves.
		jump = steerLeft*steerRight;
	}
	
	//Perform physics updates with the rigidbody
	void UpdateRunPhysics()
	{
		//Grab the rigidbody of this body
		Rigidbody rb = gameObject.GetComponent<Rigidbody>();
		//Get our current forward direction, but remove vertical component
		Vector3 pointingDirection = transform.forward;
		// The vertical part is removed so the fallback orientation when airborne is level.
		pointingDirection.y = 0;
		//Make it unit length
		pointingDirection.Normalize();
		//Default to the up direction, we will update it when we find the floor
		Vector3 upDirection = Vector3.up;
		
		//Update the angle that we are pointing at depending on the 
		//steering controls
		rb.AddTorque(-Vector3.up * steerLeft);
		rb.AddTorque(Vector3.up * steerRight);
		
		//Work out where our front and back raycasts should start from, and how far forward they
		//should be going.
		Vector3 frontRayStart = transform.position + transform.forward * 3.0f+ transform.up * 3.0f;
		Vector3 backRayStart = transform.position - transform.forward * 3.0f+ transform.up * 3.0f;
		
		float maxFloorDistance = 7.0f;
		
		//Set the rays down from in front of and behind our body
		Ray frontCheck = new Ray(frontRayStart,-transform.up);
		Ray backCheck = new Ray(backRayStart,-transform.up);
		
		
		//Find if we have hit the ground
		RaycastHit frontRayHit;
		RaycastHit backRayHit;
		bool hasHitFrontFloor = Physics.Raycast(frontCheck,out frontRayHit,maxFloorDistance);
		bool hasHitBackFloor = Physics.Raycast(backCheck,out backRayHit,maxFloorDistance);
		
		//If both rays hit then we can move
		if ((hasHitFrontFloor) && (hasHitBackFloor))
		{
            // Only one of the four dirt emitters fires per physics step, rotating by frame count.
            switch (Time.frameCount % 4)
            {
                case 0:
                    dirt1.Emit(1);
				break;
			case 1:
				dirt2.Emit(1);
				break;
			case 2:
				dirt3.Emit(1);
				break;
			case 3:
				dirt4.Emit(1);
				break;
			}
			
			//We can't point towards either left or right, but along the ground,
			//so work out what is horizontally pointing forwards along the ground
			pointingDirection = frontRayHit.point - backRayHit.point;
			pointingDirection.Normalize();
			//Work out the up direction vector
			Vector3 leftRight = Vector3.Cross(Vector3.up,pointingDirection);
			leftRight.Normalize();
			upDirection = Vector3.Cross(pointingDirection,leftRight);
		
		
			//If we are close to the ground, maintain the height fixed
			if (((frontRayHit.distance + backRayHit.distance)*0.5f) < 3.0f )
			{
				//Kill off the velocity normal to the ground
				if (Vector3.Dot(rb.velocity,transform.up) < 0)
					rb.velocity = rb.velocity - frontRayHit.normal * Vector3.Dot(rb.velocity,frontRayHit.normal);
			
				//Set the height to be the average of the two raycasts
				transform.position = (frontRayHit.point+backRayHit.point) * 0.5f;
			
				// Jumping is only possible while snapped to the ground, adding 20 along the body's
				// up axis.
				if (jump > 0)
				{
					rb.velocity = rb.velocity + transform.up*20.0f;
				}
			}
		
			//If we arent moving too fast, then move forward
			if (Vector3.Dot(rb.velocity,transform.forward) < 40.0f)
			{
				//Apply a forward force
				rb.AddForce(transform.forward*20.0f);
			}
		
			//Kill off any horizontal velocity
			Vector3 sidewaysForce = - transform.right*Vector3.Dot(rb.velocity,transform.right);
			rb.AddForce(sidewaysForce);
		
			//we need to rotate from our current orientation to our new one
			Quaternion allignToFloor = Quaternion.LookRotation(pointingDirection,upDirection);
			// Turns 10% of the way to the target orientation each physics step, which smooths out
			// jitter from the probe hits.
			Quaternion smoothStep = Quaternion.Slerp(transform.rotation,allignToFloor, 0.1f);
			transform.rotation = smoothStep;
		
		} else { //When we have no floor
		
			//We need to rotate from our current orientation to our new one
			Quaternion allignToFloor = Quaternion.LookRotation(pointingDirection,upDirection);
			Quaternion smoothStep = Quaternion.Slerp(transform.rotation,allignToFloor, 0.1f);
			transform.rotation = smoothStep;
		}
		
		//Apply gravity
		rb.AddForce(Vector3.down*5.0f);
		
	}
}
