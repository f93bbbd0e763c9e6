/*
 * Drives an aircraft-style Rigidbody from ControlHandler input and publishes flight status through
 * static fields that other scripts read. Start moves the parent to the airport start point and
 * freezes the body. FixedUpdate unfreezes it after the first Update, then runs the level timer,
 * the no-fly countdown and the HUD text, and calls doRotations. doRotations turns input into
 * engine level, thrust, lift and spin, animates the control surfaces, and raycasts from the rear
 * wheels to find altitude and ground or water contact. The static goodToGo gate, built from the
 * crash, finished, timeout and control flags, decides whether any of that physics runs.
 */
using UnityEngine;

public class Motorcycle_Controller : MonoBehaviour {

	public GameObject step_left;
	public GameObject step_right;
	public GameObject projector;

	public Material groundMaterial;
	public Material flightMaterial;

	public GameObject propellor1;
	public GameObject propellor2;
	public GameObject propellor3;
	public GameObject propellor4;
	public Rigidbody body;

	public WheelCollider wheel_front_left;
	public WheelCollider wheel_front_right;
	public WheelCollider wheel_rear_left;
	public WheelCollider wheel_rear_right;

	/// <summary>
	/// Each physics step, doRotations moves flap_actual a twentieth of the way toward flap_targ and
	/// sets the angle on every object in both flap arrays, mirrored left and right.
	/// </summary>
	public GameObject[] flap_left;
	public GameObject[] flap_right;
	public float flap_targ;
	public float flap_actual;

	/// <summary>
	/// fold_actual follows fold_targ at one fifteenth of the gap per physics step, and the result
	/// is applied to the left, right and middle fold objects.
	/// </summary>
	public GameObject[] fold_left;
	public GameObject[] fold_right;
	public GameObject[] fold_mid;
	public float fold_targ;
	public float fold_actual;

	public GameObject aileronL;
	public GameObject aileronR;
	public GameObject elevators;
	public GameObject elevators2;
	public GameObject rudder;

	/// <summary>
	/// doRotations sets these targets to zero at the start of every step and then sets them again
	/// from input, so they hold only while a key is down. Each actual value closes a tenth of the
	/// gap per step: a target of 20 from 0 gives 2, then 3.8.
	/// </summary>
	public float aileronLtarg;
	public float aileronRtarg;
	public float elevatorsTarg;
	public float rudderTarg;

	public float aileronLactual;
	public float aileronRactual;
	public float elevatorsActual;
	public float rudderActual;

	public GameObject camTargPos;
	public GameObject camTargPosUP;
	public GameObject camTargPosLeft;
	public GameObject camtargPosRight;
	public GameObject camtargPosFixed;
	public float chaseOverride = 3;

	/// <summary>
	/// FixedUpdate clears this and sets isControllable once frameCount shows Update has run. While
	/// locked is false, that unlock never repeats, even after setFinished turns control off.
	/// </summary>
	[HideInInspector]
	public bool locked = true;

	public GameObject jetiTarget;
	RaycastHit hit;

	private AudioSource audioSource;
	float pitch;



	/// <summary>
	/// Set in Start so that the static pause, unpause and setFinished members can reach the live
	/// instance.
	/// </summary>
	static public Motorcycle_Controller self;


	public GameObject trail1;
	public GameObject trail2;

	public GameObject waterTrail1;
	public GameObject waterTrail2;

	public GameObject groundTrail1;
	public GameObject groundTrail2;

	public static float[] timeArray = new float[]
	{
		60f, 
		70f,
		75f,
		50f,
		85f,
		150f,
		110f,
		120f,
		130f,
		100f,
		140f,
		85f,
		110f,
		80f,
		85f,
		60f,
		140f,
		80f,
		50f,
		80f,
		100f,
		100f,
		100f,
		100f,
		100f,
	};

	/// <summary>
	/// The countdown runs only while timeAllowed is above zero. timeLeft is loaded from the level
	/// data and then falls by 1/40 each counted physics step, stopping at 0.
	/// </summary>
	public static float timeAllowed = 120f;
	public static float timeLeft = 120f;
	public static float bikePos = 0f;

	/// <summary>
	/// These static flags outlive a scene, so Start clears them through resetGameFlags before a new
	/// run.
	/// </summary>
	static bool crash = false;
	static bool finished = false;
	static bool doingTimeout = false;
	static int timeoutCount = -1;

	static void resetGameFlags () {
		crash = false;
		finished = false;
		doingTimeout = false;
	}

	public static bool pastMidPoint {
		get {
			return false;
		}
	}

	/// <summary>
	/// False once any of finished, crash or a timeout is set, or when control is off or the level
	/// is not playing. While it is false, FixedUpdate only damps the body, and Update mutes the
	/// engine pitch target.
	/// </summary>
	public static bool goodToGo {
		get {
			return isControllable && !finished && !crash && !doingTimeout && LevelManager.playing;
		}
	}

	public bool isGoodToGo () {
		return goodToGo;
	}

	public static void setCrashed          () { crash = true; }
	/// <summary>
	/// Besides setting the flag, this removes control and freezes every axis of the body.
	/// </summary>
	public static void setFinished         () { 
		finished = true;
		isControllable = false;
		self.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	public static bool isDoingTimeout      { get { return doingTimeout; } }

	/// <summary>
	/// A value of -1 means no countdown is running. inNoFlyZone sets it to 10, and FixedUpdate
	/// takes one away every 100 physics steps, showing a toast at each value from 10 to 0. The next
	/// decrement reaches -1 and crashes the level.
	/// </summary>
	int noFlyTimer = -1;
	public void inNoFlyZone () {
		if (isGoodToGo()) {
			noFlyTimer = 10;
		}
	}

	public void outNoFlyZone () {
		if (isGoodToGo()) {
			noFlyTimer = -1;
			Persistent.Toast("Safe Zone");
		}
	}

	// Use this for initialization
	void Start () {
		
		
		// Clearing the flags first makes goodToGo false until FixedUpdate unlocks the body.
		resetGameFlags();
		
		missileTimer = missileTimerMax;
		trail1.gameObject.SetActive(false);
		trail2.gameObject.SetActive(false);
		
		bikePos = 0;
		
		numMissiles = 5;

		// With no level chosen, the whole parent object is removed at once and the rest of the
		// setup, including setting self, is skipped.
		if (!LevelManager.has_selected_one_level) {
			DestroyImmediate(gameObject.transform.parent.gameObject);
		} else {
						

	  // The body stays frozen until FixedUpdate sees that Update has run at least once.
	  body.constraints = RigidbodyConstraints.FreezeAll;
		
		Input.multiTouchEnabled = true;
		
		isControllable = false;
		locked = true;
		
		CameraFollow2D.self.camPosFixed   = camtargPosFixed.transform;
		CameraFollow2D.self.camLookTarget = body.transform;
		CameraFollow2D.self.camPosTarget  = camTargPos.transform; CameraFollow2D.instantUpdate();
		
		audioSource    = body.GetComponent<AudioSource>();
		
		
		Motorcycle_Controller.self = this;
		
		
		// The parent is moved, not this transform, so the child layout under it keeps its offsets.
		if (AirportManager.currentStartPoint != null) {
			transform.parent.transform.position = AirportManager.currentStartPoint.transform.position;
			transform.parent.transform.rotation = AirportManager.currentStartPoint.transform.rotation;
		} else {
			Debug.LogError("Error: no start point!");
			Debug.Break();
		}
		
		// didRegister makes sure LevelManager hears about the load only once per instance.
		if (!didRegister) {
			didRegister = true;
			LevelManager.RegisterBikeDidLoad();
		}

		}
	}

	bool didRegister;
	int frameCount;
	
	// Update is called once per frame
	void Update () {

		// The projector points straight down (x = 90) and turns only with the body's yaw.
		if (projector) {
			projector.transform.eulerAngles = new Vector3(90,body.transform.eulerAngles.y,0);
		}
		

		// In the editor, T switches the engine between 1 and 5. Any value other than 1 goes back
		// to 1.
		if (goodToGo && Persistent.inEditor && Input.GetKeyDown(KeyCode.T)) {
			if (enginePercent == 1f) {
				enginePercent = 5f;
			} else {
				enginePercent = 1f;
			}
		}	

		if (Persistent.testing && Input.GetMouseButton(0)) {
			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit) && hit.collider != null && MeshRadar.self != null && hit.collider == MeshRadar.self.collider) {
				enginePercent = 3f;
				engineTarg = 3f;
			} 
		}

		if (goodToGo) {
			Persistent.checkEscapeKeyForExitScreen();
		}

		// After a crash, the camera stops looking at the body, and turning control off keeps
		// goodToGo false from then on.
		if (isControllable && crash) {
			CameraFollow2D.self.camLookTarget = null;
			isControllable = false;
		}
		

		// Both airborne branches give the same target. Only the not-good-to-go case silences the
		// engine.
		if (!goodToGo) {
			pitchTarg = 0;
		} else if (onGround) {
			pitchTarg = enginePercent;
		} else {
			pitchTarg = enginePercent;
		}
		
		// The value closes a tenth of the gap per frame: a target of 0.88 from 0 gives 0.088, then
		// about 0.167.
		pitchPercent += (pitchTarg - pitchPercent)/10f;
		
		
		
		
		
		// In this class the pitch field only ever falls, by 2 per second, and stops at 0.5. The
		// audio pitch therefore settles at 0.5 plus the eased engine level.
		pitch = Mathf.Clamp(pitch - Time.deltaTime*2f, 0.5f, 1.8f);
		audioSource.pitch = pitch + pitchPercent;
		
		frameCount ++;
	}

	float lastOnWaterTime =  -1.0f;
	
	/// <summary>
	/// Setting timeScale to 0 stops physics steps. The paused flag also makes FixedUpdate return at
	/// once, and the volume is muted until unpause.
	/// </summary>
	public static void pause () {
		Time.timeScale = 0;
		if (self != null) {
			self.paused = true;
			self.audioSource.volume = 0f;
		}
	}
	
	public static void unpause () {
		Time.timeScale = 1;
		if (self != null) {
			self.paused = false;
			self.audioSource.volume = 1f;
		}
	}
	
	/// <summary>
	/// The "#.#" format drops a leading zero and a trailing ".0", and this method puts them back.
	/// 12.34 gives "12.3", 12.0 gives "12" then "12.0", 0.5 gives ".5" then "0.5", and anything
	/// under 0.1 gives "0.0".
	/// </summary>
	static string formatTime (float inVal) {
		string outVal = inVal.ToString("#.#", System.Globalization.CultureInfo.InvariantCulture);
		
		if (inVal < 0.1f) {
			outVal = "0.0";
		}
		
		else if (inVal < 1f) {
			outVal = "0" + outVal;
		}
		
		if (outVal.IndexOf(".") == -1) {
			outVal += ".0";
		}
		
		return outVal;
	}
	
	bool paused;
	int fixedFrameCount;
	
	bool loadedTime;
	int loadedTimeCountdown = 50;
	bool hasShownLanding;
	public static bool isControllable = true;
	
	bool lastOnGround;
	bool lastOnWater;
	bool lastOnWaterSlow;
	bool onWaterSlow;
	
	public bool onGround;
	public bool onWater;
	int timeOffGround;
	
	public static float forwardSpeed = 0f;
	public static float sideSpeed = 0f;
	
	float maxSpeed = 6f;
	float forwardForce = 600f;
	float maxFallingSpeed = 0.8f;
	
	
	bool hasShownBrakeSign;
	
	float last_altitude;
	int  last_state;
	int low_alt_timer = -1;
	

 
	public static float missileTimerMax = 150f;
	public static float missileTimer = missileTimerMax;
	public static int numMissiles = 1;
	
	public static float altitude = 0f;
	
	bool overWater;
	
	[HideInInspector]
	public bool has_been_high;
	
	void FixedUpdate () {

		if (paused) return;

		// frameCount > 0 means Update has run at least once. Only then are the constraints lifted
		// and control granted. The engine sound starts only when a level was chosen.
		if (locked && !isControllable) {
			if (frameCount > 0) { //the bike is loaded by now
				locked = false; 
				isControllable = true;
				body.constraints = RigidbodyConstraints.None; //the Lock rotation parameter from unity
				if (LevelManager.has_selected_one_level) {
					audioSource.Play();
				}
			}
		}

		//Stops physics
		if (!goodToGo) {
			dampenPlane();
			return;
		}
		
		// Timing has three phases. It waits for DeleteTestStuff.current and copies its time, then
		// spends 51 more steps counting loadedTimeCountdown from 50 to -1, and only after that
		// subtracts 1/40 per step during flight, or during start2 when startEarly is set.
		if (!loadedTime) {
			if (DeleteTestStuff.current != null) {
				loadedTime = true;
				timeLeft = DeleteTestStuff.current.timeAlloted;
			}
		} 
		else if (loadedTimeCountdown > -1) {
			loadedTimeCountdown --;
		}
		else {

			if (Game_Seaplane.gState == Game_Seaplane.gameState.flight || (Game_Seaplane.gState == Game_Seaplane.gameState.start2 && DeleteTestStuff.current.startEarly)) {
				if (timeAllowed > 0) {
					timeLeft -= 1f/40f;
					if (timeLeft < 0) timeLeft = 0f;
				}
			}
		}
		

		// Runs on every 100th physics step, frame 0 included. The toast alternates between two
		// messages on even and odd counts.
		if (fixedFrameCount % 100 == 0) if (noFlyTimer > -1) {
			if (noFlyTimer % 2 == 0) {
				Persistent.Toast("Turn back! (" + noFlyTimer + ")");
			} else {
				Persistent.Toast("No fly zone! (" + noFlyTimer + ")");
			}
			noFlyTimer -- ;
			if (noFlyTimer == -1) {
				Persistent.crash_reason = Persistent.CRAASH_REASON_OOB;
				LevelManager.LevelCrash();
			}
		} 
		

		
		missileTimer ++;
		
		string hudMessage = string.Empty;
		
		if (!LevelManager.isFreeplay) {
			// The total assumes loop ids start at 0. The collected count turns red once any loop
			// has been missed.
			int total = LoopScript.highestId + 1;
			int got   = LoopScript.numCollected;
			
			if (!LoopScript.missedOne) {
				hudMessage = "[Points: " + TT.blue(got+"") + "/" + TT.blue(total+"") + "]";
			} else {
				hudMessage = "[Points: " + TT.red(got+"") + "/" + TT.blue(total+"") + "]";
			}
			
			if (timeAllowed > 0) {
				if (timeLeft > 10) {
					hudMessage += "\n[Time: " + TT.blue(formatTime(timeLeft)) + "s]";
				} else {
					hudMessage += "\n[Time: " + TT.blue(formatTime(timeLeft)) + "s]";
				}
			}
			MooHud.setText (hudMessage);
			

			string s = (forwardSpeed*100).ToString("#.#");
			if (forwardSpeed < 0.1) s = "0.0";
			if (forwardSpeed < 1)   s = "0"+s;
			
			// While hasShownLanding is false, the HUD text is sent again every tenth rendered
			// frame.
			if (frameCount % 10 == 0)
			if (!hasShownLanding)
				MooHud.setText(hudMessage);
			
			
		} else if (frameCount % 10 == 0) {
			MooHud.setText ("[Freeplay]");
		}
		

		
		if (!crash) doRotations(goodToGo);
		
		
		// The trails switch only when throttleDown changes, compared with lastThrottleDown from
		// the previous step.
		if (lastThrottleDown && !ControlHandler.throttleDown) {
			trail1.gameObject.SetActive(false);
			trail2.gameObject.SetActive(false);
		}

		if (ControlHandler.throttleDown && !lastThrottleDown) {
			trail1.gameObject.SetActive(true);
			trail2.gameObject.SetActive(true);
		}
		
		lastThrottleDown = ControlHandler.throttleDown;
		fixedFrameCount ++;
	}
	bool   lastThrottleDown;

	/// <summary>
	/// Called from FixedUpdate and from doRotations, so in play it runs once per step. On the
	/// ground for two steps in a row, speed keeps 94% per step; otherwise it keeps 95%. Spin keeps
	/// 80% in both cases.
	/// </summary>
	void dampenPlane () {
		if (!goodToGo) {
			body.angularVelocity = body.angularVelocity * 0.1f;
			body.velocity *= 0.1f;
			return;
		}
		
		if (onGround && lastOnGround) {
			body.angularVelocity = body.angularVelocity * 0.8f;
			body.velocity *= 0.94f;
		} else {
			body.angularVelocity = body.angularVelocity * 0.8f;
			body.velocity *= 0.95f;
		}
	}
	
	void doRotations (bool goodToGo = true) {
		dampenPlane();
		
		//apply wind
		if (AirportManager.currentWindPoint != null) {
			if (Game_Seaplane.gState == Game_Seaplane.gameState.start2 || Game_Seaplane.gState == Game_Seaplane.gameState.flight) {
				
				var windForce = AirportManager.currentWindPoint.transform.forward * Time.fixedDeltaTime * (AirportManager.currentWindPoint.transform.localScale.x*20f);
				body.AddForce(windForce);
			}
		}
		
		// Control strength grows with the square of the engine level and stops growing near 0.66,
		// where the square reaches 0.44. An engine level of 0.5 gives tip 0.25, roll 0.0875, yaw
		// 0.0625 and pitch 0.0375.
		var tip = Mathf.Clamp(enginePercent*enginePercent, 0f, 0.44f);
		var rollForce = 0.35f * tip;
		var yawForce  = 0.25f * tip;
		var pitchForce = 0.15f * tip;
		
		aileronLtarg = 0f;
		aileronRtarg = 0f;
		rudderTarg   = 0f;
		elevatorsTarg = 0f;
		var  aileronValMAX  = 40f;
		var  aileronValHALF = 20f;
		
		// accel is a divisor, so a larger value means slower engine change. Its value depends on
		// engineTarg from the previous step, because the new target is computed further down.
		// Reversing from forward thrust uses 50. Coasting at or below 0.1 sets the engine straight
		// to zero, negative levels included, and braking halves the divisor.
		float accel = 100f;
		
		if (engineTarg != 0) {
			accel = 250f;
			if (engineTarg < 0 && enginePercent > 0) {
				accel = 50f;
			}
		} else {
			
			if (enginePercent > 0.55f) {
				if (engineTarg < enginePercent) {
					accel = 100f;
				} else {
					accel = 400f;
				}
			} else if (enginePercent > 0.1f) {
				accel = 100f;
			} else {
				enginePercent = 0f;
			}
			
			if (ControlHandler.brakeDown) {
				accel *= 0.5f;
			}
			
		}
		
		
		// With both values at zero the engine stays at exactly zero. From 0 toward 0.88 with accel
		// 250, the first step gives 0.00352.
		if (enginePercent != 0 || engineTarg != 0) {
			enginePercent += (engineTarg - enginePercent)/(accel);
		}
		
		
		// On the ground, brake overrides throttle, and the result is scaled by the throttle
		// amount, giving a range from -0.4 to 0.88.
		if (onGround) {
			
			engineTarg = 0f;
			if (ControlHandler.throttleDown) {
				engineTarg = 0.88f;
			}
			
			if (ControlHandler.brakeDown) {
				engineTarg = -0.4f;
			}
			engineTarg *= ControlHandler.throttleAmount;
		} else {
			
			// In the air the target is 0.65 plus up to 0.35, or 0.5 when braking. Pitch then
			// shifts it: at +25 degrees, 0.4 is capped to 0.2 and the target gains 0.2. At -25
			// degrees, the -0.4 is not capped and the target loses 0.4. The result is floored at
			// 0.
			float engineTargGap = 0.35f * ControlHandler.throttleAmount;
			engineTarg = 0.65f + engineTargGap;
			
			if (ControlHandler.brakeDown) {
				engineTarg = 0.5f;
			}
			
			float extraPitchMultiple  = (getPitchDegrees() / pitchMax);
			extraPitchMultiple *= 0.4f;
			if (extraPitchMultiple > 0.2f) extraPitchMultiple = 0.2f;
			
			extraPitchMultiple *= -1f;
			
			engineTarg -= extraPitchMultiple;
			
			
			if (engineTarg < 0) engineTarg = 0;
			
		}
		
		
		// Thrust follows the body's forward axis, so a negative engine level drives it backward.
		Vector3 propellarForce = body.transform.forward * Time.fixedDeltaTime * forwardForce * enginePercent * 1f;
		body.AddForce(propellarForce);
		
		
		
		//AILERONS
		if (ControlHandler.leftDown) {
			
			if (!onGround) {
				
				//roll/pitch
				var desiredRoll  = rollMax * ControlHandler.horzAmount;
				var currRoll = getRollDegrees();
				var rollReq = (desiredRoll - currRoll) * 0.08f;
				
				body.angularVelocity += Quaternion.identity * (body.transform.forward * yawForce * ControlHandler.horzAmount) * rollReq;
				body.angularVelocity += Quaternion.identity * (body.transform.right * -pitchForce * 0.1f * ControlHandler.horzAmount);
				
				
				if (validYaw ()) {
					body.angularVelocity += Quaternion.identity * (Vector3.up * -rollForce * 0.3f * ControlHandler.horzAmount);
				}
			} else {
				// Ground steering turns around world up by at most 0.3 × 0.2 per step. The sign
				// flips when the engine is in reverse, so the turn follows the direction of
				// travel.
				var turnMod = 1f;
				if (enginePercent < 0) turnMod = -1f;
				body.angularVelocity += Quaternion.identity * (turnMod * Vector3.up * -0.3f * Mathf.Clamp(Mathf.Abs(enginePercent), 0f, 0.2f));
			}
			
			aileronLtarg    = aileronValHALF;
			aileronRtarg    = -aileronValHALF;
			rudderTarg      = aileronValHALF;
		}
		

		if (ControlHandler.rightDown) {
			
			if (!onGround) {
				// roll/pitch
				var desiredRoll  = rollMax * ControlHandler.horzAmount;
				var currRoll = getRollDegrees();
				var rollReq = (-desiredRoll - currRoll) * 0.08f;
				
				body.angularVelocity += Quaternion.identity * (body.transform.forward * yawForce * ControlHandler.horzAmount) * rollReq;
				body.angularVelocity += Quaternion.identity * (body.transform.right * -pitchForce * 0.1f * ControlHandler.horzAmount);
				
				
				if (validYaw ()) {
					body.angularVelocity += Quaternion.identity * (Vector3.up * -rollForce * -0.3f * ControlHandler.horzAmount);
				}
				
			} else {
				
				var turnMod = 1f;
				if (enginePercent < 0) turnMod = -1f;
				body.angularVelocity += Quaternion.identity * (turnMod * Vector3.up * 0.3f * Mathf.Clamp(Mathf.Abs(enginePercent), 0f, 0.2f));
			
			}
			
			aileronLtarg    = -aileronValHALF;
			aileronRtarg    = aileronValHALF;
			rudderTarg      = -aileronValHALF;
		}
		
		if (ControlHandler.upDown) {
			
			
			// Pitch input is applied only until the pitch reaches pitchMax scaled by stick amount.
			// The aileron targets set here override those from the left and right branches, giving
			// a full deflection on the turning side and a half deflection on the other.
			var desiredPitch = pitchMax * ControlHandler.vertAmount;
			if (getPitchDegrees() < desiredPitch) {
				body.angularVelocity += Quaternion.identity * (body.transform.right * pitchForce * ControlHandler.vertAmount);
			}
			
			if (ControlHandler.leftDown) {
				aileronLtarg      = -aileronValMAX;
				aileronRtarg      = -aileronValHALF;
			} else if (ControlHandler.rightDown) {
				aileronLtarg      = -aileronValHALF;
				aileronRtarg      = -aileronValMAX;
			} else {
				aileronLtarg      = -aileronValMAX;
				aileronRtarg      = -aileronValMAX;
			}
			
			elevatorsTarg     = -aileronValHALF;
		}
		
		if (ControlHandler.downDown) {
			
			// The mirror of the up branch: spin is applied until the pitch drops below -pitchMax
			// scaled by stick amount, and the deflections are inverted.
			var desiredPitch = -pitchMax * ControlHandler.vertAmount;
			if (getPitchDegrees() > desiredPitch) {
				body.angularVelocity += Quaternion.identity * (body.transform.right * -pitchForce * ControlHandler.vertAmount);
			}
			
			
			if (ControlHandler.leftDown) {
				aileronLtarg      = aileronValMAX;
				aileronRtarg      = aileronValHALF;
			} else if (ControlHandler.rightDown) {
				
				aileronLtarg      = aileronValHALF;
				aileronRtarg      = aileronValMAX;
				
			} else {
				
				aileronLtarg      = aileronValMAX;
				aileronRtarg      = aileronValMAX;
				
			}
			
			
			elevatorsTarg     = aileronValHALF;
		}
		
		
		aileronLactual += (aileronLtarg - aileronLactual)/10f;
		aileronRactual += (aileronRtarg - aileronRactual)/10f;
		rudderActual   += (rudderTarg - rudderActual)/10f;
		elevatorsActual += (elevatorsTarg - elevatorsActual)/10f;
		
		if (aileronL) aileronL.transform.localEulerAngles  = new Vector3(aileronLactual, 0, 0);
		if (aileronR) aileronR.transform.localEulerAngles  = new Vector3(aileronRactual, 0, 0);
		if (rudder)   rudder.transform.localEulerAngles    = new Vector3(0, rudderActual, 0);
		if (elevators)   elevators.transform.localEulerAngles    = new Vector3(elevatorsActual, 0, 0);
		if (elevators2)  elevators2.transform.localEulerAngles   = new Vector3(elevatorsActual, 0, 0);
		
		
		
		
		float roll = getRollDegrees();
		float pitch = getPitchDegrees();
		
		
		// With no left or right input, roll or pitch beyond ±2 degrees gets a spin back toward
		// level. The strength is the angle divided by 180, raised to at least 0.1 in size below 36
		// degrees: roll 10 gives 0.1, roll 90 gives 0.5. This levelling also runs while up or down
		// is held.
		if (!ControlHandler.leftDown && !ControlHandler.rightDown) {
			if (roll < -2 || roll > 2) {
				
				float bonusForce = roll / 180f;
				
				if (bonusForce < 0 && bonusForce > -0.2f) {
					bonusForce = -0.1f;
				}
				if (bonusForce > 0 && bonusForce < 0.2f) {
					bonusForce = 0.1f;
				}
				
				body.angularVelocity += Quaternion.identity * (body.transform.forward * 1f * -bonusForce);
				
			}
			
			if (pitch < -2 || pitch > 2) {
				
				float bonusForce = pitch / 180f;
				
				if (bonusForce < 0 && bonusForce > -0.2f) {
					bonusForce = -0.1f;
				}
				if (bonusForce > 0 && bonusForce < 0.2f) {
					bonusForce = 0.1f;
				}
				
				body.angularVelocity += Quaternion.identity * (body.transform.right   * 0.1f  * -bonusForce);
			}
		}
		
		// Velocity is converted to body axes. The vertical part is kept as lastFallingSpeed for
		// the touchdown check on the next step.
		Vector3 localSpeed = body.transform.InverseTransformDirection(body.velocity);
		
		forwardSpeed = localSpeed.z;
		sideSpeed = localSpeed.x;
		fallingSpeed = localSpeed.y;
		

		
		
		//Gravity effect
		var speed = forwardSpeed;
		if (speed > maxSpeed) speed = maxSpeed;
		
		var percent = speed / maxSpeed;
		var buoyantForce = percent * 9.8f * enginePercent * 2.5f;
		
		if (buoyantForce > 9.8f) buoyantForce = 9.8f;
		
		body.AddForce(Vector3.up * buoyantForce, ForceMode.Acceleration);
		
		
		
		if (propellor1) {
			// Each step a propeller turns enginePercent × 100 degrees, plus a tiny random amount.
			propellor1.transform.localEulerAngles += new Vector3(0, 0, ((enginePercent*100f) + Random.value*0.01f));
		}
		
		if (propellor2) {
			propellor2.transform.localEulerAngles += new Vector3(0, 0, ((enginePercent*100f) + Random.value*0.01f));
		}
		
		if (propellor3) {
			propellor3.transform.localEulerAngles += new Vector3(0, 0, ((enginePercent*100f) + Random.value*0.01f));
		}
		
		if (propellor4) {
			propellor4.transform.localEulerAngles += new Vector3(0, 0, ((enginePercent*100f) + Random.value*0.01f));
		}
	

		

		
		// Altitude is the mean hit distance of two downward rays from the rear wheels, minus 0.05
		// and floored at 0. Each ray reaches the wheel collider's half-height plus 130. A hit
		// tagged Water marks the body as over water.
		altitude = 0;
		int layerMask = 5136;

		
		bool raycastSucceeded = true;
		onGround = false;
		overWater = false;
		
		onWater = false;
		onWaterSlow = false;
		
		if (Physics.Raycast(wheel_rear_right.transform.position, Vector3.up * -1f, out hit, wheel_rear_right.collider.bounds.extents.y + 130f, layerMask)) {
			altitude += hit.distance;
			if (hit.collider != null && hit.collider.tag == "Water") {
				overWater = true;
			}
		} else {
			raycastSucceeded = false;
		
		}
		
		if (Physics.Raycast(wheel_rear_left.transform.position, Vector3.up * -1f, out hit, wheel_rear_left.collider.bounds.extents.y + 130f, layerMask)) {
			altitude += hit.distance;
			if (hit.collider != null && hit.collider.tag == "Water") {
				overWater = true;
			}
		} else {
			raycastSucceeded = false;
		}

		
		altitude = altitude/2f - 0.05f;

		if (altitude < 0) altitude = 0f;
		
		// Below 0.44447 the body counts as grounded and its altitude is reported as 0.
		if (altitude < 0.44447f) {
			onGround = true;
		}
		
		if (onGround) {
			altitude = 0f;
		}
		
		// Water contact needs both grounded and over water. lastOnWaterTime drives the two-second
		// trail timeout below.
		if (overWater && onGround) {
			onWater = true;
			lastOnWaterTime = Time.time;
		}

		// This flag depends only on engine level, not on being on water.
		if (enginePercent <= 0.025f) {
			onWaterSlow = true;
		}

		

		// The water trails are re-checked on a water touchdown, on a change of the slow flag, or
		// two seconds after leaving water. They show only on water with the engine above 0.025.
		// Resetting the time to -1 keeps the timeout condition true while off water.
		if (onWater && !lastOnWater || 
			onWaterSlow != lastOnWaterSlow ||
		    (!onWater && Time.time > lastOnWaterTime+2f)
		    ) {
			if (onWater && !onWaterSlow) {
				waterTrail1.gameObject.SetActive(true);
				waterTrail2.gameObject.SetActive(true);
			} else {
				lastOnWaterTime = -1f;
				waterTrail1.gameObject.SetActive(false);
				waterTrail2.gameObject.SetActive(false);
			}
		}
		
		// Checking activeSelf first means SetActive is called only when the state actually
		// changes.
		if (onGround && !onWater) {
			if (!groundTrail1.gameObject.activeSelf)
				groundTrail1.gameObject.SetActive(true);
			if (!groundTrail2.gameObject.activeSelf)
				groundTrail2.gameObject.SetActive(true);
		} else {
			if (groundTrail1.gameObject.activeSelf)
				groundTrail1.gameObject.SetActive(false);
			if (groundTrail2.gameObject.activeSelf)
				groundTrail2.gameObject.SetActive(false);
		}

		
		// On a touchdown step, the previous step's vertical speed is compared with
		// maxFallingSpeed. Above it, the level crashes only while BodyTrigger.currentTrigger is
		// set. Otherwise a land touchdown plays the touch sound.
		if ((onGround && !lastOnGround) || (onWater && !lastOnWater)) {

			if (lastFallingSpeed > maxFallingSpeed) { 
				
				if (BodyTrigger.currentTrigger != null) {
					LevelManager.LevelCrash();
				}
				
			} else {
				
				if (!onWater) {
					SoundHandler.playClip(SoundHandler.self.clip_touch, true);
				}
				
			}
		}
		
		if (!Instructor.isBusy) {
			if (
				!(Game_Seaplane.gState == Game_Seaplane.gameState.pickup || 
				  Game_Seaplane.gState == Game_Seaplane.gameState.dropoff)
				) {
				// Outside pickup and dropoff, the raised camera spot is used on the ground and for
				// the first 10 airborne steps. The look target moves to this transform, replacing
				// the body transform set in Start.
				if (onGround || timeOffGround < 10) {
					CameraFollow2D.self.camPosTarget = camTargPosUP.transform;
				} else {
					CameraFollow2D.self.camPosTarget = camTargPos.transform;
				}
			}
		
		
			CameraFollow2D.self.camLookTarget = transform;
		}
		
		
		
		fold_actual += (fold_targ - fold_actual)/ 15f;
		flap_actual += (flap_targ - flap_actual)/ 20f;
		
		foreach (GameObject flapper in flap_left) {
			flapper.transform.localEulerAngles = new Vector3(0, -flap_actual, 0);
		}
		
		foreach (GameObject flapper in flap_right) {
			flapper.transform.localEulerAngles = new Vector3(0, flap_actual, 0);
		}
		
		foreach (GameObject folder in fold_left) {
			folder.transform.localEulerAngles = new Vector3(0,0, fold_actual);
		}
		
		foreach (GameObject folder in fold_right) {
			folder.transform.localEulerAngles = new Vector3(0,0, -fold_actual);
		}
		
		foreach (GameObject folder in fold_mid) {
			folder.transform.localEulerAngles = new Vector3(fold_actual, 0, 0);
		}
		
		
		
		lastFoldingIn = foldingIn;
		lastFoldingOut = foldingOut;
		
		
		// After being above 2.5, dropping below 2 while airborne, after step 200, starts a 51-step
		// timer. Warnings sound at 50, 30 and 10 and clear at 40, 20 and 0. While the timer runs,
		// no new warning can start.
		if (low_alt_timer > -1) {
			low_alt_timer --;
			

			if (low_alt_timer == 50 || low_alt_timer == 30 || low_alt_timer == 10) {
				Persistent.Toast("Low Altitude!");
				SoundHandler.playClip(SoundHandler.self.clip_stall, true);
			}
			if (low_alt_timer == 40 || low_alt_timer == 20 || low_alt_timer == 0) {
				Persistent.Toast(" ");
				SoundHandler.playClip(SoundHandler.self.clip_stall, false);
			}
		} else {
			if (altitude > 2.5) {
				has_been_high = true;
			}
			if (has_been_high && altitude < 2 && last_altitude >= 2 && !onGround && fixedFrameCount > 200) {
				low_alt_timer = 51;
			}
		}
		
		// Level 1 shows the brake hint once, on the first water touchdown after the body has been
		// high.
		if (LevelManager.currentLevelID == 1) {
			if (has_been_high && onWater && !lastOnWater && !hasShownBrakeSign) {
				hasShownBrakeSign = true;
				Instructor.flash ("You can brake on water!", "brake", false);
			}
		}
		
		if (!onGround) {
			timeOffGround ++;
		} else {
			timeOffGround = 0;
		}

		// These copies must come last, because every edge check above compares this step with the
		// previous one.
		lastOnGround = onGround;
		lastFallingSpeed = fallingSpeed;
		
		last_state = LevelScript.state;
		last_altitude = altitude;
		
		lastOnWater = onWater;
		lastOnWaterSlow = onWaterSlow;

	}
	
	bool foldingOut;
	bool foldingIn;

	bool lastFoldingIn;
	bool lastFoldingOut = true;
	
	float lastFallingSpeed;
	float fallingSpeed;
	
	public float enginePercent;
	public float engineTarg;
	
	/// <summary>
	/// Wraps an angle into (-180, 180]. 350 gives -10, and 720 is first cut to 360, then becomes 0.
	/// </summary>
	float fixDegrees (float iVal) {
		
		var fVal = iVal;
		for (; fVal < 0; fVal += 360);
		for (; fVal > 360; fVal -= 360);
		if (fVal > 180) fVal -= 360;
		
		return fVal;
	}
	
	
	float pitchTarg;
	float pitchPercent;
	
	public bool validPitch     () {
		return true;
	}
	
	/// <summary>
	/// fixDegrees never returns more than 180, so this is false only at exactly ±180.
	/// </summary>
	public bool validYaw       () {
		var local = fixDegrees(body.transform.localEulerAngles.y);
		
		return Mathf.Abs(local) < 180;
	}
	
	/// <summary>
	/// True while the roll is within ±rollMax degrees.
	/// </summary>
	public bool validRoll      () {
		var local = fixDegrees(body.transform.localEulerAngles.z);
		
		return Mathf.Abs(local) < rollMax;
	}
	
	public float getRollDegrees () {
		return fixDegrees(body.transform.localEulerAngles.z);
	}
	
	public float getPitchDegrees () {
		return fixDegrees(body.transform.localEulerAngles.x);
	}
	
	/// <summary>
	/// Full stick asks for these angles: 25 degrees of pitch and 14.816 degrees of roll.
	/// </summary>
	public static float pitchMax = 25f;
	public static float rollMax = 14.816f;
	
	bool had_a_small_period_where_nothing_was_getting_touched;
}
