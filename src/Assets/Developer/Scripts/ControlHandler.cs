/*
 * Turns touch buttons, analogue sticks, device tilt, keyboard and gamepad input into static flags
 * and 0–1 amounts that other code reads each frame as steering, throttle and brake. Update clears
 * every flag at the start of each frame and rebuilds them only while a level is playing and the
 * vehicle exists, so readers only see values from the current frame. Static methods reach the
 * scene widgets through the instance stored in self by Start, and most of them check self for null
 * first. Gear direction, tilt mode and camera choice live in static fields and are mirrored by
 * paired on/off widgets. setTilt also stores the tilt choice in PlayerPrefs.
 */
using UnityEngine;

public class ControlHandler : MonoBehaviour {

	/// <summary>
	/// Set to true when the player picks touch, tap or tilt through buttonPressed; nothing in this
	/// class sets it back to false.
	/// </summary>
	public static bool controlSchemeWasChosen;

	/// <summary>
	/// True means forward gear. With the analogue throttle stick, forward gives throttleDown. When
	/// this is false, the same stick, and the special brake, swap which pedal is reported.
	/// </summary>
	public static bool gear_forwards = true;
	public static bool tilt_enabled = true;
    public static bool osplane_enabled = true;

	/// <summary>
	/// The instance whose Start ran last; static methods use it to reach the scene widgets.
	/// </summary>
	public static ControlHandler self;

	/// <summary>
	/// Pedal and direction flags; Update resets all of them to false each frame before it reads the
	/// input again.
	/// </summary>
	public static bool upDown;
	public static bool downDown;
	public static bool leftDown;
	public static bool rightDown;
	public static bool throttleDown;
	public static bool brakeDown;
    /// <summary>
    /// Copies from the previous frame, written at the end of Update. They let the code react only
    /// to changes: a sound on the first frame of the special brake, and a widget refresh when water
    /// contact or the special brake changes.
    /// </summary>
    static bool specialBrake;
    static bool lastSpecialBrake;
    static bool lastOnWater;
	public static bool rotLeftDown;
	public static bool rotRightDown;
	
	/// <summary>
	/// Digital input sets these to exactly 1. With analogue controls, the stick or tilt magnitude
	/// replaces that value.
	/// </summary>
	public static float vertAmount;
	public static float horzAmount;
	public static float throttleAmount;

    /// <summary>
    /// setOsPlane sets osPlaneTarg to 1 in plane mode and 0 otherwise; this class only ever sets
    /// osPlaneAmount to 0.
    /// </summary>
    public static float osPlaneAmount;
    public static float osPlaneTarg;
	
	public GUITexture btnUp;
	public GUITexture btnDown;
	public GUITexture btnLeft;
	public GUITexture btnRight;
	public GUITexture btnThrottle;
	public GUITexture btnBrake;
	public MooButton btnExit;
	public MooButton btnRestart;

    public MooJoystick joystick;
    public MooJoystick throttleStick;
    public MooJoystick angleStick;

    public MooClick btnOtherBrake;
    public GameObject btnOtherOver;

	public MooClick indicator_off;
	public MooClick indicator_on;
	
	public MooClick tilt_on;
	public MooClick tilt_off;

    public MooClick osplane_on;
    public MooClick osplane_off;

    public MooClick camButton;
    public MooSubText camText;
    /// <summary>
    /// Static, so the chosen camera mode lasts across scene reloads and new instances.
    /// </summary>
    static int camIndex;
    static int camAngleIndex;

    public MooClick btn_topleft;
    public MooClick btn_topright;
    public MooClick btn_fire;

	public GameObject controlDialogue;
	
	void Start (){
		self = this;
	}

	/// <summary>
	/// Same as hideControls with defaultMode true.
	/// </summary>
	public static void hideBottomControls() {
		hideControls (true);
	}
	
	/// <summary>
	/// Turns off every control widget, whichever layout showControls turned on.
	/// </summary>
	public static void hideControls(bool defaultMode = true){
        if (self != null) {
            self.btnUp.gameObject.SetActive(false);
            self.btnDown.gameObject.SetActive(false);
            self.btnLeft.gameObject.SetActive(false);
            self.btnRight.gameObject.SetActive(false);
            self.btnThrottle.gameObject.SetActive(false);
            self.btnBrake.gameObject.SetActive(false);
            self.joystick.gameObject.SetActive(false);
            self.throttleStick.gameObject.SetActive(false);
            self.angleStick.gameObject.SetActive(false);
            self.btnExit.gameObject.SetActive(false);
            self.btnRestart.gameObject.SetActive(false);
            self.indicator_off.gameObject.SetActive(false);
            self.indicator_on.gameObject.SetActive(false);
            self.tilt_on.gameObject.SetActive(false);
            self.tilt_off.gameObject.SetActive(false);
            self.osplane_on.gameObject.SetActive(false);
            self.osplane_off.gameObject.SetActive(false);
            self.camButton.gameObject.SetActive(false);
            self.btn_fire.gameObject.SetActive(false);

            self.btnOtherBrake.gameObject.SetActive(false);
            self.btnOtherOver.gameObject.SetActive(false);

            // Passing false hides only the widgets and leaves the instructor text and the dialogue
            // as they are.
            if (defaultMode) {
				Instructor.hideAll(false);
				hideControlDialogue();
			}
		}
	}
	
	public static void showControlDialogue() {
		if (self != null) {
		}
	}
	public static void hideControlDialogue() {
		if (self != null) {
		}
	}
	public static void showControls(bool defaultMode = true){
        if (self != null) {
			
			// The layout depends on Persistent.analogue. Analogue shows the joystick, the throttle
			// stick, and the water brake only while the vehicle is on water. Otherwise the six
			// digital buttons are shown.
			if (Persistent.analogue) {
				self.joystick.gameObject.SetActive (true);
				self.throttleStick.gameObject.SetActive (true);
                // Reads Motorcycle_Controller.self with no null check, so the vehicle must exist
                // when analogue controls are shown.
                self.btnOtherBrake.gameObject.SetActive(Motorcycle_Controller.self.onWater);
                self.btnOtherOver.gameObject.SetActive(false);
            } else {
                self.btnUp.gameObject.SetActive(true);
                self.btnDown.gameObject.SetActive(true);
                self.btnLeft.gameObject.SetActive(true);
                self.btnRight.gameObject.SetActive(true);
                self.btnThrottle.gameObject.SetActive(true);
                self.btnBrake.gameObject.SetActive(true);
            }
            self.btnExit.gameObject.SetActive(true);
			self.btnRestart.gameObject.SetActive(true);

            self.camButton.gameObject.SetActive(true);

            // The fire button only appears on levels whose settings object has isMissile set.
            if (DeleteTestStuff.current != null && DeleteTestStuff.current.isMissile) {
                self.btn_fire.gameObject.SetActive(true);
            }

            // defaultMode resets the gear to forward, shows the tilt message and sets the plane
            // amounts to 0. The other mode quietly reapplies the stored gear and tilt, because
            // setTilt with false skips the instructor message.
            if (defaultMode) {
                // With no braces, only the camera reset depends on this test. The camera goes back
                // to rear view unless pilot cam (index 1) is selected, and pilot cam is kept.
                if(camIndex != 1)
                self.setCamText(0);
                setForward (true);
                setTilt (tilt_enabled, true);
                osPlaneAmount = 0;
                osPlaneTarg = 0;
            }
            else {
				setTilt (tilt_enabled, false);
				setForward (gear_forwards);
			}
		}
	}

    /// <summary>
    /// Maps index 0–4 to a camera mode: 0 rear, 1 pilot (fixed cam), 2 right, 3 front, 4 left. The
    /// angle index becomes a 90-degree orbit step. Example: inIndex 7 gives camIndex 2,
    /// camAngleIndex 1 and orbitOffset 90.
    /// </summary>
    void setCamText(int inIndex = 0) {
        // The modulo lets the camera button keep adding 1: 4 + 1 = 5 wraps round to 0.
        camIndex = inIndex % 5;

        if (camIndex == 0) {
            camAngleIndex = 0;
            CameraFollow2D.doFixedCam = false;
        }

        if (camIndex == 1) {
            camAngleIndex = 0;
            CameraFollow2D.doFixedCam = true;
        }

        if (camIndex == 2) {
            camAngleIndex = 1;
            CameraFollow2D.doFixedCam = false;
        }

        if (camIndex == 3) {
            camAngleIndex = 2;
            CameraFollow2D.doFixedCam = false;
        }

        if (camIndex == 4) {
            camAngleIndex = 3;
            CameraFollow2D.doFixedCam = false;
        }

        switch (camIndex) {

            default:
                camText.text = "Camera:\nRear";
                break;

            case 1:
                camText.text = "Camera:\nPilot";
                break;
            case 2:
                camText.text = "Camera:\nRight";
                break;
            case 3:
                camText.text = "Camera:\nFront";
                break;
            case 4:
                camText.text = "Camera:\nLeft";
                break;

        }

        // Rear and pilot both use angle 0 and differ only in doFixedCam.
        CameraFollow2D.orbitOffset = camAngleIndex * 90;
        CameraFollow2D.instantUpdate();
    }

	public static int frameCount;
	void Update(){
		// Clearing first means a flag is true only if some source set it this frame. The
		// last-frame fields are written at the very end, so the comparisons below still see the
		// previous frame.
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
		throttleDown = false;
		brakeDown = false;
        specialBrake = false;
        rotLeftDown = false;
		rotRightDown = false;
		vertAmount = 0;
		horzAmount = 0;
		throttleAmount = 0;

		// Outside play, or with no vehicle, every flag stays cleared, but the gear, tilt and
		// camera buttons below are still checked.
		if (LevelManager.playing && Motorcycle_Controller.self != null) {
            
			if (!Persistent.analogue) {
                // Each touch is tested against every button, so several fingers can hold several
                // buttons at once.
                foreach (Touch touch in Input.touches) {

                    if (btnUp.HitTest(touch.position)) {
                        upDown = true;
                    }

                    if (btnDown.HitTest(touch.position)) {
                        downDown = true;
                    }

                    if (btnLeft.HitTest(touch.position)) {
                        leftDown = true;
                    }

                    if (btnRight.HitTest(touch.position)) {
                        rightDown = true;
                    }

                    if (btnThrottle.HitTest(touch.position)) {
                        throttleDown = true;
                    }
                    if (btnBrake.HitTest(touch.position)) {
                        brakeDown = true;
                    }
                }
            }
			
			// Arrow keys and the input axes work in both control schemes.
			if (Input.GetKey(KeyCode.UpArrow) || Input.GetAxisRaw("Vertical") > 0) {
				upDown = true;
			}
			if (Input.GetKey(KeyCode.DownArrow) || Input.GetAxisRaw("Vertical") < 0){
				downDown = true;
			}
			if (Input.GetKey(KeyCode.LeftArrow) || Input.GetAxisRaw("Horizontal") < 0) {
				leftDown = true;
			}
			if (Input.GetKey(KeyCode.RightArrow) || Input.GetAxisRaw("Horizontal") > 0){
				rightDown = true;
			}
			
			// Q and E are the only sources for rotation.
			if (Input.GetKey(KeyCode.Q)){
				rotLeftDown = true;
			}
			if (Input.GetKey(KeyCode.E)){
				rotRightDown = true;
			}

            // The on-screen water brake only counts when no instructor text is busy, the seaplane
            // state is start2 or flight, and the steering joystick is exactly centred.
            if (btnOtherBrake.anyFingersOver() &&
                (!Instructor.isBusy)) {

                if (Game_Seaplane.gState == Game_Seaplane.gameState.start2 ||
                   Game_Seaplane.gState == Game_Seaplane.gameState.flight) {

                    if (joystick.pos.x == 0 &&
                       joystick.pos.y == 0) {

                            specialBrake = true;

                        // The water brake presses brake in forward gear and throttle in reverse.
                        if (gear_forwards) {
                            brakeDown = true;
                        } else {
                            throttleDown = true;
                        }
                    }
                }
            }
			
			// These only apply on non-mobile builds. Fire1 is checked last, so it overrides
			// Fire2's brake when both are held.
			if (Persistent.isMobile() == false && Input.GetButton("Jump")){
				throttleDown = true;
				throttleStick.pushup(false);
			}
			if (Persistent.isMobile() == false && Input.GetButton("Fire2")){
				brakeDown = true;
				throttleStick.reset();
			}
			if (Persistent.isMobile() == false && Input.GetButton("Fire1")){
				brakeDown = false;
				throttleDown = true;
				throttleStick.pushup(true);
			}

			// Digital presses give full strength. Brake also sets throttleAmount to 1, so
			// throttleAmount measures pedal strength while brakeDown and throttleDown say which
			// pedal it is.
			if (upDown || downDown){
				vertAmount = 1;
			}
			if (leftDown || rightDown){
				horzAmount = 1;
			}
			if (throttleDown){
				throttleAmount = 1;
			}
			if (brakeDown){
				throttleAmount = 1;
			}
			
			if (Persistent.analogue){

				// A threshold of 0 means any stick offset sets a direction flag; the 0.2 deadzone
				// further down is what filters out small offsets.
				float threshold = 0.0f;
				if (joystick.pos.x < -threshold) {
					leftDown = true;
				}
				if (joystick.pos.x >  threshold) {
					rightDown = true;
				}
				if (joystick.pos.y < -threshold) {
					downDown = true;
				}
				if (joystick.pos.y >  threshold) {
					upDown = true;
				}
				
				// When the stick is off centre, its magnitude replaces the value set earlier by
				// digital input.
				if (joystick.pos.x < -threshold){
					horzAmount = Mathf.Abs (joystick.pos.x);
				}
				if (joystick.pos.x >  threshold){
					horzAmount = Mathf.Abs (joystick.pos.x);
				}
				if (joystick.pos.y < -threshold){
					vertAmount = Mathf.Abs (joystick.pos.y);
				}
				if (joystick.pos.y >  threshold){
					vertAmount = Mathf.Abs (joystick.pos.y);
				}


				float threshold2 = 0.00f;
                float threshold3 = 0.00f;
                // Tilt is applied after the stick, so on any axis tilt moves, its magnitude wins
                // over the stick.
                if (tilt_enabled) {
                    if (TiltQuat.self.xPos < -threshold2) {
                        leftDown = true;
                    }
                    if (TiltQuat.self.xPos > threshold2) {
                        rightDown = true;
                    }
                    if (TiltQuat.self.yPos < -threshold3) {
                        downDown = true;
                    }
                    if (TiltQuat.self.yPos > threshold3) {
                        upDown = true;
                    }

                    if (TiltQuat.self.xPos < -threshold2) {
                        horzAmount = Mathf.Abs(TiltQuat.self.xPos);
                    }
                    if (TiltQuat.self.xPos > threshold2) {
                        horzAmount = Mathf.Abs(TiltQuat.self.xPos);
                    }
                    if (TiltQuat.self.yPos < -threshold3) {
                        vertAmount = Mathf.Abs(TiltQuat.self.yPos);
                    }
                    if (TiltQuat.self.yPos > threshold3) {
                        vertAmount = Mathf.Abs(TiltQuat.self.yPos);
                    }
                }

                if (Motorcycle_Controller.self != null) {

                    // The water-brake widgets are only refreshed when the special brake or water
                    // contact has changed since the last frame.
                    if (lastSpecialBrake != specialBrake ||
                       Motorcycle_Controller.self.onWater != lastOnWater) {

                        btnOtherOver.gameObject.SetActive(specialBrake && Motorcycle_Controller.self.onWater);
                        self.btnOtherBrake.gameObject.SetActive(Motorcycle_Controller.self.onWater);
                    }

                    // Leaving the water while in reverse switches back to forward gear.
                    if (!Motorcycle_Controller.self.onWater && lastOnWater &&
                      !gear_forwards) {

                        setForward(true);
                    }
                }
				
				// The throttle stick counts as engaged above -0.84. Example: pos.y -0.5 gives
				// throttleAmount (-0.5+1)*0.5 = 0.25. At the threshold the amount would be 0.08.
				if (throttleStick.pos.y > -0.84){

					if (gear_forwards){
						throttleDown = true;
					}

					if (!gear_forwards){
						brakeDown = true;
					}

					throttleAmount = getThrottleAmount();
				}

                // This class does not limit the stick or tilt values, so the amounts are capped at
                // 1 before the deadzone check.
                if (vertAmount > 1) {
                    vertAmount = 1;
                }
                if (horzAmount > 1) {
                    horzAmount = 1;
                }
				
				bool doDeadzone = true;
				if (doDeadzone) {
					// Below 0.2, both flags and the amount for that axis are cleared. Example:
					// horzAmount 0.15 clears left and right and sets the amount to 0.
					if (horzAmount < 0.2f) {
						leftDown = false;
						rightDown = false;
						horzAmount = 0;
					}
					if (vertAmount < 0.2f) {
						upDown = false;
						downDown = false;
						vertAmount = 0;
					}
				}

			}

            // The special brake overrides all earlier pedal input at full strength. The typewriter
            // sound only plays on the frame it starts.
            if (specialBrake) {
                if (lastSpecialBrake == false) {
                    SoundHandler.playClip(SoundHandler.self.clip_typewriter);
                }

                if (gear_forwards) {
                    brakeDown = true;
                    throttleDown = false;
                } else {
                    throttleDown = true;
                    brakeDown = false;
                }
                throttleAmount = 1;
            }

            // Outside the start2 and flight seaplane states, no pedal is reported, whatever the
            // source.
            if (Game_Seaplane.gState != Game_Seaplane.gameState.start2 &&
                Game_Seaplane.gState != Game_Seaplane.gameState.flight) {

                brakeDown = false;
                throttleDown = false;
            }
		}

		if (indicator_on != null && indicator_off != null) {
			// Either indicator toggles the gear. The toggle needs level id above -1, goodToGo and
			// ground contact. Otherwise the player is told to be on land, or a log line is
			// written.
			if (indicator_on.clicked() || indicator_off.clicked()) {
				SoundHandler.playClip (SoundHandler.self.clip_typewriter);
				if (safeToChangeGears()) {
					if (grounded()) {
						gear_forwards = !gear_forwards;
						setForward (gear_forwards);
					} else {
						Instructor.setText ("Must be on land!");
					}
				} else {
					Debug.Log ("not safe to change gears");
				}
			}
		}

		if (tilt_on != null && tilt_off != null) {
			if (tilt_on.clicked() || tilt_off.clicked()) {
				SoundHandler.playClip (SoundHandler.self.clip_typewriter);
				setTilt (!tilt_enabled);
			}
		}

        if (camButton.clicked()) {
            // The PlayerPrefs key camClicked makes the toast appear only on the first click ever.
            // From rear view, that first click lands on index 1, pilot.
            if (PlayerPrefs.GetInt("camClicked", 0) == 0) {
                PlayerPrefs.SetInt("camClicked", 1);
                Persistent.Toast("Pilot cam activated!");
            }
            SoundHandler.playClip(SoundHandler.self.clip_typewriter);
            setCamText(camIndex + 1);
        }

        // In levels above 0, once goodToGo is set, the gear is forced forward on every frame the
        // vehicle is missing or off the ground, so reverse only stays on while grounded.
        if (LevelManager.currentLevelID > 0 && Motorcycle_Controller.goodToGo) {

            if (Motorcycle_Controller.self == null || !Motorcycle_Controller.self.onGround) {

                setForward(true);
            }
        }

        frameCount++;

        lastSpecialBrake = specialBrake;
        if (Motorcycle_Controller.self != null) {
            lastOnWater = Motorcycle_Controller.self.onWater;
        } else {
            lastOnWater = false;
        }
    }

	/// <summary>
	/// Carries out named UI actions picked by exact string match; an unknown string does nothing.
	/// While Persistent.isPausedForHint is set, only the more-games and debug entries still run.
	/// </summary>
	public static void buttonPressed(string inString){

        if (!Persistent.isPausedForHint) {

            if (inString == "global_simclicktop") {

                NativeTools.goNative("simclicktop");
                NativeTools.simClick();

            }
            if (inString == "global_simclickbottom") {

                NativeTools.goNative("simclickbottom");
                NativeTools.simClick();

            }
            if (inString == "global_setwakelock") {

                NativeTools.goNative("going native - setwakelock");
                NativeTools.setWakeLock();

            }
            if (inString == "global_clearwakelock") {

                NativeTools.goNative("going native - clearwakelock");
                NativeTools.clearWakeLock();

            }
            if (inString == "global_restart") {
                LevelManager.restartLevel();
            }
            if (inString == "global_exit") {
                Moo_Intro.show();
            }

            // Touch and tap both choose non-tilt controls and show the tilt message.
            if (inString == "global_touch" ||
                inString == "global_tap") {

                controlSchemeWasChosen = true;
                setTilt(false, true);
            }

            if (inString == "global_tilt") {

                controlSchemeWasChosen = true;
                setTilt(true, true);
            }
        }

        if (inString == "global_moregames") {

            // Logs the level id plus one as the event value.
            GoogleAnalytics.LogEvent("moregames", "more games button", "clicked:", LevelManager.currentLevelID + 1);

            Application.OpenURL(StaticBits.moreGamesURL);

        }


        //Debug stuff
        if (inString == "global_debug_3") {

            // Removes the object with this name if the scene has one.
            GameObject listener = GameObject.Find("GoogleIABEventListener");
            if (listener != null) {
                DestroyImmediate(listener);
            }

        }
		
	}

	/// <summary>
	/// Centres every assigned stick and resets all amounts and the pedal and direction flags. self
	/// is not checked, so it must be set before this is called.
	/// </summary>
	public static void resetJoysticks(){

		if (self.throttleStick != null) {
			self.throttleStick.reset ();
		}
		if (self.joystick != null) {
			self.joystick.reset ();
		}
		if (self.angleStick != null) {
			self.angleStick.reset ();
		}

		throttleAmount = 0;
		horzAmount = 0;
		vertAmount = 0;
        osPlaneAmount = 0;
        osPlaneTarg = 0;

		throttleDown = false;
		brakeDown = false;
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
	}

	/// <summary>
	/// Maps stick y from the range -1..1 to 0..1: y -1 gives 0, y 0 gives 0.5, y 1 gives 1. Abs
	/// keeps values below -1 positive.
	/// </summary>
	public static float getThrottleAmount(){
		
		float val;
		val = self.throttleStick.pos.y;
		val += 1.0f;
		val *= 0.5f; //bring into 0-1 space..
		val = Mathf.Abs (val);
		
		return val;
	}
	
	public static void clearMe(){
		if (self != null){
			hideControls(true);
		}
	}
	
	/// <summary>
	/// Resets the gear to forward and shows the current tilt state again, with its message.
	/// </summary>
	public static void update_switches() {
		if (self != null) {
			setForward (true);
			setTilt (tilt_enabled, true);
		}
	}
	
	/// <summary>
	/// Shows exactly one of the two gear indicators, matching the stored gear.
	/// </summary>
	public static void setForward(bool isForward = true) {
		if (self != null) {
			gear_forwards = isForward;
			self.indicator_on.gameObject.SetActive(isForward);
			self.indicator_off.gameObject.SetActive(!isForward);
		}
	}

    public static void setOsPlane(bool isPlaneMode = false, bool defaultMode = true){
        if (self != null) {
            osplane_enabled = isPlaneMode;

            // Either mode sends the camera back to rear view.
            if (isPlaneMode) {
                osPlaneTarg = 1;
                self.setCamText(0);
            } else {
                osPlaneTarg = 0;
                self.setCamText(0);
            }
            
            // The message only appears when plane mode is being enabled and
            // Instructor.self.textCount is -1.
            if (Instructor.self != null &&
                Instructor.self.textCount == -1 &&
                isPlaneMode) {

                Instructor.setText("Aeroplane Mode " + TT.blue("Enabled"));
            }
        }
    }
	
	public static void setTilt(bool isTilt = true, bool defaultMode = true) {
		if (self != null) {
			tilt_enabled = isTilt;
			// Saved straight away, so the choice survives a restart.
			PlayerPrefs.SetInt ("tilt_enabled", isTilt ? 1:0);
			PlayerPrefs.Save();
			self.tilt_on.gameObject.SetActive(isTilt);
			self.tilt_off.gameObject.SetActive(!isTilt);
			// The message needs defaultMode and textCount -1; the analytics event below is logged
			// on every call.
			if (defaultMode && Instructor.self != null && Instructor.self.textCount == -1) {
				if (isTilt) {
					Instructor.setText("Tilt Controls " + TT.blue("Enabled"));
				} else {
					Instructor.setText("Tilt Controls " + TT.red("Disabled"));
				}
			}
			
			if (tilt_enabled) {
				GoogleAnalytics.LogEvent ("controls","chose controls (ingame)","tilt ",0);
			} else {
				GoogleAnalytics.LogEvent ("controls","chose controls (ingame)","touch ",1);
			}
			
			// Every call, whatever the mode, also stops the screen from sleeping and sets the
			// native wake lock.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			iPhoneSettings.screenCanDarken = false;

			NativeTools.setWakeLock();
		}
	}
	
	static bool safeToChangeGears () {
		return (LevelManager.currentLevelID > -1 && Motorcycle_Controller.goodToGo);
	}

	static bool grounded () {
		// Short-circuit evaluation means Motorcycle_Controller.self is only read once
		// safeToChangeGears has passed.
		if (safeToChangeGears () == true && Motorcycle_Controller.self.onGround == true) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// The F key state from the last call, used to spot the frame when F goes down.
    /// </summary>
    static bool last_fDown;

    /// <summary>
    /// Returns true on the call where F goes down (not while it is held), when the joystick reports
    /// a shake, or while the fire button is touched and no finger is on the joystick. last_fDown is
    /// updated before the early returns, so the edge is only seen if this is called once per frame.
    /// </summary>
    public static bool launchButtonPushed() {

        bool toRet = false;

        bool key_fDown = Input.GetKey(KeyCode.F);
        if (key_fDown && !last_fDown) {
            toRet = true;
        }
        last_fDown = key_fDown;

        if (self.joystick.wasShaken == true) {
            return true;
        }

        if (self.btn_fire.anyFingersOver() &&
            !self.joystick.fingerDown) {

            return true;
        }

        return toRet;
    }
}
