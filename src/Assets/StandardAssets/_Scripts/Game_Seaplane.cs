/*
 * Runs a seaplane passenger level as a static state machine that steps from start through start2,
 * pinching, pickup, flight, unpinching and dropoff to finished, driven by fixedTick. Each
 * Game_Seaplane instance is one passenger: it adds itself to the shared cleanupList, walks to the
 * plane once boarding begins, hides itself and counts itself in numPassengersBoarded, then
 * reappears and walks away at the exit trigger. The static side and the instances share gState,
 * control_pinch_time (the moment the plane settled, used to stagger passengers by myId),
 * planeIsBackwards and the boarded counter, compared with maxPassengers to advance the level.
 * fixedTick must be called once per physics step from outside this class, and cleanUp must run
 * between levels to destroy passengers and reset every flag. Most static flags record one-shot
 * tutorial hints so each is shown and hidden at most once per level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Game_Seaplane : MonoBehaviour
{
    public enum charState
    {
        idle,
        waving,
        running,
        inside,
        exiting,
        gettingRope,
        doingRope,
        donesies,
    }

    public enum gameState
    {
        start,
        start2,
        pinching,
        pickup,
        flight,
        unpinching,
        dropoff,
        finished,
    }

    /// <summary>
    /// Length of delay() in fixedTick calls, not seconds; the countdown only advances while
    /// fixedTick gets past its guards.
    /// </summary>
    public const int standard_delay = 60;

    public static int numPassengersBoarded = 0;

    /// <summary>
    /// Countdown driven by the tail of fixedTick; -1 means idle, and the initial 0 reaches -1 on
    /// the first full call, raising firstFrameAfter once.
    /// </summary>
    static int control_frame_count = 0;
    /// <summary>
    /// Time.time at which the plane finished a pinch, or -1 when none is active; idle passengers
    /// start running and exiting passengers leave relative to this value.
    /// </summary>
    static float control_pinch_time = -1;
    /// <summary>
    /// True for exactly one fixedTick call: the call after the countdown reaches -1.
    /// </summary>
    static bool firstFrameAfter = false;

    /// <summary>
    /// Example: delay() sets 60 during a call, that call's tail lowers it to 59, and it reaches -1
    /// at the end of the 60th later call, so delayOver and firstFrameAfter first hold on the 61st.
    /// </summary>
    static bool delayOver { get { return control_frame_count == -1; } }
    static void delay() { control_frame_count = standard_delay; }
    static void delayLong() { control_frame_count = 120; }

    static bool shownWiggle = false;
    static bool shownBrake = false;
    static bool hiddenReBrake = false;
    static bool shownReThrottle = false;
    static bool shownPullup = false;
    static bool hiddenPullup = false;
    static bool shownCollect = false;
    static bool shownReBrake = false;
    static bool shownReverse = false;
    static bool hiddenReverse = false;
    static bool shownSlowDown = false;
    static bool hiddenSlowDown = false;
    static bool shownHintGoBack = false;

    /// <summary>
    /// Set when the skip hint for the current input mode has not yet been recorded in PlayerPrefs;
    /// shared by the pickup and dropoff phases.
    /// </summary>
    static bool altMesg = false;

    /// <summary>
    /// Each didSound flag makes its flap move and gear sound fire once per level; cleanUp clears
    /// them.
    /// </summary>
    static bool didSound1 = false;
    static bool didSound2 = false;
    static bool didSound3 = false;
    static bool didSound4 = false;

    /// <summary>
    /// Loaded from PlayerPrefs only when a level other than 0 starts, so a hint recorded during a
    /// level still counts as unseen until the next level.
    /// </summary>
    static bool shownWiggleForJoystickPickup = false;
    static bool shownWiggleForJoystickExit = false;
    static bool shownWiggleForTiltPickup = false;
    static bool shownWiggleForTiltExit = false;

    public static bool firstFrame = true;
    public static gameState _gState = gameState.start;
    /// <summary>
    /// Every assignment, even of the same value, raises firstFrame; because the state blocks in
    /// fixedTick run in order in one call, a state entered mid-call runs its first-frame block in
    /// that same call.
    /// </summary>
    public static gameState gState { get { return _gState; } set { _gState = value; firstFrame = true; } }

    /// <summary>
    /// Area flags from the previous call, compared with the current ones to spot the moment the
    /// plane leaves an area.
    /// </summary>
    static bool lastInPickupArea = false;
    static bool lastInExitArea = false;

    public static float triggerShowExit = -1;
    static bool doneEnding = false;


    /// <summary>
    /// Advances the level by one physics step; each state block runs in turn, so one call can enter
    /// several states in sequence, and the tail updates the countdown and edge flags.
    /// </summary>
    public static void fixedTick()
    {
        // Any guard below returns before the tail, so firstFrame stays raised and the countdown
        // pauses until all of them pass.
        if (DeleteTestStuff.current == null)
            return;
        if (!DeleteTestStuff.current.isSeaplane)
            return;
        if(Motorcycle_Controller.self == null)
            return;
        if (!LevelScript.shown_hint_intro)
            return;

        if (LevelManager.loading)
            return;
        if (!Motorcycle_Controller.goodToGo)
            return;

        // Editor-only shortcuts, checked every call while the key is held: V jumps the plane to
        // the pickup trigger and starts pinching; B jumps to the exit trigger and starts
        // unpinching unless LeftShift is held, in which case it only moves the plane.
        if (Persistent.inEditor)
        {
            if (Input.GetKey(KeyCode.V))
            {
                Instructor.hideAllInstruction();
                Motorcycle_Controller.self.transform.position = BoardingTriggers.pickupTrigger.transform.position + Vector3.up;
                BoardingTriggers.pickupTrigger.clearBeacons();
                gState = gameState.pinching;
            }
            if (Input.GetKey(KeyCode.B))
            {
                Instructor.hideAllInstruction();
                Motorcycle_Controller.self.transform.position = BoardingTriggers.exitTrigger.transform.position + Vector3.up * 0.5f + new Vector3(0.1f, 0, 0.1f);
                if (!Input.GetKey(KeyCode.LeftShift))
                {
                    BoardingTriggers.exitTrigger.clearBeacons();
                    gState = gameState.unpinching;
                }
            }
        }

        // Overshoot means the plane was in the target area on the previous call and is not now,
        // either before pickup or during flight.
        if (gState == gameState.start2 && lastInPickupArea && !BoardingTriggers.inPickupArea || //overshot pickup outwards
            gState == gameState.flight && lastInExitArea && !BoardingTriggers.inExitArea) //overshot exit outwards
        {
            // The reverse hint only appears in level 0 and only once.
            if (!shownReverse && LevelManager.currentLevelID == 0)
            {
                Instructor.flashIndefinite("Reverse if you overshoot!", "switch");
                ControlHandler.setForward(ControlHandler.gear_forwards);
                shownReverse = true;
            }
        }
        // The reverse hint is hidden as soon as the gear is out of forwards or the brake is
        // pressed, and then never again.
        if (shownReverse && !hiddenReverse) if (!ControlHandler.gear_forwards || ControlHandler.brakeDown)
            {
                Instructor.hideAllInstruction();
                hiddenReverse = true;
            }

        if (gState == gameState.start)
        {
            // Levels other than 0 skip the throttle tutorial and go straight to start2, whose
            // block then runs in this same call with firstFrame raised.
            if (LevelManager.currentLevelID != 0)
            {
                gState = gameState.start2;
                // These PlayerPrefs keys are written at pickup and dropoff, so each skip hint on
                // levels 2 and up stays until it has been shown once for that input mode.
                shownWiggleForJoystickPickup = PlayerPrefs.GetInt("shownWiggleForJoystickPickup", 0) > 0;
                shownWiggleForJoystickExit = PlayerPrefs.GetInt("shownWiggleForJoystickExit", 0) > 0;
                shownWiggleForTiltPickup = PlayerPrefs.GetInt("shownWiggleForTiltPickup", 0) > 0;
                shownWiggleForTiltExit = PlayerPrefs.GetInt("shownWiggleForTiltExit", 0) > 0;

            }
            else
            {
                if (firstFrame)
                {
                    // In freeplay the exit trigger is hidden, since start2 completes the level at
                    // the pickup area instead.
                    if (LevelManager.isFreeplay)
                    {
                        BoardingTriggers.exitTrigger.gameObject.SetActive(false);
                    }
                    ControlHandler.resetJoysticks();
                    Instructor.flashIndefinite("Throttle up to the boarding area...", "throttle_up");

                    ControlHandler.self.throttleStick.gameObject.SetActive(true);

                    // Points the camera at the level's intro transforms and snaps to them at once
                    // rather than easing over.
                    CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_intro_targpos.transform;
                    CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_intro_looktarg.transform;
                    CameraFollow2D.instantUpdate();

                    delay();
                }
                if (delayOver)
                {
                    // Level 0 only leaves start once the delay has run out and the throttle is
                    // above 0.44.
                    if (ControlHandler.throttleAmount > 0.44f)
                    {
                        Instructor.hideAllInstruction();
                        gState = gameState.start2;
                    }
                }
            }
        }
        if (gState == gameState.start2)
        {
            if (firstFrame)
            {
                delay();
            }
            // firstFrameAfter makes the wind warning fire once, when the start2 delay ends, and
            // only on levels 2 and up that have a wind point.
            if (firstFrameAfter)
            {
                if (LevelManager.currentLevelID >= 2) if(AirportManager.currentWindPoint != null)
                    {
                        Persistent.Toast(TT.red("Caution: ") + "windy weather!");
                    }
            }
            if (delayOver)
            {
                // Speed under 1 counts as stopped; both arrival checks in this class use this
                // test.
                float curSpeed = Motorcycle_Controller.self.body.velocity.magnitude;
                bool slowedDown = curSpeed < 1;

                // Level 0 shows the brake hint once, when the plane gets within 10 units of the
                // pickup trigger.
                if (LevelManager.currentLevelID == 0) if (!shownBrake)
                        {
                            float distanceToGoal = (Motorcycle_Controller.self.transform.position - BoardingTriggers.pickupTrigger.transform.position).magnitude;
                            if (distanceToGoal < 10.0f)
                            {
                                Instructor.flash("Brake to slow down...", "brake");
                                shownBrake = true;
                            }
                        }
                // On levels 0 and 1, straying more than 50 units from the pickup trigger shows a
                // timed hint once and turns the radar on.
                if (LevelManager.currentLevelID < 2) if (!shownHintGoBack)
                    {
                        float distanceToGoal = (Motorcycle_Controller.self.transform.position - BoardingTriggers.pickupTrigger.transform.position).magnitude;
                        if (distanceToGoal > 50.0f)
                        {
                            shownHintGoBack = true;
                            Instructor.flashTimed("Go back for the passengers!", 180, "radar");
                            if (MooHud.self.radar_quad != null)
                                MooHud.self.radar_quad.SetActive(true);
                        }
                    }

                if (BoardingTriggers.inExitArea)
                {
                    Instructor.flash("Nice try... get the passengers!", "radar");
                }
                if (!BoardingTriggers.inPickupArea && ControlHandler.brakeDown)
                {
                    Instructor.hideAllInstruction();
                }

                // Arrival needs both being inside the pickup area and being nearly stopped;
                // freeplay ends the level here, and any other mode begins pinching the plane into
                // place.
                if (BoardingTriggers.inPickupArea && slowedDown)
                {
                    Instructor.hideAllInstruction();
                    if (LevelManager.isFreeplay)
                    {
                        LevelManager.LevelComplete();
                        gState = gameState.finished;
                    }
                    else
                    {
                        gState = gameState.pinching;
                        if(AirportManager.currentDropPoint != null)
                            AirportManager.currentDropPoint.gameObject.SetActive(false);
                        BoardingTriggers.pickupTrigger.clearBeacons();
                        MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
                    }
                }

            }
        }
        // Each call zeroes the joysticks and pulls the plane toward the pickup trigger until
        // pinchTowardsTrigger reports it aligned and close.
        if (gState == gameState.pinching)
        {
            ControlHandler.resetJoysticks();
            bool result = pinchTowardsTrigger(BoardingTriggers.pickupTrigger.gameObject, Motorcycle_Controller.self.body);
            if (result)
            {
                gState = gameState.pickup;
                MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);

                // Stamping the settle time is what lets idle passengers begin running, each 0.8 s
                // after the one before.
                control_pinch_time = Time.time;

                // planeIsBackwards was set by the pinchTowardsTrigger call just above, so the
                // camera goes to the side where the door faces.
                if (planeIsBackwards)
                {
                    CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camtargPosRight.transform;
                }
                else
                {
                    CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosLeft.transform;
                }
            }

        }
        if (gState == gameState.pickup)
        {

            // The flap and gear-up sound fire once, 1.84 s after the plane settled.
            if (!didSound1) if (Time.time > control_pinch_time + 1.84f)
                {
                    didSound1 = true;
                    Motorcycle_Controller.self.flap_targ = -90;
                    SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 200 * 0.0014208f);
                }

            // altMesg is recomputed only when the pickup delay ends; until then it keeps whatever
            // value it had before.
            if (firstFrameAfter)
            {
                altMesg = false;
                if (!shownWiggleForJoystickPickup)
                    if (!ControlHandler.tilt_enabled)
                        altMesg = true;
                if (!shownWiggleForTiltPickup)
                    if (ControlHandler.tilt_enabled)
                        altMesg = true;

            }
            // Level 1 always shows the skip hint, levels 2 and up show it only while altMesg
            // holds, and every other case shows the boarding message; the HUD quads are hidden in
            // both branches.
            if (LevelManager.currentLevelID == 1 ||
                (LevelManager.currentLevelID >= 2 && altMesg))
            {
                if (MooHud.self.radar_quad != null)
                    MooHud.self.radar_quad.SetActive(false);
                if (MooHud.self.velo_quad != null)
                    MooHud.self.velo_quad.SetActive(false);
                if (MooHud.self.altimeter_quad != null)
                    MooHud.self.altimeter_quad.SetActive(false);

                if (ControlHandler.tilt_enabled == true)
                {
                    Instructor.flash("Tilt to Skip!", string.Empty);
                    // Recorded at once, but the in-memory flags are only reloaded at the next
                    // level start, so the hint keeps showing for the rest of this pickup.
                    PlayerPrefs.SetInt("shownWiggleForTiltPickup", 1);
                }
                else
                {
                    Instructor.flash("Move Joystick to Skip!", "joystick_sideways");
                    PlayerPrefs.SetInt("shownWiggleForJoystickPickup", 1);
                }
            }
            else
            {
                Instructor.flash("Passengers are boarding!", string.Empty);
                if (MooHud.self.radar_quad != null)
                    MooHud.self.radar_quad.SetActive(false);
                if (MooHud.self.velo_quad != null)
                    MooHud.self.velo_quad.SetActive(false);
                if (MooHud.self.altimeter_quad != null)
                    MooHud.self.altimeter_quad.SetActive(false);
            }

            // The throttle is reset and the pull toward the trigger continues every call so the
            // plane stays held while passengers walk aboard.
            ControlHandler.self.throttleStick.reset();
            pinchTowardsTrigger(BoardingTriggers.pickupTrigger.gameObject, Motorcycle_Controller.self.body);

            // Passengers on levels other than 0 start inactive (see Start) and are shown only now;
            // controls are hidden and a delay starts before the skip input is accepted.
            if (firstFrame)
            {
                foreach (Game_Seaplane g in cleanupList)
                {
                    g.gameObject.SetActive(true);
                }
                ControlHandler.resetJoysticks();
                ControlHandler.hideControls(true);
                delay();

            }
            if (delayOver)
            {
                // After the delay, non-tilt players on levels other than 0 get the joystick back,
                // which is needed for the skip input below.
                if (!ControlHandler.tilt_enabled) if (LevelManager.currentLevelID != 0)
                        ControlHandler.self.joystick.gameObject.SetActive(true);
                if (LevelManager.currentLevelID > 0)
                {
                    // The skip needs the stick pushed right past 0.74 or forward past 0.8, and
                    // only on levels above 0.
                    if (ControlHandler.horzAmount > 0.74f || ControlHandler.vertAmount > 0.8f)
                    {
                        foreach (Game_Seaplane g in cleanupList)
                        {
                            g.myState = charState.inside;
                            g.stickToPlane();
                        }
                        // stickToPlane adds one per call, even for passengers already inside, so
                        // the count is set outright to make it equal the list size.
                        numPassengersBoarded = maxPassengers;
                    }
                }
            }

            // With an empty cleanupList both sides are 0, so pickup ends on its first call; the
            // counter is zeroed so dropoff can reuse it to count passengers leaving.
            if (numPassengersBoarded == maxPassengers)
            {
                Instructor.hideAllInstruction();
                ControlHandler.showControls(true);
                gState = gameState.flight;
                numPassengersBoarded = 0;
                MooHud.showGameStuff(true);
                MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject);

                if (!didSound2)
                {
                    didSound2 = true;
                    Motorcycle_Controller.self.flap_targ = 0;
                    SoundHandler.playClip(SoundHandler.self.clip_gear_down, true, 200 * 0.0014208f);
                }
            }

        }
        if (gState == gameState.flight)
        {
            // Clearing the settle time each call stops any passenger still idle from starting to
            // run while the plane is away.
            control_pinch_time = -1;
            if (firstFrame)
            {
                delay();
            }
            if (LevelManager.currentLevelID == 0)
            {
                if (!shownReThrottle)
                {
                    shownReThrottle = true;
                    Instructor.flash("Throttle to max speed!", "throttle_up");
                }
                // The throttle hint is hidden once the stick is pushed right past 0.74, but only
                // before the take-off and brake hints have appeared.
                if (shownReThrottle && !shownPullup) if (!shownBrake) if (ControlHandler.horzAmount > 0.74f)
                        {
                            Instructor.hideAllInstruction();
                        }
                // The take-off hint appears once the engine passes 60 percent, with the joystick
                // shown for non-tilt players.
                if (!shownPullup)
                    if (Motorcycle_Controller.self.enginePercent > 0.6f)
                    {
                        if (ControlHandler.tilt_enabled)
                        {
                            Instructor.flashIndefinite("Tilt back to take off", "tiltback");
                        }
                        else
                        {
                            Instructor.flashIndefinite("Pull back the stick to take off!", "joystick_up");
                            ControlHandler.self.joystick.gameObject.SetActive(true);
                        }
                        shownPullup = true;
                    }
                // The take-off hint is hidden only when the down input is held and the stick's
                // vertical value passes 0.5.
                if (shownPullup && !hiddenPullup)
                    if (ControlHandler.downDown)
                        if (ControlHandler.vertAmount > 0.5f)
                        {
                            hiddenPullup = true;
                            Instructor.hideAllInstruction();
                        }
                if (hiddenPullup && !shownCollect)
                    if (Motorcycle_Controller.altitude > 2)
                    {
                        shownCollect = true;
                        Instructor.flash("Hit every waypoint for a bonus!", "radar");
                    }
                // The brake hint shows once the plane is back on the water after has_been_high is
                // set, and is hidden by the first brake press on water.
                if (Motorcycle_Controller.self.onWater &&
                    Motorcycle_Controller.self.has_been_high &&
                    Motorcycle_Controller.self.onWater) if(!shownReBrake)
                    {
                        Instructor.flash("Brake to slow down!", "brake");
                        shownReBrake = true;
                    }
                if (shownReBrake && !hiddenReBrake)
                    if (Motorcycle_Controller.self.onWater)
                        if (ControlHandler.brakeDown)
                        {
                           
                            Instructor.hideAllInstruction();
                            hiddenReBrake = true;
                        }
                // Within 50 units of the exit trigger the slow-down hint is shown if the throttle
                // is at 0.4 or more; otherwise both flags are set so it never appears.
                if (!shownSlowDown)
                {
                   float distanceToGoal = (Motorcycle_Controller.self.transform.position-BoardingTriggers.exitTrigger.transform.position).magnitude;
                    if (distanceToGoal < 50.0f)
                    {
                        if (ControlHandler.throttleAmount >= 0.4f)
                        {
                            shownSlowDown = true;

                            Instructor.flashIndefinite("Start slowing down!", "throttle_down");
                            ControlHandler.self.throttleStick.gameObject.SetActive(true);
                        }
                        else
                        {
                            shownSlowDown = true;
                            hiddenSlowDown = true;
                        }
                    }
                }
                else if (!hiddenSlowDown)
                {
                    if (ControlHandler.throttleAmount < 0.4f)
                    {
                        Instructor.hideAllInstruction();
                        hiddenSlowDown = true;
                    }
                    
                }

            }

                // This speed check runs on every level, not only in the tutorial.
                float curSpeed = Motorcycle_Controller.self.body.velocity.magnitude;
                bool slowedDown = curSpeed < 1;

            // Landing at the exit needs both being in the exit area and speed under 1, mirroring
            // the pickup test.
            if (BoardingTriggers.inExitArea && slowedDown)
            {
                Instructor.hideAllInstruction();
                gState = gameState.unpinching;
                BoardingTriggers.exitTrigger.clearBeacons();
                MeshRadar.removeTarget(BoardingTriggers.exitTrigger.gameObject);
            }
        }
        // Same pinch as before boarding but toward the exit trigger; once settled, passengers are
        // shown at the exit and set to leave one after another.
        if (gState == gameState.unpinching)
        {
            ControlHandler.resetJoysticks();
            bool result = pinchTowardsTrigger(BoardingTriggers.exitTrigger.gameObject, Motorcycle_Controller.self.body);
            if (result)
            {
                gState = gameState.dropoff;
                MooHud.showGameStuff(true);
                MeshRadar.removeTarget(BoardingTriggers.exitTrigger.gameObject);

                // New settle time; exiting passengers wait myId * 0.8 s after it before walking.
                control_pinch_time = Time.time;

                if(MooHud.self.radar_quad != null)
                    MooHud.self.radar_quad.SetActive(false);
                if(MooHud.self.velo_quad != null)
                    MooHud.self.velo_quad.SetActive(false);
                if(MooHud.self.altimeter_quad != null)
                    MooHud.self.altimeter_quad.SetActive(false);

                if (!didSound3)
                {
                    didSound3 = true;
                    Motorcycle_Controller.self.flap_targ = -90;
                    SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 200 * 0.0014208f);
                }

                if (planeIsBackwards)
                {
                    CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camtargPosRight.transform;
                }
                else
                {
                    CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosLeft.transform;
                }

                // Every passenger is switched to exiting and placed beside the door, whether or
                // not it had actually boarded.
                foreach (Game_Seaplane g in cleanupList)
                {
                    g.myState = charState.exiting;
                    g.unparent();
                }
            }

        }
        if (gState == gameState.dropoff)
        {
            // Flaps return and the gear-down sound plays once, 4.4 s after the plane settled at
            // the exit.
            if (!didSound4) if (Time.time > control_pinch_time + 4.4f)
                {
                    didSound4 = true;
                    Motorcycle_Controller.self.flap_targ = 0;
                    SoundHandler.playClip(SoundHandler.self.clip_gear_down, true, 200 * 0.0014208f);
                }

            // The plane is held at the exit trigger for the whole dropoff.
            pinchTowardsTrigger(BoardingTriggers.exitTrigger.gameObject, Motorcycle_Controller.self.body);

            // altMesg is cleared here and only set again when the dropoff delay ends, so the skip
            // hint waits for the delay.
            if (firstFrame)
            {
                altMesg = false;
                ControlHandler.resetJoysticks();
                ControlHandler.hideControls(true);
                delay();

            }
            if (delayOver)
            {
                if (!ControlHandler.tilt_enabled) if (LevelManager.currentLevelID != 0)
                        ControlHandler.self.joystick.gameObject.SetActive(true);
            }
            if (firstFrameAfter)
            {
                if (!shownWiggleForJoystickExit)
                    if (!ControlHandler.tilt_enabled)
                        altMesg = true;
                if (!shownWiggleForTiltExit)
                    if (ControlHandler.tilt_enabled)
                        altMesg = true;

            }
            // Same rule as at pickup: level 1 always, levels 2 and up only while altMesg holds;
            // level 0 gets no skip hint here.
            if (LevelManager.currentLevelID == 1 ||
                (LevelManager.currentLevelID >= 2 && altMesg))
            {
                if (ControlHandler.tilt_enabled == true)
                {
                    Instructor.flash("Tilt to skip!", string.Empty);
                    PlayerPrefs.SetInt("shownWiggleForTiltExit", 1);
                }
                else
                {
                    Instructor.flash("Move Joystick to Skip!", "joystick_sideways");
                    PlayerPrefs.SetInt("shownWiggleForJoystickExit", 1);
                }
            }

            // Levels 1 and up can end the dropoff with the same stick thresholds used to skip
            // boarding.
            bool shortcut = (LevelManager.currentLevelID >= 1) &&
                (ControlHandler.horzAmount > 0.74f || ControlHandler.vertAmount > 0.8f);

            // numPassengersBoarded was zeroed on entering flight, so here it counts passengers
            // that have walked more than 1 unit away; an empty list finishes at once.
            if (numPassengersBoarded == maxPassengers || shortcut)
            {
                gState = gameState.finished;
                LevelManager.LevelComplete();
            }
        }

        // firstFrameAfter is cleared first and set only on the call where the countdown crosses
        // from 0 to -1, so it holds for exactly the next call.
        firstFrameAfter = false;
        if (control_frame_count > -1)
        {
            control_frame_count--;
            if (control_frame_count == -1)
                firstFrameAfter = true;
        }
        firstFrame = false;
        // Stored after all state logic so the overshoot test compares this call's area with the
        // next call's.
        lastInPickupArea = BoardingTriggers.inPickupArea;
        lastInExitArea = BoardingTriggers.inExitArea;
        
    }



    /// <summary>
    /// Resets the level between runs: destroys every passenger object, empties the list and
    /// restores every static flag and counter to its start value.
    /// </summary>
    public static void cleanUp()
    {
        // Raised directly, and again through the gState setter below, so the start block treats
        // the next call as its first.
        firstFrame = true;
        for (int f = 0; f < cleanupList.Count; f++)
        {
            if (cleanupList[f] != null)
            {
                Destroy(cleanupList[f].gameObject);
            }
        }
        cleanupList.Clear();
        numLifted = 0;

        triggerShowExit = -1;
        doneEnding = false;

   
        firstFrameAfter= false;
        // -1 leaves the countdown idle, so delayOver holds until the next delay() call.
        control_frame_count = -1;

        gState = gameState.start;

        numPassengersBoarded = 0;
        control_pinch_time = -1;

        shownWiggle = false;
        shownBrake = false;
        hiddenReBrake= false;
        shownReThrottle= false;
        shownPullup= false;
        hiddenPullup= false;
        shownCollect= false;
        shownReBrake = false;
        shownReverse = false;
        hiddenReverse = false;
        lastInPickupArea = false;
        lastInExitArea = false;

        shownSlowDown = false;
        hiddenSlowDown = false;
        // The four shownWiggleFor flags are not reset here; they are reread from PlayerPrefs when
        // a level other than 0 starts.
        shownHintGoBack = false;

        altMesg = false;

        didSound1 = false;
        didSound2 = false;
        didSound3 = false;
        didSound4 = false;


    }

    charState _myState = charState.idle;
    /// <summary>
    /// The setter raises animDirty so Update replays this state's animation; code that writes
    /// _myState directly bypasses that.
    /// </summary>
    public charState myState { get { return _myState; }  set { animDirty = true; _myState = value; } }


    public bool waterBound;
    /// <summary>
    /// Counts every list entry, including ones whose objects have since been destroyed.
    /// </summary>
    public static int maxPassengers { get { return cleanupList.Count; } }
    /// <summary>
    /// Outside rescue levels, or with no current DeleteTestStuff, this is 0; otherwise it counts
    /// non-null passengers in either rope state.
    /// </summary>
    public static int numHangersOn
    {
        get
        {
            int soFar = 0;
            if(DeleteTestStuff.current != null)
            if (DeleteTestStuff.current.isRescue)
            {
                foreach (Game_Seaplane gs in Game_Seaplane.cleanupList)
                {
                    if (gs != null)
                    {
                        if (gs.myState == charState.gettingRope ||
                            gs.myState == charState.doingRope)
                            soFar++;
                    }
                }
            }
            return soFar;
        }
    }
    /// <summary>
    /// Same count as numHangersOn plus passengers in the running state.
    /// </summary>
    public static int numHangersOnOrWalkers
    {
        get
        {
            int soFar = 0;
            if (DeleteTestStuff.current != null)
                if (DeleteTestStuff.current.isRescue)
                {
                    foreach (Game_Seaplane gs in Game_Seaplane.cleanupList)
                    {
                        if (gs != null)
                        {
                            if (gs.myState == charState.gettingRope ||
                                gs.myState == charState.doingRope ||
                                gs.myState == charState.running)
                                soFar++;
                        }
                    }
                }
            return soFar;
        }
    }
    bool animDirty = false;
    public static List<Game_Seaplane> cleanupList = new List<Game_Seaplane>();

    public static void createParachuters(int timeoutTime)
    {
    }

    bool unregistered = false;
    bool didStopWaving = false;
    public int myId = 0;
    bool stuckToPlane = false;
    bool doingWalking = false;
    bool lastWalking = false;

    /// <summary>
    /// -1 is used as the not-set value for these timers; myWaitDelay stays -1 until a passenger has
    /// to queue.
    /// </summary>
    float ropeAnimTime = -1.0f;
    float ropeHeightOffset = 0.0f;

    float myWaitDelay = -1.0f;

    public float willingDistance = 1.5f;

    public static int numLifted = 0;

    public static void attemptDrop()
    {
    }

    /// <summary>
    /// Set by each pinchTowardsTrigger call: true when the plane is closer to facing opposite the
    /// trigger; the camera side and passenger positions read it.
    /// </summary>
    public static bool planeIsBackwards = false;
    /// <summary>
    /// Folds an angle into the range -180 to 180 by whole turns, e.g. 270 becomes -90 and -190
    /// becomes 170.
    /// </summary>
    static float normalisedRotation(float inRotation) {
        float nrm = inRotation;
        while (nrm < -180) nrm += 360;
        while (nrm > 180) nrm -= 360;
        return nrm;
    }


	/// <summary>
	/// Applies one step of pull toward a trigger and reports whether the plane is docked; the plane
	/// may line up either with the trigger's facing or opposite it, whichever is nearer. Callers
	/// keep calling it each physics step, and it returns true only once heading is within about 1
	/// to 2 degrees and horizontal distance to the door point is under 0.1.
	/// </summary>
	public static bool pinchTowardsTrigger(GameObject inTrigger, Rigidbody planeBody){
        float goalYaw = normalisedRotation(inTrigger.transform.eulerAngles.y);
        float planeYaw = normalisedRotation(planeBody.transform.eulerAngles.y);
		// Signed heading error of the plane from the trigger, normalised, e.g. plane 10 and
		// trigger 350 gives 20.
		float difference = normalisedRotation(planeYaw-goalYaw);

        float differenceSent = 0;
        bool isRight = true;
        float goalFacing = goalYaw;

        // Errors beyond 90 degrees aim for the reversed heading: d = 170 gives 170 - 180 = -10,
        // flipped to 10; d = -170 gives -10; within 90 the error is simply negated, so d = 30
        // gives -30.
        if(Mathf.Abs(difference) > 90) {
			isRight = false;
            differenceSent = Mathf.Abs(difference) - 180;
            if (difference > 0)
                differenceSent *= -1;
        }else{
            isRight = true;
            differenceSent = -difference;
		}
        planeIsBackwards = !isRight;

		//we need to adjust angle as quickly as possible, and if we're close to the right angle then linear slow down
        planeBody.angularVelocity += Quaternion.identity * (Vector3.up * (differenceSent*0.01f) * 1);

		//now set position

		bool passengersDoorOpenForExit = false;
		// Docking needs under 1 degree of error when facing the trigger's way, or over 178 degrees
		// when reversed.
		if(isRight) {
            passengersDoorOpenForExit = Mathf.Abs(difference) < 1;
		}
		if(!isRight) {
            passengersDoorOpenForExit = Mathf.Abs(difference) > 178;
		}


		// The target point sits 0.15 along the trigger's forward, or 0.15 behind it when reversed.
		Vector3 goalPosition = inTrigger.transform.position;
		if(isRight){
			goalPosition += inTrigger.transform.forward * 0.15f;
		}else{
			goalPosition += inTrigger.transform.forward * -0.15f;
		}

		Vector3 locationDifference = goalPosition-planeBody.transform.position;
		// Height is dropped so the spring force acts only in the horizontal plane.
		locationDifference.y = 0;
        // A spring-like pull of 1.9 times the offset, raised to 7.8 in total when
        // Persistent.disableHints is set.
        planeBody.AddForce(locationDifference * 1.9f);
        if (Persistent.disableHints)
        {
            planeBody.AddForce(locationDifference * 5.9f);
        }
		return passengersDoorOpenForExit && locationDifference.magnitude < 0.1f;
	}


	// Use this for initialization
	public void Start ()
	{
		// Keeps each passenger in the shared list once; on levels other than 0 it starts hidden
		// until pickup's first frame turns it back on.
		if(cleanupList.IndexOf(this) == -1){
			cleanupList.Add(this);
            if(LevelManager.currentLevelID != 0)
                gameObject.SetActive(false);
		}

        // Forces the idle branch of Update to set the waving speed on its first run.
        animDirty = true;
	
	}

    /// <summary>
    /// Boards this passenger: hides it and adds one to the shared count that pickup compares with
    /// maxPassengers; the stuck flag makes queued passengers stop treating it as an obstacle.
    /// </summary>
    void stickToPlane() {
        gameObject.SetActive(false);
        myState = charState.inside;
        numPassengersBoarded++;
        stuckToPlane = true;
    }

    /// <summary>
    /// Shows the passenger 0.67 above the exit trigger, shifted 0.1 along the plane's right axis,
    /// to the opposite side when the plane is reversed, and sets it leaving.
    /// </summary>
    void unparent() {
        gameObject.SetActive(true);
        transform.position = BoardingTriggers.exitTrigger.transform.position + Vector3.up * 0.67f;
        if (planeIsBackwards)
            transform.position += Motorcycle_Controller.self.transform.right * 0.1f;
        else
            transform.position += Motorcycle_Controller.self.transform.right * -0.1f;


        myState = charState.exiting;
        stuckToPlane = false;
    }
	// Update is called once per frame
	public void Update () {
        // Same level guards as fixedTick; passengers only act while the level is playing.
        if (DeleteTestStuff.current == null)
            return;
        if (!DeleteTestStuff.current.isSeaplane)
            return;

        if (Motorcycle_Controller.self == null)
            return;

		if (LevelManager.playing)
        if(Motorcycle_Controller.self != null)
		{

			if (_myState == charState.idle)
			{
                // Each passenger gets its own waving speed between 0.74 and 1.14 the first time it
                // is idle after a state change.
                if(animDirty){
                    animation["WavingHelp"].speed = 0.74f+UnityEngine.Random.value*0.4f;
                    animDirty = false;
                }
				// Turns to face the plane horizontally, keeping the passenger upright.
				Vector3 lookAtPoint = new Vector3 (Motorcycle_Controller.self.transform.position.x, transform.position.y, Motorcycle_Controller.self.transform.position.z);
				transform.LookAt (lookAtPoint);

				float altitudeDifference = Mathf.Abs (Motorcycle_Controller.self.transform.position.y - transform.position.y);
                // Starts running myId * 0.8 s after the plane settles, e.g. myId 2 starts 1.6 s
                // later; the field is set directly, so animDirty stays clear and the walk
                // animation starts through the walking edge check below.
                if (control_pinch_time != -1)
                    if(Time.time > control_pinch_time + myId*0.80f)
					{
                        _myState = charState.running;
                        doingWalking = true;
					}
                
			}


    

                if (_myState == charState.running)
                {
                    if (animDirty)
                    {
                        animDirty = false;
                        animation.Play("walk");
                    }

                    bool stopWalking = false;

                    // Queueing: a passenger closer than 0.1 to one with a lower myId that has not
                    // boarded yet slows down for the next 0.1 s.
                    foreach (Game_Seaplane gs in Game_Seaplane.cleanupList)
                    {
                        float pieceDist = (this.transform.position - gs.transform.position).magnitude;
                        if (pieceDist < 0.1f && gs.myId < this.myId)
                            if (!gs.stuckToPlane)
                            {
                                stopWalking = true;
                            }
                    }
                    if (stopWalking)
                    {
                        myWaitDelay = Time.time + 0.1f;
                    }
                    else
                    {
                        doingWalking = true;
                    }
                    if (doingWalking && !lastWalking)
                    {
                        animation.Play("walk");

                    }
                    else if (!doingWalking && lastWalking)
                    {
                        animation.Play("idle");
                    }

                    // Normal speed is 1.4, dropped to 0.75 while queued; movement is 0.1 times
                    // that per second along the facing direction.
                    float walkSpeed = 1.4f;
                    if ((myWaitDelay != -1) && Time.time < myWaitDelay)
                    {
                        walkSpeed = 0.75f;
                    }

                    Vector3 differenceVec = (Motorcycle_Controller.self.transform.position - transform.position);
                    differenceVec.Scale(new Vector3(1, 0, 1));
                    float lateralDist = differenceVec.magnitude;

                    float tempY = transform.position.y;
                    transform.position = new Vector3(transform.position.x, tempY, transform.position.z);
                    transform.position += transform.forward * Time.deltaTime * 0.1f * walkSpeed;

                    doingWalking = true;

                    // Aims at a point 0.184 behind the plane's centre along its forward axis, at
                    // the passenger's own height.
                    Vector3 lookAtPoint = (Motorcycle_Controller.self.transform.position - Motorcycle_Controller.self.transform.forward * 0.184f);
                    transform.LookAt(new Vector3(lookAtPoint.x, transform.position.y, lookAtPoint.z));
                    // Within 0.3 horizontally the passenger also climbs at the walking rate, and
                    // within 0.2 it boards.
                    if (lateralDist < 0.3f)
                    {
                        transform.position += Vector3.up * Time.deltaTime * 0.1f * walkSpeed;
                    }
                    if (lateralDist < 0.20f)
                    {
                        stickToPlane();
                    }

                    lastWalking = doingWalking;
                
                }


				// Leaving passengers wait their myId * 0.8 s turn after the exit settle time
				// before walking.
				if (_myState == charState.exiting)
				{

					bool stillDelay = false;
                    if (control_pinch_time != -1)
                        if (Time.time < control_pinch_time + myId * 0.8f)
                            stillDelay = true;

					if(!stillDelay){
						if(animDirty){
                            animDirty = false;
						animation.Play("walk");
						}
						Vector3 differenceVec = (Motorcycle_Controller.self.transform.position - transform.position);
						differenceVec.Scale (new Vector3(1,0,1));
						float lateralDist = differenceVec.magnitude;

						transform.position += transform.forward * Time.deltaTime * 0.1f;

						doingWalking = true;

						// Aims 1.4 to the plane's side, mirrored when the plane is reversed, so
						// passengers walk away from the door rather than toward the plane.
						Vector3 lookAtPoint = (Motorcycle_Controller.self.transform.position - Motorcycle_Controller.self.transform.forward * 0.184f);
                        if (planeIsBackwards)
                            lookAtPoint += Motorcycle_Controller.self.transform.right * 1.4f;
                        else
                            lookAtPoint += Motorcycle_Controller.self.transform.right * -1.4f;
						transform.LookAt(new Vector3(lookAtPoint.x,transform.position.y,lookAtPoint.z));

						if (doingWalking && !lastWalking) {
						animation.Play("walk");

						} else if (!doingWalking && lastWalking) {
						animation.Play("idle");
						}
						
						// Descends at walking rate while more than 0.51 above the exit trigger,
						// starting from the 0.67 set by unparent.
						if (transform.position.y > BoardingTriggers.exitTrigger.transform.position.y + 0.51f)
						{
							transform.position -= Vector3.up * Time.deltaTime  *0.1f;
						}
						// Once more than 1 unit away horizontally the passenger counts toward
						// dropoff completion; donesies has no branch here, so it then stops
						// moving.
						if (lateralDist > 1)
						{
							numPassengersBoarded++;
							myState = charState.donesies;
						}
						lastWalking = doingWalking;
					}
				}
				
			}

		}

    /// <summary>
    /// Removes this object from the radar on the first call only; later calls do nothing.
    /// </summary>
    void unRegister() { 
        if (!unregistered) { unregistered = true; MeshRadar.removeTarget(this.gameObject); }
    }
}
