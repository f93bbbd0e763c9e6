/*
 * Runs the per-physics-step level logic. fixedTick first checks that a level is playing and that
 * the controller and DeleteTestStuff.current are ready, copies the boarding-trigger flags, and
 * passes the tick to each game-mode script whose flag is set on DeleteTestStuff.current. It then
 * shows the intro instruction once, after more than 60 ticks. While canLand is set, it completes
 * the level when the plane stops on the ground inside the exit area. All of this state is static,
 * so clearMe resets the hint flags, the edge-detection flags and the tick counter between levels.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {
	public const int STATE_STARTING = 0;
	public const int STATE_PINCHING = 1;
	public const int STATE_BOARDING = 2;
	public const int STATE_FLIGHT = 3;
	public const int STATE_PINCHING2 = 4;
	public const int STATE_ALIGHTING = 5;
	public const int STATE_FINISHED = 6;
	public static bool canLand = false;
	public static int state;
	public static bool planeIsBackwards;
	
	/// <summary>
	/// Wraps an angle into -180..180 by adding or subtracting whole turns: 530 loses 360 once to
	/// give 170, and -400 gains 360 to give -40, while exactly 180 or -180 is returned unchanged.
	/// </summary>
	private static float normalisedRotation(float inRotation) {
		float returnRotation = inRotation;
		
		for(;returnRotation < -180;returnRotation+=360) {
		}
		for(;returnRotation > 180;returnRotation-=360) {
		}
		
		return(returnRotation);
	}
	
	public static void clearMe() {
		lastInPickupArea = false;
		lastInExitArea = false;
		canLand = false;
		shown_hint_reverse = false;
		hidden_hint_reverse = false;
		shown_hint_intro = false;
		script_frame_count = 0;
	}
	
	/// <summary>
	/// True only when a level is playing, Motorcycle_Controller.self exists and reports goodToGo,
	/// and DeleteTestStuff.current is set; fixedTick relies on this before dereferencing either
	/// object.
	/// </summary>
	public static bool validState() {
		if(!LevelManager.playing) {
			return(false);
		}
		if(Motorcycle_Controller.self == null) {
			return(false);
		}
		if(!Motorcycle_Controller.goodToGo) {
			return(false);
		}
		if(DeleteTestStuff.current == null) {
			return(false);
		}
		
		return (true);
	}
	
	private static bool inPickupArea;
	private static bool lastInPickupArea;
	
	private static bool inExitArea;
	private static bool lastInExitArea;
	
	static bool shown_hint_reverse;
	static bool hidden_hint_reverse;
	public static bool shown_hint_intro;
	
	/// <summary>
	/// Hints run unless disabled, and forceTutorial overrides the disable flag.
	/// </summary>
	private static bool doingHints() {
		return(!Persistent.disableHints || Persistent.forceTutorial);
	}
	
	/// <summary>
	/// Counts ticks that passed validState; clearMe sets it back to 0, and so does showing the
	/// intro hint.
	/// </summary>
	static int script_frame_count;
	
	public static void fixedTick() {
		if(!LevelManager.playing) {
			return;
		}
		if(!validState()) {
			return;
		}
		
		// Copied once per tick so that the exit-area edge test below compares against the value
		// saved on the previous tick.
		inPickupArea = BoardingTriggers.inPickupArea;
		inExitArea = BoardingTriggers.inExitArea;
		
		if(DeleteTestStuff.current.isTutorial) {
			Game_Tutorial.fixedTick();
		}
		if(DeleteTestStuff.current.isRescue) {
			Game_Passenger.fixedTick();
		}
		if(DeleteTestStuff.current.isMissile) {
			Game_Missile.fixedTick();
		}
		if(DeleteTestStuff.current.isMissile) {
			Missile.fixedTick();
		}
		if(DeleteTestStuff.current.isSeaplane) {
			Game_Seaplane.fixedTick();
		}
		
		// When hints or intro hints are off, or the level has no intro text, shown_hint_intro is
		// set at once, so the intro can never fire later in the level.
		if(doingHints() && !Persistent.disableIntroHints) {
			if(DeleteTestStuff.current.doShowIntro && DeleteTestStuff.current.instructionText != string.Empty) {
				// Waits more than 60 ticks before showing the intro, then points the camera at the
				// level's intro targets and snaps it there with instantUpdate.
				if(script_frame_count > 60 && !shown_hint_intro) {
					Instructor.hideAllInstruction();
					Instructor.flashTimed(DeleteTestStuff.current.instructionText, 104, string.Empty);
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_intro_looktarg.transform;
					CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_intro_targpos.transform;
					CameraFollow2D.instantUpdate();
					
					shown_hint_intro = true;
					script_frame_count = 0;
				}
			}
			else {
				shown_hint_intro = true;
			}
		}
		else {
			shown_hint_intro = true;
		}
		
		if(canLand) {
			if(LevelManager.currentLevelID == 0 && ControlHandler.osplane_enabled) {
				// Edge detection: the reverse hint shows on the tick the plane leaves the exit
				// area, at most once per level, and only on level 0 with osplane_enabled.
				if(lastInExitArea && !inExitArea) {
					if(!shown_hint_reverse) {
						shown_hint_reverse = true;
						Instructor.flashIndefinite("Reverse if you overshoot", "throttle_down");
					}
				}
				// The hint stays up until the player selects reverse gear or brakes, and is then
				// hidden for the rest of the level.
				if(shown_hint_reverse && !hidden_hint_reverse) {
					if(ControlHandler.gear_forwards == false || ControlHandler.brakeDown) {
						Instructor.hideAllInstruction();
						hidden_hint_reverse = true;
					}
				}
			}
			
			float vel = Motorcycle_Controller.self.body.velocity.magnitude;
			// Stopped means a speed under 1 while on the ground; together with being inside the
			// exit area, this completes the level.
			bool stopped = (vel < 1 && Motorcycle_Controller.self.onGround);
			if(inExitArea && stopped) {
				LevelManager.LevelComplete();
			}
			// Updated only while canLand is true, so leaving the area before landing is allowed
			// cannot trigger the reverse hint.
			lastInExitArea = inExitArea;
		}
		
		script_frame_count ++;
	}
}
