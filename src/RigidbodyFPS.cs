/*
 * Runs a Rigidbody first-person player. Update reads ControlManager input each frame and steps a
 * state machine through STANDING, WALKING, JUMPING, CROUCHING and CROUCHWALKING, which sets speed,
 * starts jumps and resizes the capsule. FixedUpdate turns stick input and that speed into a
 * clamped velocity change, plus its own downward force, because the rigidbody's gravity is
 * switched off. Grounding is reported from outside by SetGrounded, and a landing is the only way
 * out of JUMPING. Camera height is rebuilt each frame from the start height plus crouchOffset and
 * bobbingOffset. While paused, Update skips the state machine and camera, but FixedUpdate keeps
 * applying forces.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(Rigidbody),typeof(CapsuleCollider))]
public class RigidbodyFPS : MonoBehaviour {

	[Header ("= Movement =")]
	public float	startSpeed;
	public float	maxSpeed 	= 10; 	// Max speed of the player
	public float	gravity 	= 10.0F; 	// Gravity affecting the player
	public float	maxVelocityChange = 10.0F; 	// Used to smooth the player's velocity
	public float	jumpHeight 	= 2.0F;	// Base height that the player will jump up
	/// <summary>
	/// Jump height reached at full LevelManager.modJump; CalculateJumpVerticalSpeed interpolates up
	/// to it from jumpHeight.
	/// </summary>
	public int		maxJumpHeight = 4;
	private bool 	grounded 	= false; 						// To check if the player is touching the floor
	private float 	jumpAssistTimer = 0;					// Used to dictate When the player can jump after walking off a ledge
	private float	speed; 						// modified by airborne & other factors to give true move Speed

	private float 	sprintSpeed;
	/// <summary>
	/// Grows while walking nearly straight forward, up to autoSprintMax, and decays five times
	/// faster otherwise. FixedUpdate multiplies speed by 1 + autoSprintTimer/autoSprintMax, so it
	/// can up to double the speed.
	/// </summary>
	private float	autoSprintTimer = 0;
	public float	autoSprintMax 	=   6;

	private bool 	jumping 	= false;					// When we jump, we set this to true to make sure we can't jump again while already midair
	private bool	jumpCancelled = false;					// Used to cancel jumps when the player releases the jump button
	private float	jumpTimer = 0;						// Used to see how high the player is jumping
	private bool	forwardJump = false;

	private float 	crouchTime 	= 0; 						// How long the player has been crouching, used for smoothing out crouch transition
	private Vector3	jumpVec		= new Vector3(0,0,0);

	private float	crouchSpeed;

	private float	moveSpeed;

	/// <summary>
	/// Input from the previous physics step, blended half and half with the current input to soften
	/// starts and stops.
	/// </summary>
	float 	lastMoveHoriz 		= 0;
	float	lastMoveVert 		= 0;
	Vector3	lastCamForward 		= Vector3.zero;
	float	lastLookHoriz 		= 0;

	[Header ("= Bobbing/Crouching =")]
	//Movement/crouching
	public Camera	FPSCamera;
	public float	bobbingSpeed 		= 0.4f;	// Speed of the camera bobbing when the player is moving
	public float	bobbingSpeedSlow 	= 0.2f;
	public float	bobbingAmount 		= 0.05f;	// How far the camera will bob while the player is walking
	public bool		crouchToggle	= false;

	[Header ("= Physics =")]
	//Physics
	public LayerMask 	checkLayers;
	public CapsuleCollider		thisCollider;
	public Rigidbody	thisRB;		// Used for any physics modifications
	private float		cameraDefaultY	= 0;
	private float		cameraCrouchY	= 0;

	/// <summary>
	/// The collider only shrinks when its height is exactly 1 and only grows back when it is
	/// exactly crouchAmount, so it toggles between 1 and 0.5.
	/// </summary>
	private float		crouchAmount		= 0.5f;
	private float		crouchOffset 		= 0;
	private float 		bobbingOffset 		= 0;
	private float 		bobTimer 			= 0;

	private Vector3 jumpDir = new Vector3(0,0,0);

	public States currState;
	public States prevState;

	/// <summary>
	/// Switched off for 0.1 s by each Jump and switched back on by ReactivateBase.
	/// </summary>
	public GameObject	baseCollider;

	/// <summary>
	/// Counts only while in JUMPING and is reset on landing; at 3 s Update grants the airborne
	/// stat.
	/// </summary>
	private float		airborneTimer = 0;

	[Header ("= Audio =")]
	public AudioSource	soundSource;
	public AudioClip	jumpSound;

	//Debug
	[Header ("= Debug =")]
	public bool debugMode 		= false;
	public bool forceSpawn 		= false;
	public string forceSpawnName;

	public LayerMask phyObjLinecastLayers;

	/// <summary>
	/// FPSCamera, thisRB, thisCollider and baseCollider must be assigned in the inspector;
	/// LevelManager.modIncr is used as a divisor here and in Update.
	/// </summary>
	public void Start () {
		prevState					= States.STANDING;
		currState					= States.STANDING;
		// Rotation is frozen so collisions can't tip the capsule, and built-in gravity is off
		// because FixedUpdate applies its own.
		thisRB.freezeRotation		= true;
		thisRB.useGravity			= false;

		moveSpeed					= startSpeed + LevelManager.modMove*((maxSpeed-startSpeed)/LevelManager.modIncr);
		sprintSpeed 				= moveSpeed * 2;
		crouchSpeed					= moveSpeed / 2;
		speed						= moveSpeed;

		cameraDefaultY 				= FPSCamera.transform.localPosition.y;
		cameraCrouchY				= -.5f;
		crouchOffset				= 0;
		bobbingOffset				= 0;

		// A stored 1 means one press toggles crouch; anything else means crouch is held.
		crouchToggle = (PlayerPrefs.GetInt("CrouchToggle",0) == 1) ? true : false;

		lastCamForward	= FPSCamera.transform.forward;
		lastLookHoriz	= ControlManager.currActions.LookHoriz.Value;
	}

	public void Update() {
		// Keeps only yaw, so the body stays upright whatever the rotation was set to.
		transform.rotation			= Quaternion.Euler(0,transform.rotation.eulerAngles.y,0);

		// A gamepad forces toggle crouch, keyboard or mouse restores the saved choice, and any
		// other input type leaves it as it was.
		if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
			crouchToggle = true;
		else if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
			crouchToggle = (PlayerPrefs.GetInt("CrouchToggle",0) == 1) ? true : false;

		// Recomputed every frame so changes to LevelManager.modMove apply at once; this also
		// overwrites the inspector values of bobbingSpeed and bobbingSpeedSlow.
		moveSpeed					= startSpeed + LevelManager.modMove*((maxSpeed-startSpeed)/LevelManager.modIncr);
		sprintSpeed 				= moveSpeed * 2;
		crouchSpeed					= moveSpeed / 2;
		bobbingSpeed				= moveSpeed * 2;
		bobbingSpeedSlow			= bobbingSpeed / 2;

		// With the default Physics.gravity.y of -9.81, gravity becomes 30 and jumpHeight becomes
		// 2.5. Halving world gravity halves the first and doubles the second, so the inspector
		// values are replaced too.
		gravity						= Physics.gravity.y * -3.058104f;
		jumpHeight					= 2.5f * (-9.81f / Physics.gravity.y);

		if(!LevelManager.roomManager.paused){
			//do not do anything if the level is paused

			if(!grounded && jumpAssistTimer == 0 && currState != States.JUMPING){
				// Walking off an edge enters JUMPING without a jump once the assist window reaches
				// exactly zero; jumping stays false, so the jump cut below never applies to a
				// fall.
				crouchTime = 0;
				prevState = currState;
				currState = States.JUMPING;
			}

			switch(currState){
			case(States.STANDING):
				if(autoSprintTimer > 0)
					autoSprintTimer-=5*Time.deltaTime;
				else
					autoSprintTimer = 0;

				CrouchPlayer(1);

				// The branches are exclusive: movement is checked before crouch, and crouch before
				// jump.
				if(ControlManager.currActions.MoveHoriz.Value != 0 || ControlManager.currActions.MoveVert.Value != 0){
					//use this for walking animation
					speed = moveSpeed;
					prevState = currState;
					currState = States.WALKING;
				}else if(ControlManager.currActions.Crouch.WasPressed){
					speed = crouchSpeed;
					crouchTime = 0;
					prevState = currState;
					currState = States.CROUCHING;
				}else if((grounded || jumpAssistTimer > 0) && ControlManager.currActions.Jump.WasPressed && !jumping){
					Jump(new Vector3(0,CalculateJumpVerticalSpeed(),0));
				}
				break;
			case(States.WALKING):
				speed = moveSpeed;
				// Negative MoveVert is forward, because FixedUpdate negates it. Auto-sprint builds
				// only with the stick almost fully forward and less than half sideways.
				if(ControlManager.currActions.MoveVert.Value < -0.9f && ControlManager.currActions.MoveHoriz.Value > -0.5f && ControlManager.currActions.MoveHoriz.Value < 0.5f){
					//use this for running animation
					autoSprintTimer = Mathf.Min(autoSprintTimer += Time.deltaTime, autoSprintMax);
				}else{
					if(autoSprintTimer > 0)
						autoSprintTimer-=5*Time.deltaTime;
					else
						autoSprintTimer = 0;
				}
				CrouchPlayer(1);

				if(ControlManager.currActions.MoveHoriz.Value == 0 && ControlManager.currActions.MoveVert.Value == 0){
					prevState = currState;
					currState = States.STANDING;
				}else{
					if((grounded || jumpAssistTimer > 0) && ControlManager.currActions.Jump.WasPressed && !jumping){
						// A walking jump adds ten times the camera's horizontal forward
						// components, so a steep downward look gives little forward push.
						jumpVec = new Vector3(FPSCamera.transform.forward.x * 10, CalculateJumpVerticalSpeed(), FPSCamera.transform.forward.z * 10);
						Jump(jumpVec);
						// Pushing forward sets forwardJump, and FixedUpdate scales horizontal
						// target velocity by 1.5 until setGrounded clears it on landing.
						forwardJump = ControlManager.currActions.MoveVert.Value < 0;
					}else if(ControlManager.currActions.Crouch.WasPressed){
						speed = crouchSpeed;
						crouchTime = 0;
						prevState = currState;
						currState = States.CROUCHWALKING;
					}
				}
				break;
			case(States.JUMPING):
				CrouchPlayer(1);

				if(jumping){
					// Only real jumps advance jumpTimer, which the jump cut needs to pass 0.12 s.
					jumpTimer += Time.deltaTime;
				}
				airborneTimer += Time.deltaTime;

				// Releasing jump after 0.12 s halves the upward velocity once (a fall is left as it
				// is), which gives variable jump height. jumpCancelled blocks repeats until
				// setGrounded resets it on landing.
				if(!jumpCancelled && jumpTimer > 0.12f && !ControlManager.currActions.Jump.IsPressed){
					thisRB.velocity			= new Vector3(thisRB.velocity.x,Mathf.Min(thisRB.velocity.y, thisRB.velocity.y/2.0f), thisRB.velocity.z);
					jumpCancelled = true;
					jumpTimer = 0;
				}
				break;
			case(States.CROUCHING):
				autoSprintTimer				= 0;

				CrouchPlayer(-1);

				// Stand-up is requested by a release or an unheld button in hold mode, or by a
				// second press in toggle mode. The upward ray from the collider centre, |center.y|
				// + height/2 long, must hit nothing in checkLayers, or the player stays crouched.
				if(!crouchToggle && ControlManager.currActions.Crouch.WasReleased || ((crouchToggle && ControlManager.currActions.Crouch.WasPressed) || (!crouchToggle && !ControlManager.currActions.Crouch.IsPressed))){ 
					if(!Physics.Raycast(transform.TransformPoint(thisCollider.center),Vector3.up, Mathf.Abs(thisCollider.center.y) + thisCollider.height/2,checkLayers)){
						crouchTime = 0;
						prevState = currState;
						currState = States.STANDING;
						// Leaving the switch here skips the movement and jump checks for this
						// frame.
						break;
					}
				}
				if(ControlManager.currActions.MoveHoriz.Value != 0 || ControlManager.currActions.MoveVert.Value != 0){
					prevState = currState;
					currState = States.CROUCHWALKING;
				}else if((grounded || jumpAssistTimer > 0) && ControlManager.currActions.Jump.WasPressed && !jumping){
					jumpVec = new Vector3(FPSCamera.transform.forward.x * 10, CalculateJumpVerticalSpeed(), FPSCamera.transform.forward.z * 10);
					Jump(jumpVec);
					forwardJump = ControlManager.currActions.MoveHoriz.Value < 0;
				}else{
					crouchTime = Mathf.Min(crouchTime + Time.deltaTime, 1);
				}
				break;
			case(States.CROUCHWALKING):
				speed = crouchSpeed;
				if(autoSprintTimer > 0)
					autoSprintTimer-=5*Time.deltaTime;
				else
					autoSprintTimer = 0;

				CrouchPlayer(-1);

				// Stopping moves to CROUCHING, but the stand-up and jump checks below still run
				// this same frame.
				if(ControlManager.currActions.MoveHoriz.Value == 0 && ControlManager.currActions.MoveVert.Value == 0){
					prevState = currState;
					currState = States.CROUCHING;
				}
				if(!crouchToggle && ControlManager.currActions.Crouch.WasReleased || ((crouchToggle && ControlManager.currActions.Crouch.WasPressed) || (!crouchToggle && !ControlManager.currActions.Crouch.IsPressed))){ 
					if(!Physics.Raycast(transform.TransformPoint(thisCollider.center),Vector3.up, Mathf.Abs(thisCollider.center.y) + thisCollider.height/2,checkLayers)){
						speed = moveSpeed;
						crouchTime = 0;
						prevState = currState;
						currState = States.WALKING;
						break;
					}
				}
				if((grounded || jumpAssistTimer > 0) && ControlManager.currActions.Jump.WasPressed && !jumping){
					// A crouch-walking jump is straight up and needs the same headroom ray as
					// standing up.
					if(!Physics.Raycast(transform.TransformPoint(thisCollider.center),Vector3.up, Mathf.Abs(thisCollider.center.y) + thisCollider.height/2,checkLayers))
						Jump(new Vector3(0, CalculateJumpVerticalSpeed(), 0));
				}
				break;
			}

			//do not bob the camera while jumping
			if(currState != States.JUMPING)
				BobCamera();
			UpdateCamera();
		}

		// Runs outside the pause check. The statInts flag limits the notification and cat unlock
		// to once, and the Steam achievement is checked separately whenever Steam stats are valid.
		if(airborneTimer >= 3f && LevelManager.roomManager && !LevelManager.roomManager.isTutorial){
			if(GameManager.saveData.statInts["A_AIRBORNE_3_SECONDS"] == 0){
				GameManager.saveData.statInts["A_AIRBORNE_3_SECONDS"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[24]);
				GameManager.UnlockRandomCat();
			}
			//also should do the same thing as a steam achievement, like above
			if(SteamManager.Initialized && SteamStatsManager.statsValid){
				if(!SteamStatsManager.AchievementList[24].achievementAchieved)
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[24]);
			}

		}

		// The timer can go below zero for one frame; the else branch then pins it to exactly 0,
		// which the falling check near the top of Update needs.
		if(jumpAssistTimer > 0)
			jumpAssistTimer-= Time.deltaTime;
		else
			jumpAssistTimer = 0;


	}

	public void FixedUpdate() {
		// Turning the camera more than 10° horizontally within one physics step drops auto-sprint.
		if(Vector3.Angle(new Vector3(lastCamForward.x, 0, lastCamForward.z), new Vector3(FPSCamera.transform.forward.x, 0, FPSCamera.transform.forward.z))  > 10){
			autoSprintTimer				= 0;
		}

		// A blend of last and current input; e.g. last 0 and now 1 gives 0.5.
		Vector3 targetVelocity 		= new Vector3 (Mathf.Lerp(lastMoveHoriz,ControlManager.currActions.MoveHoriz.Value, 0.5f),
													 0, 
													-Mathf.Lerp(lastMoveVert, ControlManager.currActions.MoveVert.Value, 0.5f));		// Setting our target velocity to the movement direction (horizontal and vertical) of the player
		if(targetVelocity.magnitude > 1)
			targetVelocity.Normalize(); 																// If we are moving diagonally then we still only move at the same speed as normal (Not faster)
		targetVelocity 				= transform.TransformDirection(targetVelocity);								// Convert the target velocity from horizontal/vertical to forward/right/left/back
		// E.g. speed 7.5, autoSprintTimer 3 and autoSprintMax 6 give 7.5*1.5 = 11.25, capped at
		// maxSpeed-1 = 9.
		targetVelocity 				*= Mathf.Min(speed * (1 + autoSprintTimer/autoSprintMax), maxSpeed-1);					// Modifying the player's speed to equal the target velocity
		// Applied after the cap, so a forward jump can exceed maxSpeed-1.
		if(forwardJump){
			targetVelocity.x *= 1.5f;
			targetVelocity.z *= 1.5f;
		}

		Vector3 velocity 			= thisRB.velocity;				// Setting our physical velocity to a variable to do some physics calculations
		Vector3 velocityChange 		= targetVelocity - velocity; 	// Finding out how much to change our velocity
		// Each horizontal axis is clamped on its own; y is zeroed so vertical motion is left to
		// jumps and gravity.
		velocityChange.x 			= Mathf.Clamp(velocityChange.x,-maxVelocityChange,maxVelocityChange);
		velocityChange.z 			= Mathf.Clamp(velocityChange.z,-maxVelocityChange,maxVelocityChange);
		velocityChange.y 			= 0;
		// With no input and a speed above 1, braking is applied as acceleration scaled by
		// autoSprintMax - autoSprintTimer. At timer 0 it is six times the clamped change, and at a
		// full timer it is zero. Below a speed of 1, the clamped velocity change stops the player
		// directly.
		if(targetVelocity.magnitude > 0)
			thisRB.AddForce (velocityChange, ForceMode.VelocityChange);								// Lastly, apply the force
		else if(velocity.magnitude > 1)
			thisRB.AddForce (velocityChange * (autoSprintMax - autoSprintTimer), ForceMode.Acceleration);
		else
			thisRB.AddForce (velocityChange, ForceMode.VelocityChange);
		thisRB.AddForce(new Vector3(0,-gravity*thisRB.mass,0));											// Applies gravity. The reason we don't use the Physic.gravity is because it's an accerlation, and this is a force

		// Stored after the forces so the next step can blend against this input.
		lastMoveVert				= ControlManager.currActions.MoveVert.Value;
		lastMoveHoriz				= ControlManager.currActions.MoveHoriz.Value;
		lastCamForward				= FPSCamera.transform.forward;
		lastLookHoriz				= ControlManager.currActions.LookHoriz.Value;
	}

	/// <summary>
	/// Vertical velocity is zeroed first, so a jump reaches the same height whether the player was
	/// rising or falling. Setting grounded false makes the next setGrounded(true) count as a
	/// landing, and jumping blocks another jump or assist window until then.
	/// </summary>
	public void Jump(Vector3 jForce){
		baseCollider.SetActive(false);
		StartCoroutine(ReactivateBase());
		thisRB.velocity				= new Vector3(thisRB.velocity.x, 0, thisRB.velocity.z);
		thisRB.AddForce(jForce,ForceMode.VelocityChange);
		soundSource.PlayOneShot(jumpSound);
		prevState					= currState;
		currState					= States.JUMPING;
		jumping						= true;
		jumpAssistTimer				= 0;
		grounded 					= false;
	}

	/// <summary>
	/// Uses scaled time, so the base stays off for 0.1 s of game time.
	/// </summary>
	public IEnumerator ReactivateBase(){
		yield return new WaitForSeconds(0.1f);

		baseCollider.SetActive(true);
	}
	
	public float CalculateJumpVerticalSpeed () {
		// The height is interpolated toward maxJumpHeight by modJump steps, as with moveSpeed.
		float jHeight = (jumpHeight + LevelManager.modJump*((maxJumpHeight-jumpHeight)/LevelManager.modIncr));
		// Looking level or down adds 0.3 to the height, and looking up adds up to 2.25. E.g.
		// jHeight 2.5 and gravity 30 give sqrt(3*2.8*30) ≈ 15.9 looking level, and sqrt(3*4.75*30)
		// ≈ 20.7 looking straight up.
		return (Mathf.Sqrt(3 * (jHeight + Mathf.Max(0.3f, Mathf.Sign(FPSCamera.transform.forward.y) * 2.25f * Mathf.Pow(FPSCamera.transform.forward.y,2))) * gravity));
	}

	/// <summary>
	/// Only a change matters. Landing while in JUMPING resets every jump flag and timer and returns
	/// to STANDING; leaving the ground only stores the flag, and Update enters JUMPING after the
	/// assist window.
	/// </summary>
	public void setGrounded (bool val) {
		if(grounded != val){
			if(currState == States.JUMPING){
				if(val && !grounded){
					crouchTime					= 0;
					prevState					= currState;
					currState					= States.STANDING;
					jumpCancelled				= false;
					jumpTimer					= 0;
					forwardJump					= false;
					airborneTimer				= 0;
					jumping						= false;
				}
			}
		
			grounded 						= val;
		}
	}

	/// <summary>
	/// Ignored during a jump, so jumping off a ledge doesn't reopen the window.
	/// </summary>
	public void SetJumpAssistTimer(float dur){
		if(!jumping)
			jumpAssistTimer = dur;
	}

	/// <summary>
	/// With -1, the collider shrinks once and crouchOffset slides down at crouchAmount*8 = 4
	/// units/s to -0.5, about 0.125 s. With 1, both are restored only while the headroom ray is
	/// clear, so a low ceiling keeps the player crouched.
	/// </summary>
	public void CrouchPlayer(int dir){
		if(dir == -1){
			if(thisCollider.height == 1){
				thisCollider.height			= thisCollider.height - crouchAmount; 
				// The centre drops by half the height change, so the capsule's bottom stays in
				// place.
				thisCollider.center			= thisCollider.center - new Vector3(0,crouchAmount*1.0f/2.0f,0);
			}
			if(crouchOffset > cameraCrouchY){
				crouchOffset = Mathf.Max(cameraCrouchY, crouchOffset - crouchAmount * Time.deltaTime * 8);
			}
		}else if(dir == 1){
			if(!Physics.Raycast(transform.TransformPoint(thisCollider.center),Vector3.up, Mathf.Abs(thisCollider.center.y) + thisCollider.height/2,checkLayers)){
				if(thisCollider.height == crouchAmount){
					thisCollider.height		= thisCollider.height + crouchAmount;
					thisCollider.center		= thisCollider.center + new Vector3(0,crouchAmount*1.0f/2.0f,0);
				}
				if(crouchOffset < 0){
					crouchOffset = Mathf.Min(0, crouchOffset + crouchAmount * Time.deltaTime * 8);
				}
			}
		}

	}

	public void BobCamera() {
		if(PlayerPrefs.GetInt ("VRMode",0) == 1)
			return;
		//don't bob camera
		float bobbingValue				= 0.0f;
		float moveHoriz 				= ControlManager.currActions.MoveHoriz.Value; 
		float moveVert 					= -ControlManager.currActions.MoveVert.Value; 
		float modifiedBobbingSpeed		= (currState != States.CROUCHWALKING) ? bobbingSpeed : bobbingSpeedSlow;

		if(Mathf.Abs(moveHoriz) == 0 && Mathf.Abs(moveVert) == 0)
		{
			bobTimer = 0;
		}
		else
		{
			// The sine is taken before advancing, so the first moving frame gives 0. bobbingSpeed
			// is moveSpeed*2, so speed 7.5 advances 15 rad/s, and the timer wraps at 2π.
			bobbingValue = Mathf.Sin(bobTimer);
			bobTimer += modifiedBobbingSpeed * Time.deltaTime;
			if(bobTimer > Mathf.PI*2){
				bobTimer -= Mathf.PI*2;
			}
		}
		
		if(bobbingValue != 0) {
			float translateChange = bobbingValue * bobbingAmount;
			// Stick deflection scales the bob; e.g. 0.3 + 0.3 gives 60% of bobbingAmount.
			float totalAxes = Mathf.Abs (moveHoriz) + Mathf.Abs (moveVert);
			totalAxes = Mathf.Clamp (totalAxes, 0.0f, 1.0f);
			translateChange = totalAxes * translateChange;
			bobbingOffset = translateChange;
		} else {
			bobbingOffset = 0;					// Setting our transform.y to zero
		}
	}

	public void UpdateCamera() {														// Finally, set the camera's Y position to the crouch position, plus the bob position
		float camY 					= cameraDefaultY + crouchOffset + bobbingOffset;
		FPSCamera.transform.localPosition = new Vector3(FPSCamera.transform.localPosition.x, camY, FPSCamera.transform.localPosition.z);
	}

	/// <summary>
	/// touchGround ends false if any contact lies within 0.1 below the collider's lower bound.
	/// Layer 14 hits always reset auto-sprint, and layer 10 hits only when every contact is above
	/// that band.
	/// </summary>
	public void OnCollisionEnter(Collision col){
		bool touchGround = true;
		foreach(ContactPoint cp in col.contacts){
			Vector3 feetPos = transform.position - thisCollider.bounds.extents.y * Vector3.up;
			if(cp.point.y < feetPos.y + 0.1f)
				touchGround = false;
		}

		if(col.gameObject.layer == 14 || (col.gameObject.layer == 10 && touchGround == true))
			autoSprintTimer				= 0;
	}

	//Debug function, shows debug box on screen when debug mode is turned on
	public void OnGUI () {
		// Draws only once the room manager is initialized and debugMode is on; it calls
		// CalculateJumpVerticalSpeed each GUI pass.
		if(LevelManager.roomManager.initialized == true && debugMode == true){
			GUI.Label(new Rect(650,64,300,500), "LastInputType: " + ControlManager.currActions.LastInputType.ToString() +
			          "\nState: " + currState.ToString() +
			          "\nPrevState: " + prevState.ToString() +
			          "\nGrounded: " + grounded.ToString() + 
			          "\nCamera Dir: " + FPSCamera.transform.forward + 
			          "\nDelta cam dir: " + Vector3.Angle(new Vector3(lastCamForward.x, 0, lastCamForward.z), new Vector3(FPSCamera.transform.forward.x, 0, FPSCamera.transform.forward.z)) +
			          "\nDelta look: " + Mathf.Abs(lastLookHoriz - ControlManager.currActions.LookHoriz.Value) +
			          "\nMove Dir: " + new Vector3(ControlManager.currActions.MoveHoriz.Value, 0, -ControlManager.currActions.MoveVert.Value) + 
			          "\nMove magnitude: " + new Vector3(ControlManager.currActions.MoveHoriz.Value, 0, -ControlManager.currActions.MoveVert.Value).magnitude +
			          "\nSpeed: " + speed + 
			          "\nAutoSprintTimer: " + autoSprintTimer +
			          "\nActual speed: " + Mathf.Min(speed * (1 + autoSprintTimer/autoSprintMax), maxSpeed-1).ToString() +
			          "\nHoriz value: " + ControlManager.currActions.MoveHoriz.Value + 
			          "\nVert value: " + ControlManager.currActions.MoveVert.Value +
			          "\nRigidbody velocity: " + thisRB.velocity +
			          "\nAngular velocity: " + thisRB.angularVelocity +
			          "\nVelocity magnitude: " + thisRB.velocity.magnitude +
			          "\nJumpForce: " + CalculateJumpVerticalSpeed() +
			          "\njumpCancelled: " + jumpCancelled +
			          "\njumpTimer: " + jumpTimer +
			          "\nairborneTimer: " + airborneTimer +
			          "\njumpAssistTimer: " + jumpAssistTimer +
			          "\njumping: " + jumping +
			          "\nCamera Rot: " + FPSCamera.transform.rotation.eulerAngles +
			          "\nPlayer Rot: " + transform.rotation.eulerAngles);
		}
	}

	public void OnTriggerStay(){}
}

/// <summary>
/// Sits on a trigger object. Each physics step of overlap reports grounded, and leaving the trigger
/// reports airborne and opens a 0.2 s jump-assist window.
/// </summary>
[System.Serializable]
public class SetGrounded : MonoBehaviour {
	
	public RigidbodyFPS playerScript;

	public void OnTriggerExit(){
		playerScript.setGrounded(false);
		playerScript.SetJumpAssistTimer(0.2f);
	}

	public void OnTriggerStay(){
		playerScript.setGrounded(true);
	}
}
