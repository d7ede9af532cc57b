/*
 * Moves a character in the xy plane over surfaces whose up direction comes from a GravityCentre,
 * using a Rigidbody and a mode state machine. Update does one step only after at least one
 * FixedUpdate has run since the last step. It reads input through a controls object, then applies
 * shared gravity and facing in UpdatePhysicsCommon, then runs the handler for the current mode:
 * run, fly, landing, grab-landing on a surface, swinging, or a scripted special flight. Collision
 * callbacks set onGround and the _parent surface; LateUpdate clears onGround, and
 * UpdateParentRelative uses _parent to carry the character with moving objects. Touching
 * DeathSpikes switches to a ragdoll until Respawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterController2D : MonoBehaviour
{
    /// <summary>
    /// Gets state, speed and blend values every step; the Animation component on its AnimSystem is
    /// switched off while the ragdoll is active.
    /// </summary>
    public CharacterAnimationController animController;
    /// <summary>
    /// While set, Start and every Update force SpecialFly mode; clearing it lets UpdateFlySpecial
    /// return to Run.
    /// </summary>
    public bool forceSpecial;
    /// <summary>
    /// In SpecialFly, picks the variant that holds the body still and levels its rotation instead
    /// of the steerable flight.
    /// </summary>
    public bool forceSpecialAlt;


    /// <summary>
    /// Run covers walking, jumping and idling; FlyLand plays the landing after flight; GrabLand
    /// holds the character at lockedPosition until EndGrabLand; GrabSwing hangs from
    /// availableGrabSwing.
    /// </summary>
    private enum CharacterMode
    {
        Run, Fly, FlyLand, GrabLand, GrabSwing, SpecialFly
    }

    private CharacterMode _mode = CharacterMode.Run;

    /// <summary>
    /// Seconds since onGround was last true in a common step; under 0.2 the ground snap applies,
    /// over 0.1 the jump animation and grab checks start, and under 0.1 platform following applies.
    /// </summary>
    float airTime;
    /// <summary>
    /// Seconds since the last jump or fly launch; a new jump needs more than 0.1, and ground
    /// snapping waits until 0.25 so the launch speed is not removed.
    /// </summary>
    float JumpTime;
    /// <summary>
    /// Reset to 0 on entering FlyLand or on leaving flight; FlyLand ends after 0.6 seconds even if
    /// the animation is still playing.
    /// </summary>
    float landTime;

    /// <summary>
    /// Supplies the local up direction for any position; gravity is applied along its negative and
    /// jumps along it.
    /// </summary>
    GravityCentre gravCentre;

    /// <summary>
    /// Set by collision callbacks during the physics step and cleared in LateUpdate, so inside
    /// Update it reflects only contacts from this frame's physics steps.
    /// </summary>
    bool onGround = false;

    SoundEffects _SoundEffects;

    /// <summary>
    /// Must be assigned: Start, the ragdoll methods and UpdateRagdoll all dereference it.
    /// </summary>
    public GameObject ragdollRoot = null;
    bool ragdollActive = false;
    /// <summary>
    /// Captured once in Start; Respawn teleports back here.
    /// </summary>
    Vector3 startPos;
    /// <summary>
    /// Cleared on every step while the ragdoll runs; in SpecialFly it selects the falling drift.
    /// </summary>
    public bool alive = true;

    public void Lock() { _Locked = true; }
    public void UnLock() { _Locked = false; }

    /// <summary>
    /// Teleports to the start point, restores the animated body and its collider, and resumes Run;
    /// the Rigidbody velocity is not changed here.
    /// </summary>
    public void Respawn()
    {
        transform.position = startPos;
        DeActivateRagdoll();
        alive = true;
        _mode = CharacterMode.Run;
    }

    public bool GetOnGround() { return onGround; }
    public bool IsFlying() { return _mode == CharacterMode.Fly; }

    public controls GetControls() { return _controls; }
    /// <summary>
    /// Input state; Update sets its _locked flag and then calls its Update each step, after which
    /// the mode handlers read X, Y, Jump, GatedJump and fly.
    /// </summary>
    controls _controls = new controls();
    /// <summary>
    /// Set through Lock and UnLock; it is one of the three conditions that lock input in Update.
    /// </summary>
    public bool _Locked = false;

    // Use this for initialization
    void Start () {
        // Looked up once; every GravDir call depends on it being found.
        gravCentre = FindObjectOfType<GravityCentre>();
        startPos = transform.position;

        // Turns off built-in gravity on each ragdoll body, because UpdateRagdoll applies gravity
        // toward the gravity centre instead.
        Rigidbody[] bodyParts = ragdollRoot.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in bodyParts)
        {
            rb.useGravity = false;
        }

        // The ragdoll starts hidden; ActivateRagdoll shows it.
        ragdollRoot.SetActive(false);
        ragdollActive = false;

        Application.targetFrameRate = 60;
        alive = true;

        // Zero dynamic friction stops sliding contact from braking the capsule, leaving speed
        // along the surface to UpdatePhysicsRun.
        GetComponent<CapsuleCollider>().material.dynamicFriction = 0;

        if (forceSpecial)
        {
            _mode = CharacterMode.SpecialFly;
        }

        _SoundEffects = FindObjectOfType<SoundEffects>();

        // A small push of 0.5 along the facing direction before the first step.
        GetComponent<Rigidbody>().velocity = 0.5f * transform.forward;
    }


    /// <summary>
    /// The ragdollActive guard means repeated spike contacts from OnCollisionStay play the sound
    /// and make the switch only once. Each limb starts with the main body's velocity, so the fall
    /// continues the current motion.
    /// </summary>
    void ActivateRagdoll()
    {
        if(!ragdollActive)
        {
            if(_SoundEffects)
                _SoundEffects.PlaySound(SoundEffects.SoundEffect.Die);
            animController.AnimSystem.GetComponent<Animation>().enabled =false;
            GetComponent<CapsuleCollider>().enabled = false;
            ragdollRoot.SetActive(true);
            ragdollActive = true;

            Rigidbody[] bodyParts = ragdollRoot.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody rb in bodyParts)
            {
                rb.velocity = GetComponent<Rigidbody>().velocity;
            }
        }

    }

    void DeActivateRagdoll()
    {
        if(ragdollActive)
        {
            animController.AnimSystem.GetComponent<Animation>().enabled = true;
            GetComponent<CapsuleCollider>().enabled = true;
            ragdollRoot.SetActive(false);
            ragdollActive = false;
        }
    }

    /// <summary>
    /// Runs instead of all movement while the ragdoll is active. It marks the character dead and
    /// pushes each limb toward the gravity centre with a force of 30, since Start turned off the
    /// limbs' own gravity.
    /// </summary>
    void UpdateRagdoll()
    {
        alive = false;

        // Only the active ragdoll's bodies are found here, which is fine because this runs only
        // while ragdollActive is true.
        Rigidbody[] bodyParts = ragdollRoot.GetComponentsInChildren<Rigidbody>();
        foreach(Rigidbody rb in bodyParts)
        {
            rb.AddForce(-30f * GravDir(rb.position));
        }
    }

    /// <summary>
    /// Scripted flight used while forceSpecial holds. Both variants rotate 15% of the way to their
    /// target on each step.
    /// </summary>
    void UpdateFlySpecial()
    {
        Rigidbody body = GetComponent<Rigidbody>();

        if(forceSpecialAlt)
        {
            animController.SetSpeed(1);

            // An angle of zero gives the identity rotation, so this eases the character upright.
            Quaternion targetRotL = Quaternion.AngleAxis(0, -Vector3.forward);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotL, 0.15f);

            body.velocity = Vector3.zero;
        }
        else
        {
            animController.SetState(CharacterState.Fly);
            animController.setFlyValue(0.5f);

            Quaternion targetRot = Quaternion.AngleAxis(0, Vector3.forward);

            // When dead, the body drifts 0.5 along world z and 1 down on every step, moved
            // directly rather than by physics.
            if (!alive)
            {
                transform.position += Vector3.forward*0.5f - Vector3.up * 1;
                return;
            }
            else
            {
                // Horizontal input beyond the 0.1 dead zone pushes with a force of 80 along world
                // x and banks 45 degrees toward the push; inside it the target stays level.
                if (_controls.X > 0.1f)
                {
                    body.AddForce(new Vector3(80, 0, 0));
                    targetRot = Quaternion.AngleAxis(-45, Vector3.forward);
                }
                if (_controls.X < -0.1f)
                {
                    body.AddForce(new Vector3(-80, 0, 0));
                    targetRot = Quaternion.AngleAxis(45, Vector3.forward);
                }

                // The clamp replaces the whole position, not just x: a body at (31, 2, 0) is
                // placed at (30, 0, 0).
                if (transform.position.x > 30)
                {
                    transform.position = new Vector3(30, 0, 0);
                }
                if (transform.position.x < -30)
                {
                    transform.position = new Vector3(-30, 0, 0);
                }

                // Velocity loses 5% per step, so with no input it halves in about 14 steps
                // (0.95^14 is about 0.49).
                body.velocity = body.velocity * 0.95f;
            }

            transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, 0.15f);

            // Leaving special flight needs forceSpecial cleared; the mode then becomes Run on this
            // same step.
            if (!forceSpecial)
            {
                _mode = CharacterMode.Run;
            }
        }
    }

    /// <summary>
    /// Counts FixedUpdate calls since the last full Update step.
    /// </summary>
    int fixedCount = 0;
    private void FixedUpdate()
    {
        fixedCount++;
    }

    // Update is called once per frame
    void Update () {


        // With no physics step since the last frame there are no fresh collision results, because
        // LateUpdate cleared onGround. So only platform following runs for the grounded modes, and
        // all movement waits for a frame that had a physics step.
        if (fixedCount == 0)
        {
            if(
                _mode == CharacterMode.Run||
                _mode == CharacterMode.GrabSwing||
                _mode == CharacterMode.GrabLand
                )
            {
                UpdateParentRelative();
            } 
            return;
        }
        // Several physics steps in one frame still produce only one movement step.
        fixedCount = 0;

        //handle pausing
        if (Time.timeScale < 0.01f)
        {
            return;
        }


        Rigidbody body = GetComponent<Rigidbody>();

        // While ragdolled, the main body is held still and only the limbs move.
        if (ragdollActive)
        {
            UpdateRagdoll();

            body.velocity = Vector3.zero;
            return;
        }

        if (forceSpecial)
        {
            _mode = CharacterMode.SpecialFly;
        }
        

        LevelLogic logicSystem = FindObjectOfType<LevelLogic>();

        // Input is locked when Lock was called, when the scene has no LevelLogic, or when
        // LevelLogic reports input locked.
        _controls._locked = _Locked || logicSystem == null || logicSystem.IsInputLocked();
        _controls.Update();
        

        // SpecialFly skips the common physics, so no gravity force or facing update applies in
        // that mode.
        if (_mode == CharacterMode.SpecialFly)
        {
            UpdateFlySpecial();
            return;
        }

        // GrabLand skips the common physics, so no gravity force or facing change disturbs the
        // held position.
        if(_mode!=CharacterMode.GrabLand)
            UpdatePhysicsCommon();

        switch (_mode)
        {
            case CharacterMode.Run: UpdatePhysicsRun(); break;
            case CharacterMode.Fly: UpdatePhysicsFly(); break;
            case CharacterMode.FlyLand: UpdateLand(); break;
            case CharacterMode.GrabLand: UpdatePhysicsGrabLand(); break;
            case CharacterMode.GrabSwing: UpdateGrabSwing(); break;
        }
    }

    /// <summary>
    /// Every gravity query goes through here; the result is used as the local up direction.
    /// </summary>
    Vector3 GravDir( Vector3 Position)
    {
        return gravCentre.GravDir(Position);
    }

    /// <summary>
    /// Shared step for Run, Fly, FlyLand and GrabSwing. It applies gravity, advances the timers and
    /// turns the character to face along the surface.
    /// </summary>
    void UpdatePhysicsCommon()
    {
        
        Rigidbody body = GetComponent<Rigidbody>();
        Vector3 gravDir = GravDir(transform.position);

        // Velocity with its component along up removed, which leaves the motion along the surface.
        Vector3 floorVel = body.velocity - Vector3.Dot(body.velocity, gravDir) * gravDir;


        // Rotation is set directly below, so any physics spin is cancelled on every step.
        body.angularVelocity = Vector3.zero;

        // Gravity of 32 toward the centre; this is the same size as the jump speed used in
        // UpdatePhysicsRun.
        body.AddForce(-32f* gravDir);


        if (onGround)
        {
            airTime = 0;
        }
        else
        {
            airTime += Time.deltaTime;
        }

        // landTime and JumpTime advance on every common step, while airTime advances only when off
        // the ground.
        landTime += Time.deltaTime;

        JumpTime += Time.deltaTime;


        // The facing direction is updated only when surface speed is above about 0.32 (squared
        // 0.1), so coming to a stop keeps the last direction.
        if(floorVel.sqrMagnitude > 0.1f)
        lastFloorVel = floorVel.normalized;


        // The double cross product projects lastFloorVel onto the plane perpendicular to up, which
        // gives a facing direction along the surface.
        Vector3 wantedDir = Vector3.Cross(Vector3.Cross(gravDir, lastFloorVel).normalized, gravDir);


        Vector3 sidewaysH = Vector3.Cross(gravDir, Vector3.forward);
        // Input component along the surface tangent. With up (0,1,0) the tangent is (1,0,0) and
        // Hdir equals X; with up (1,0,0) the tangent is (0,-1,0) and Hdir is -Y. Either way, the
        // stick pushes toward its own direction along the surface.
        float Hdir = _controls.X * sidewaysH.x+ _controls.Y*sidewaysH.y;

        Vector3 flyDir = Vector3.zero;

        // The input direction is added at twice the weight, so in Run it decides the facing even
        // against the current motion.
        if (_mode == CharacterMode.Run && Mathf.Abs(Hdir) > 0.1f)
        {
            flyDir = sidewaysH * Hdir;
            flyDir.Normalize();

            wantedDir += flyDir * 2;
        }

        // If facing and input cancel out, or lastFloorVel is parallel to up, this falls back to
        // minus the tangent so LookRotation never gets a zero vector.
        if (wantedDir.sqrMagnitude < 0.001f)
        {
            wantedDir = -Vector3.Cross(gravDir, Vector3.forward);
        }

        // Faces forward along the surface with gravity's up as the up axis, then eases 10% of the
        // way there on each step.
        Quaternion targetRot = Quaternion.LookRotation(wantedDir.normalized, gravDir);

        targetRot = Quaternion.Slerp(transform.rotation, targetRot, 0.1f);

        transform.rotation = targetRot;


    }


    /// <summary>
    /// Ends after the landing animation finishes or after 0.6 seconds, whichever comes first.
    /// </summary>
    void UpdateLand()
    {
        animController.SetState(CharacterState.FlyLand);
        if(animController.IsFlyLandFinished()||landTime>0.6f)
        {
            _mode = CharacterMode.Run;
        }
    }

    float JumpHeldTime = 0;

    /// <summary>
    /// Flight heading, eased 20% toward the wanted direction on each step; a fly launch from Run
    /// sets it to up.
    /// </summary>
    Vector3 _flyDir = Vector3.up;
    /// <summary>
    /// Flight pitch passed to the animation: 1 heading straight up, 0.5 level with the surface, 0
    /// heading down, smoothed by 7.5% per step.
    /// </summary>
    float SmoothFly = 0.5f;
    float jumpPressedTimer = 1f;
    bool allowFly = true;

    /// <summary>
    /// Flight step with a thrust of 5 and steering from horizontal input only while jump is not
    /// held. When there is no steering and the body is moving downward, it turns the heading
    /// slightly up. The grab checks match UpdatePhysicsFly, but there is no forward landing ray.
    /// </summary>
    void UpdatePhysicsFlyOld()
    {
        JumpHeldTime = 0;
        Rigidbody body = GetComponent<Rigidbody>();
        Vector3 gravDir = GravDir(transform.position);

        jumpPressedTimer += Time.deltaTime;

        if (_controls.GatedJump)
        
        {
            Debug.Log("end jump");
            landTime = 0;
            _mode = CharacterMode.Run;
            landTime = 0;
        }
        else
        {
            if(Mathf.Abs(_controls.X)<0.1f)
            {
                jumpPressedTimer = 100;
            }

            animController.SetState(CharacterState.Fly);

            Vector3 leftDir = -Vector3.Cross(Vector3.forward, _flyDir);
            leftDir.Normalize();
            float flip = 1;
            if(Vector3.Dot(leftDir, gravDir)<0)
            {
                flip = -1;
            }
            leftDir *= flip;

            Vector3 wantedFlyDir = _flyDir;
            if(body.velocity.magnitude > 0.01f)
            {
                wantedFlyDir = body.velocity.normalized;
            }

            if (_controls.X < -0.1f && !_controls.Jump)
            {
                wantedFlyDir += -flip*leftDir * 0.25f;
            }
            else if (_controls.X > 0.1f && !_controls.Jump)
            {
                wantedFlyDir += flip*leftDir * 0.25f;
            }
            else if (Vector3.Dot(body.velocity, gravDir) < 0)
            {
                wantedFlyDir += gravDir * 0.15f;
            }
           
            wantedFlyDir.Normalize();

            _flyDir = Vector3.Lerp(_flyDir, wantedFlyDir, 0.2f);

            float upDp = (Vector3.Dot(gravDir, _flyDir) +1) * 0.5f;

            SmoothFly = Mathf.Lerp(SmoothFly, upDp, 0.075f);

            animController.setFlyValue(SmoothFly);

            
            float sideFriction = 10f;
            float sideVelocity = Vector3.Dot(body.velocity, leftDir);
            body.AddForce(-sideFriction * sideVelocity * leftDir);

            float flyForce = 5f;
            body.AddForce(flyForce * _flyDir);

            body.AddForce(-body.velocity * 0.15f);

            if(onGround)
            {
                landTime = 0;
                _mode = CharacterMode.FlyLand;
            }

            if(Mathf.Abs(transform.forward.z)<0.8f)
            { 
            Vector3 start = transform.position + transform.forward * 2;
            start += gravDir * 2;
            Vector3 dir = -gravDir;

            Ray r = new Ray(start, dir);
            RaycastHit rh;
                if(Physics.Raycast(r, out rh, 2))
                {
                    if(Vector3.Dot(rh.normal, gravDir)>0.7f)
                    {
                        Debug.Log("ray hits");
                        grabbedCollider = rh.collider.transform;

                        if (grabbedCollider.GetComponent<CantGrab>() ==null
                            &&
                            grabbedCollider.GetComponent<PickUp>()==null
                            )
                        {
                            animController.SetState(CharacterState.GrabLand);
                            _mode = CharacterMode.GrabLand;
                            lockedPosition = transform.position + dir * rh.distance;
                            UpdatePhysicsGrabLand();
                            return;
                        }
                    }
                }
                if (availableGrabSwing)
                {
                    animController.SetState(CharacterState.GrabSwing);
                    _mode = CharacterMode.GrabSwing;
                    allowJump = false; UpdateGrabSwing();
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Flight step for Fly mode: the heading follows the velocity, input steers it sideways, and
    /// forces keep the motion along the heading. It ends on GatedJump, on ground contact, on an
    /// obstacle ahead, or by switching into a grab.
    /// </summary>
    void UpdatePhysicsFly()
    {
       
        JumpHeldTime = 0;

        Rigidbody body = GetComponent<Rigidbody>();
        Vector3 gravDir = GravDir(transform.position);

        jumpPressedTimer += Time.deltaTime;

        // GatedJump from the controls ends flight and goes straight to Run.
        if (_controls.GatedJump)

        {
            landTime = 0;
            _mode = CharacterMode.Run;
            landTime = 0;
        }
        else
        {
            if(Mathf.Abs(_controls.X)<0.1f)
            {
                jumpPressedTimer = 100;
            }

            animController.SetState(CharacterState.Fly);

            //up in the floor plane
            Vector3 leftDir = -Vector3.Cross(Vector3.forward, _flyDir);
            // leftDir is perpendicular to the heading within the xy plane. Flipping it so its dot
            // product with up is not negative keeps the steering signs the same on both sides. If
            // the heading is parallel to world z the cross product is zero, and no steering or
            // side friction applies.
            leftDir.Normalize();
            float flip = 1;
            if(Vector3.Dot(leftDir, gravDir)<0)
            {
                flip = -1;
            }
            leftDir *= flip;


            Vector3 wantedFlyDir = _flyDir;

    
                // While moving, the wanted heading is the actual velocity direction, so the body
                // turns along its path.
                if (body.velocity.magnitude > 0.01f)
                {
                    wantedFlyDir = body.velocity.normalized;
                }

        


            Vector3 controlDir = new Vector3(_controls.X, _controls.Y, 0);

            // Only the input component along leftDir steers, added at a weight of 0.25 to the unit
            // velocity direction.
            float dpX = Vector3.Dot(controlDir, leftDir.normalized);
            wantedFlyDir += leftDir * 0.25f * dpX;

 
           
            wantedFlyDir.Normalize();

            _flyDir = Vector3.Lerp(_flyDir, wantedFlyDir, 0.2f);

            // Maps the dot product from the range -1..1 to 0..1: heading straight up gives 1,
            // level gives 0.5.
            float upDp = (Vector3.Dot(gravDir, _flyDir) +1) * 0.5f;

            SmoothFly = Mathf.Lerp(SmoothFly, upDp, 0.075f);

            animController.setFlyValue(SmoothFly);

            
            // Damps sideways velocity with a force of 10 times its size, so the body slides very
            // little off its heading.
            float sideFriction = 10f;
            float sideVelocity = Vector3.Dot(body.velocity, leftDir);
            body.AddForce(-sideFriction * sideVelocity * leftDir);

            float flyForce = 4f;
            body.AddForce(flyForce * _flyDir);

            // Linear drag of 0.15 per unit of speed; ignoring gravity, thrust 4 alone settles at a
            // speed of about 4/0.15, roughly 27.
            body.AddForce(-body.velocity * 0.15f);

            // Ground contact starts the landing, but later checks in this same step can still
            // override the mode with a grab.
            if(onGround)
            {
                landTime = 0;
                _mode = CharacterMode.FlyLand;
            }

            // Grab checks run only while the body faces mostly within the xy plane (absolute
            // forward.z under 0.8).
            if(Mathf.Abs(transform.forward.z)<0.8f)
            { 
            Vector3 start = transform.position + transform.forward * 2;
            start += gravDir * 2;
            Vector3 dir = -gravDir;

            Ray r = new Ray(start, dir);
            RaycastHit rh;
                // Casts 2 units down from a point 2 ahead and 2 above. A surface facing up (dot
                // over 0.7) on an object with neither CantGrab nor PickUp becomes the grab target.
                if(Physics.Raycast(r, out rh, 2))
                {
                    if(Vector3.Dot(rh.normal, gravDir)>0.7f)
                    {
                        Debug.Log("ray hits");
                        grabbedCollider = rh.collider.transform;

                        if (grabbedCollider.GetComponent<CantGrab>() ==null
                            &&
                            grabbedCollider.GetComponent<PickUp>()==null
                            )
                        {
                            animController.SetState(CharacterState.GrabLand);
                            _mode = CharacterMode.GrabLand;
                            // The held position is the character moved down by the hit distance.
                            // For example, a hit at 0.5 means the surface is 1.5 above, so the
                            // hold is 0.5 below the current position, 2 below the surface.
                            lockedPosition = transform.position + dir * rh.distance;
                            UpdatePhysicsGrabLand();
                            return;
                        }
                    }
                }
                // Without a grab surface, any swing point set in availableGrabSwing takes over.
                // allowJump is cleared so a jump held now does not release the swing at once.
                if (availableGrabSwing)
                {
                    animController.SetState(CharacterState.GrabSwing);
                    _mode = CharacterMode.GrabSwing;
                    allowJump = false; UpdateGrabSwing();
                    return;
                }
            }

            // An obstacle within 2.5 along the heading also starts the landing, unless it is a
            // PickUp.
            RaycastHit rh2;
            if(Physics.Raycast(transform.position, _flyDir, out rh2, 2.5f))
            {
                if(!rh2.collider.GetComponent<PickUp>())
                {
                    landTime = 0;
                    _mode = CharacterMode.FlyLand;
                }
            }
        }
    }

    /// <summary>
    /// Handles ground movement, jumping, launching flight and entering grabs. Velocity is set
    /// directly rather than through forces, so each change takes full effect in this step.
    /// </summary>
    void UpdatePhysicsRun()
    {
        
        Rigidbody body = GetComponent<Rigidbody>();
        Vector3 gravDir = GravDir(transform.position);

        Vector3 floorVel = body.velocity - Vector3.Dot(body.velocity, gravDir) * gravDir;

        // Uses the same tangent and input projection as UpdatePhysicsCommon.
        Vector3 sidewaysH = Vector3.Cross(gravDir, Vector3.forward);
        float rDir = _controls.X * sidewaysH.x + _controls.Y * sidewaysH.y;


        // Tangent speed moves toward plus or minus 20 by 15% of the remaining gap each step.
        // Starting from 0 with input right, it gains 3, then 2.55, and so on, settling at 20; at
        // 20 nothing more is added.
        float accelForce = 20f;
        float lerpValue = 0.15f;
        if (rDir <-0.1f)
        {
            float vProjected = Vector3.Dot(sidewaysH, body.velocity);


            float force = -accelForce - vProjected;

            body.velocity = body.velocity + sidewaysH * (force * lerpValue);
        }

        if (rDir > 0.1f)
        {
            float vProjected = Vector3.Dot(sidewaysH, body.velocity);


            float force = accelForce - vProjected;

            body.velocity = body.velocity + sidewaysH * (force * lerpValue);
        }

        // With no input, tangent speed loses 10% per step.
        if(Mathf.Abs(rDir) < 0.1f)
        {
            float vProjected = Vector3.Dot(sidewaysH, body.velocity);
            body.velocity = body.velocity - sidewaysH * vProjected * 0.1f;
        }

        bool isSlowingDown = false;
        // Ground snap: shortly after contact (airTime under 0.2) and not right after a jump,
        // upward speed is removed and a fixed 5 toward the surface is added, so the body stays
        // pressed against it.
        if (airTime < 0.2f&&JumpTime>0.25f)
        {
            float vUp = Vector3.Dot(GravDir(transform.position), body.velocity);
            Vector3 vUpvec = vUp * GravDir(transform.position);

            body.velocity = body.velocity - vUpvec;


           


            body.velocity = body.velocity - GravDir(transform.position) * 5;


            // Standing with no input at all also removes 90% of the remaining tangent speed per
            // step, on top of the 10% above.
            if (Mathf.Abs(rDir) < 0.01f)
            {
                isSlowingDown = true;
                float vProjected = Vector3.Dot(sidewaysH, body.velocity);
                body.velocity = body.velocity - sidewaysH * vProjected * 0.9f;
            }
        }

        // allowFly is re-armed when jump is released.
        if(!_controls.Jump)
        {
            allowFly = true;
        }

        // A jump replaces the upward speed with exactly 32, then marks the body off the ground so
        // the jump cannot repeat before the next contact.
        if (_controls.Jump && onGround && JumpTime > 0.1f)
        {
            allowFly = false;
            float vUp = Vector3.Dot(GravDir(transform.position), body.velocity);
            Vector3 vUpvec = vUp * GravDir(transform.position);

            body.velocity = body.velocity - vUpvec;

            body.velocity = body.velocity + gravDir * 32;

            onGround = false;
            JumpTime = 0;

            if(_SoundEffects)
            {
                _SoundEffects.PlaySound(SoundEffects.SoundEffect.Jump);
            }
        }

        

        // After 0.1 seconds off the ground, the jump animation plays and the grab checks run.
        if (airTime > 0.1f)
        {
            animController.SetState(CharacterState.Jump);
            

            // Uses forward flattened into the xy plane. The ray starts 1.5 ahead and 3.5 up along
            // the body's up and reaches 2 down, so it finds surfaces from about 1.5 to 3.5 above
            // the feet.
            if (Mathf.Abs(transform.forward.z)<0.95f)
            { 
                Vector3 forward = transform.forward;
                forward.z = 0;
                forward.Normalize();

            Vector3 start = transform.position + forward * 1.5f;
            start += 3.5f * transform.up;

                Vector3 dir = -transform.up;

                Ray r = new Ray(start, dir);
                RaycastHit rh;

                if (Physics.Raycast(r, out rh, 2))
                {
                    if(Vector3.Dot(rh.normal, transform.up)>0.75f)
                    {
                        grabbedCollider = rh.collider.transform;

                        if (grabbedCollider.GetComponent<CantGrab>() ==null
                            &&
                            grabbedCollider.GetComponent<PickUp>()==null
                            )
                        {
                            animController.SetState(CharacterState.GrabLand);
                            _mode = CharacterMode.GrabLand;
                            // One unit of up is added back. With the body's up matching gravity's,
                            // a hit at 0.5 (surface 3 above the feet) gives a hold 0.5 above the
                            // current position, which is 2.5 below the surface.
                            lockedPosition = transform.position + dir * rh.distance + gravDir * 1.0f;
                            UpdatePhysicsGrabLand();
                            return;
                        }
                    }
                }
                if(availableGrabSwing)
                {
                    animController.SetState(CharacterState.GrabSwing);
                    _mode = CharacterMode.GrabSwing;
                    allowJump = false; UpdateGrabSwing();
                    return;
                }
            }
        }
        else
        {
             animController.SetState(CharacterState.Run);
        }

        jumpPressedTimer += Time.deltaTime;
        // A fly request always switches to Fly; it also launches only when grounded and past the
        // jump cooldown.
        if (_controls.fly )
        {
            if (onGround && JumpTime > 0.1f)
            {
                // Launch sequence: speed 19.5 along the facing with its up part removed, a 0.1
                // lift off the surface, then 32 upward, with the flight heading starting straight
                // up.
                body.velocity = transform.forward * 19.5f;


                float vUp = Vector3.Dot(GravDir(transform.position), body.velocity);
                Vector3 vUpvec = vUp * GravDir(transform.position);

                body.velocity = body.velocity - vUpvec;
                body.position = body.position + gravDir * 0.1f;

                body.velocity = body.velocity + gravDir.normalized * 32;

                _flyDir = gravDir.normalized;

                JumpTime = 0;

                onGround = false;
            }

            jumpPressedTimer = 100;
            _mode = CharacterMode.Fly;
        }

        if (Mathf.Abs(rDir)<0.1f)
        {
            jumpPressedTimer = 100;
        }


        // Walk animation speed follows surface speed (0.1 per unit, so 20 gives 2), but only if
        // the body moved more than 0.01 since the last run step; otherwise the idle state is set.
        Vector3 moveVector = transform.position - _prevPosition;
        
        if(body.velocity.magnitude > 0.2f && moveVector.magnitude>0.01f && !isSlowingDown)
        {
            animController.SetSpeed( floorVel.magnitude*0.1f);
        }
        else
        {
            animController.SetState(CharacterState.Idle);
            animController.SetSpeed(1f);
        }

        if (_controls.Jump)
        {
            JumpHeldTime += Time.deltaTime;

        }
        else
        {
            JumpHeldTime = 0;
        }

        UpdateParentRelative();

        _prevPosition = transform.position;
    }

    /// <summary>
    /// Four units along the body's up. GetGrabLocation and the swing pin both use it, so while
    /// hanging the grab point sits on the swing point.
    /// </summary>
    Vector3 GetGrabOffset()
    {
        return transform.up*4;
    }

    public Vector3 GetGrabLocation()
    {
        Vector3 pos = transform.position;

        pos += GetGrabOffset();

        return pos;
    }

    /// <summary>
    /// Hangs from availableGrabSwing: up points from the body to the swing point in the xy plane,
    /// and the body is pinned 4 below it on each step. Returns to Run if the swing point has been
    /// cleared.
    /// </summary>
    void UpdateGrabSwing()
    {

        if (availableGrabSwing == null)
        {
            _mode = CharacterMode.Run;
            return;
        }

        JumpHeldTime = 0;

        Rigidbody body = GetComponent<Rigidbody>();
        

        Vector3 offsetStart = transform.position;

        Vector3 gravDir = availableGrabSwing.transform.position - transform.position;
        gravDir.z = 0;
        gravDir.Normalize();

        Vector3 sidewaysH = Vector3.Cross(gravDir, Vector3.forward);
        sidewaysH.Normalize();

        Quaternion targetRot = Quaternion.LookRotation(sidewaysH, gravDir);
        transform.rotation = targetRot;

        Vector3 destPos = availableGrabSwing.transform.position - GetGrabOffset();

        Vector3 deltaPos = destPos - offsetStart;
        // Before the snap, 30 times the gap to the pinned spot is added to the velocity. Velocity
        // therefore builds while the position stays pinned, and that velocity is kept on release.
        body.velocity = body.velocity + deltaPos * 30;

        destPos.z = 0;
        transform.position = destPos; 


        animController.SetSpeed(0);

        // Input along the swing tangent adds 0.3 of speed per step and sets the swing blend to 0
        // or 1, with 0.5 when there is no input.
        float rDir = _controls.X * sidewaysH.x + _controls.Y * sidewaysH.y;

        if (rDir > 0.1f)
        {
            animController.setSwingValue(0);
            body.velocity = body.velocity + sidewaysH * 0.3f;
        }
        else if(rDir<-0.1f)
        {
            animController.setSwingValue(1);
            body.velocity = body.velocity - sidewaysH *0.3f;
        }
        else
        {
            animController.setSwingValue(0.5f);
        }

        // Releasing needs jump pressed after a step in which it was up: allowJump is false on
        // entry and then tracks whether jump is released. Release pushes 20 away from the swing
        // point and clears it.
        if (allowJump && _controls.Jump)
        {
            body.velocity = body.velocity - gravDir*20f;
            _mode = CharacterMode.Run;
            availableGrabSwing = null;
        }
        else
        {
            allowJump = !_controls.Jump;
        }
    }


    /// <summary>
    /// Swing step like UpdateGrabSwing, except that input is measured against the tangent from
    /// GravDir rather than from the swing direction, and allowFly is cleared.
    /// </summary>
    void UpdateGrabSwingOld()
    {

        if (availableGrabSwing == null)
        {
            _mode = CharacterMode.Run;
            return;
        }
        allowFly = false;

        JumpHeldTime = 0;

        Rigidbody body = GetComponent<Rigidbody>();

        Vector3 offsetStart = transform.position;

        Vector3 gravDir = availableGrabSwing.transform.position - transform.position;
        gravDir.z = 0;
        gravDir.Normalize();

        Vector3 sidewaysH = Vector3.Cross(gravDir, Vector3.forward);
        sidewaysH.Normalize();

        Quaternion targetRot = Quaternion.LookRotation(sidewaysH, gravDir);
        transform.rotation = targetRot;

        Vector3 destPos = availableGrabSwing.transform.position - GetGrabOffset();

        Vector3 deltaPos = destPos - offsetStart;
        body.velocity = body.velocity + deltaPos * 30;

        destPos.z = 0;
        transform.position = destPos; 


        animController.SetSpeed(0);


        Vector3 gravDirT = GravDir(transform.position);
        Vector3 sidewaysHT = Vector3.Cross(gravDirT, Vector3.forward);
        float rDir = _controls.X * sidewaysHT.x + _controls.Y * sidewaysHT.y;

        if (rDir > 0.1f)
        {
            animController.setSwingValue(0);
            body.velocity = body.velocity + sidewaysH * 0.3f;
        }
        else if(rDir<-0.1f)
        {
            animController.setSwingValue(1);
            body.velocity = body.velocity - sidewaysH *0.3f;
        }
        else
        {
            animController.setSwingValue(0.5f);
        }

        if (allowJump && _controls.Jump)
        {
            body.velocity = body.velocity - gravDir*20f;
            _mode = CharacterMode.Run;
            availableGrabSwing = null;
        }
        else
        {
            allowJump = !_controls.Jump;
        }
    }

    /// <summary>
    /// Set to false on entering a swing so the jump that caused it cannot release it at once.
    /// </summary>
    public bool allowJump = false;
    /// <summary>
    /// Public so other code can assign a swing point. While it is non-null, the grab checks enter
    /// GrabSwing; a swing release sets it back to null.
    /// </summary>
    public GrabSwing availableGrabSwing = null;

    /// <summary>
    /// Surface found by the last grab ray; UpdatePhysicsGrabLand makes it the parent for platform
    /// following.
    /// </summary>
    Transform grabbedCollider;


    /// <summary>
    /// Held position in GrabLand, moved along with the parent surface by UpdateParentRelative.
    /// </summary>
    public Vector3 lockedPosition;

    /// <summary>
    /// Local offset of which EndGrabLand applies half: about 5.23 along up and 2.05 along forward.
    /// </summary>
    Vector3 GrabOffset = new Vector3(0,10.469279f,4.09814f);

    /// <summary>
    /// Holds the body at lockedPosition with zero velocity and its up aligned to gravity, keeping
    /// the facing flattened into the xy plane. airTime is set to zero so platform following always
    /// applies.
    /// </summary>
    void UpdatePhysicsGrabLand()
    {
        Rigidbody body = GetComponent<Rigidbody>();

        _parent = grabbedCollider.transform;

            transform.position = lockedPosition;

        body.velocity = Vector3.zero;
        animController.SetSpeed(1);


        Vector3 forward = transform.forward;
        forward.z = 0;
        forward.Normalize();

        Vector3 gravDir = GravDir(transform.position);

        Quaternion targetRot = Quaternion.LookRotation(forward, gravDir);

        transform.rotation = targetRot;

        airTime = 0;

        UpdateParentRelative();
    }

    /// <summary>
    /// Public exit from GrabLand: moves the body from lockedPosition by half of GrabOffset in its
    /// local space, then sets z to 0.
    /// </summary>
    public void EndGrabLand()
    {
        _mode = CharacterMode.Run;

        Vector3 additionalOffset = transform.TransformDirection(GrabOffset*0.5f);
       
        transform.position = lockedPosition + additionalOffset;

        Vector3 posFlat = transform.position;
        posFlat.z = 0;
        transform.position = posFlat;


        animController.SetState(CharacterState.Idle);
        animController.SetSpeed(1);
    }

    Vector3 _prevPosition = Vector3.zero;
    Transform _parent = null;

    /// <summary>
    /// Carries the body and lockedPosition along with the current surface if it was touched within
    /// the last 0.1 seconds. MovingPlatform and MovingBase deltas always add, while wobbler applies
    /// only when there is no Circulator.
    /// </summary>
    void UpdateParentRelative()
    {
        if(_parent!=null)
        {
            Vector3 prevPos = transform.position;

            MovingPlatform mp = _parent.GetComponent<MovingPlatform>();
            if(mp!=null && airTime<0.1f)
            {
                transform.position = transform.position + mp.delta;
                lockedPosition = lockedPosition + mp.delta;
            }
            Circulator circ =_parent.GetComponent<Circulator>();
            wobbler wobble = _parent.GetComponent<wobbler>();
            if (circ!=null && airTime<0.1f)
            {
                transform.position = transform.position + circ.getDelta(transform.position);

                //update lock
                lockedPosition = lockedPosition + (transform.position - prevPos);
            }
         
            else if(wobble!=null && airTime<0.1f)
            {
                transform.position = transform.position + wobble.delta;
                lockedPosition = lockedPosition + (transform.position - prevPos);
            }
            
            // prevPos is reset here so that lockedPosition gets only this delta.
            MovingBase generic = _parent.GetComponent<MovingBase>();
            if(generic !=null && airTime<0.1f)
            {
                    prevPos = transform.position;
                    transform.position = transform.position + generic.getDelta(transform.position);
                    lockedPosition = lockedPosition + (transform.position - prevPos);
            }
        }
    }

    /// <summary>
    /// Starts as world left, the facing used before any surface motion has been seen.
    /// </summary>
    Vector3 lastFloorVel = Vector3.left;

    

    /// <summary>
    /// Clearing after each frame means onGround is true in Update only when a collision callback
    /// reported an upward-facing contact during this frame's physics.
    /// </summary>
    private void LateUpdate()
    {
        onGround = false;
    }

    /// <summary>
    /// Casts a ray from 2 above the body down 2.5 units and sets onGround for a surface facing up
    /// past the 0.7 threshold.
    /// </summary>
    void SolidFloorTest()
    {
        Vector3 trueGravDir = GravDir(transform.position);

        Ray testRay = new Ray(transform.position - trueGravDir * 2, -trueGravDir);
        RaycastHit rcHit;
        if (Physics.Raycast(testRay, out rcHit, 2.5f))
        {
            if (Vector3.Dot(rcHit.normal, trueGravDir) > 0.7f)
            {
                onGround = true;
            }
        }
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        
        bool touchedSpikes = collisionInfo.gameObject.GetComponent<DeathSpikes>() != null;

        // Spike contacts are ignored while level input is locked, which, as in Update, it is when
        // there is no LevelLogic.
        LevelLogic logic = FindObjectOfType<LevelLogic>();
        if (touchedSpikes && logic != null && !logic.IsInputLocked())
        { 
            ActivateRagdoll();
        }


        // A contact whose normal is within about 46 degrees of up (dot over 0.7) counts as ground
        // and makes its object the parent surface; with several such contacts, the last one wins.
        for (int i = 0; i < collisionInfo.contacts.Length; i++)
        {

            float dp = Vector3.Dot(collisionInfo.contacts[i].normal, GravDir(transform.position));

            if (dp > 0.7f)
            {
                _parent = collisionInfo.gameObject.transform;

              

                onGround = true;
            }
        }
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        bool touchedSpikes = collisionInfo.gameObject.GetComponent<DeathSpikes>() != null;

        LevelLogic logic = FindObjectOfType<LevelLogic>();
        if (touchedSpikes && logic != null && !logic.IsInputLocked())
        { 
            ActivateRagdoll();
        }

        // Repeats the OnCollisionEnter ground test on every physics step while contact lasts,
        // which keeps onGround true after each LateUpdate clears it.
        for (int i = 0; i < collisionInfo.contacts.Length; i++)
        {

            float dp = Vector3.Dot(collisionInfo.contacts[i].normal, GravDir(transform.position));

            if (dp > 0.7f)
            {
                _parent = collisionInfo.gameObject.transform;

                

                onGround = true;

              

            }
            // Draws each contact normal in blue in the Scene view for one frame.
            Debug.DrawRay(collisionInfo.contacts[i].point, collisionInfo.contacts[i].normal, Color.blue);

        }
    }
}
