/*
 * Runs the missile mode of a level through static state, and also acts as a target component whose
 * health triggers an explosion. fixedTick runs once per fixed step. It hides the exit trigger
 * once, updates the target display, handles the launch button through checkMissile, and gives a
 * one-time fire hint near the midpoint. preShowEnd arms a countdown that ends in showEnd, which
 * opens the exit and allows landing. cleanup resets all static fields so that a new level starts
 * with no pending missiles, running timers or shown hints.
 */
using UnityEngine;

public class Game_Missile : MonoBehaviour {
    public Game_Missile()
    {
    }

    /// <summary>
    /// Goes up by one for each missile fired; a new pair is launched only while this is zero.
    /// </summary>
    public static int numPendingMissiles; // num being fired
    /// <summary>
    /// Reload countdown in fixed steps; -1 means ready.
    /// </summary>
    static int missileTimer = -1;


    static bool last_closeEnough;
    static bool shownFireHint;
    static bool hiddenStuff;
    /// <summary>
    /// Countdown in fixed steps to showEnd; -1 means idle.
    /// </summary>
    static int endTimer = -1;
    static public void cleanup()
    {

        numPendingMissiles = 0;
        missileTimer = -1;
        last_closeEnough = false;
        shownFireHint = false;
        hiddenStuff = false;
        endTimer = -1;
    }

    static public void fixedTick()
    {
        if (DeleteTestStuff.current == null || !DeleteTestStuff.current.isMissile || Motorcycle_Controller.self == null)
        {
            return;
        }

        if (LevelScript.validState())
        {
            // showEnd runs on the step the timer reaches -1, e.g. the 44 set by preShowEnd fires
            // after 45 steps.
            if (endTimer > -1)
            {
                endTimer--;
                if (endTimer == -1)
                    showEnd();
            }

            // Done once per level; the exit trigger stays hidden until showEnd activates it again.
            if (!hiddenStuff)
            {
                hiddenStuff = true;
                BoardingTriggers.exitTrigger.gameObject.SetActive(false);
            }


            TargetDisplay.showTargets(Motorcycle_Controller.self.gameObject, Motorcycle_Controller.self.transform.forward, Motorcycle_Controller.self.transform.up * -1);

            checkMissile();

            // The hint appears only before any target has exploded, and only on the step the
            // player first comes within 14 units of the midpoint. closeEnough must be true while
            // the previous step's value was false.
            if (!shownFireHint && TargetLocator.numTargsExploded() == 0)
            {
                bool closeEnough = (Motorcycle_Controller.self.transform.position - AirportManager.currentMidPoint.transform.position).magnitude < 14;
                if (closeEnough && !last_closeEnough)
                {
                    Motorcycle_Controller.self.transform.LookAt(AirportManager.currentMidPoint.transform);
                    if (DeleteTestStuff.showTutorial)
                    {
                        Instructor.flashTimed("Shake or tap to fire!", 60);
                        ControlHandler.self.throttleStick.pushup(true);
                    }
                    shownFireHint = true;
                }
                last_closeEnough = closeEnough;
            }

        }
    }

    static void checkMissile()
    {
        // Decrementing before the button check means that after firing at 40, the next pair can
        // launch 41 steps later.
        if (missileTimer > -1)
        {
            missileTimer--;
        }

        if (ControlHandler.launchButtonPushed())
        {
            if (missileTimer == -1)
            {
                // Fires one missile to each side; the signs 1 and -1 put them on the right and the
                // left.
                if (numPendingMissiles == 0)
                {
                    fireMissile(1);
                    fireMissile(-1);
                }
                else if (!Instructor.isBusy)
                {
                    Persistent.Toast("Wait ...");
                }
            }
            else
            {
                if (!Instructor.isBusy)
                {
                    Persistent.Toast("Reloading...");
                }
            }

        }
    }

    static void fireMissile(float inSign)
    {

        // Below this altitude nothing launches and the timer is left unchanged, so the player can
        // try again on the next step.
        if (Motorcycle_Controller.altitude < 0.24816f)
        {
            Persistent.Toast("Too low!");
            return;
        }

        missileTimer = 40;
        GameObject missileObject = PoolManager.make("missile");

        Missile missile = missileObject.GetComponent<Missile>();
        // Spawns 0.24 units to the side chosen by inSign, 0.24 below and 0.24 ahead of the bike.
        missile.transform.position = Motorcycle_Controller.self.transform.position + Motorcycle_Controller.self.transform.right * inSign * 0.24f + Motorcycle_Controller.self.transform.up * -0.24f + Motorcycle_Controller.self.transform.forward * 0.24f;
        missile.transform.forward = Motorcycle_Controller.self.transform.forward;

        missile.gameObject.SetActive(true);
        missile.launch(TargetDisplay.lastValidMissileTarget);

        numPendingMissiles++;
    }


    static public void preShowEnd()
    {
        if (endTimer == -1)
        {
            // 0.74 times 60 truncates to 44 steps. Arming happens only when idle, so repeated
            // calls do not restart the countdown.
            endTimer = (int)(0.74f * 60);
        }
    }
    static public void showEnd()
    {
        LevelScript.canLand = true;

        BoardingTriggers.exitTrigger.gameObject.SetActive(true);
        // Moves the pickup trigger onto the exit trigger.
        BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;

        MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true);



        if (DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit)
        {
            CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
            CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_exit_targpos.transform;
            CameraFollow2D.instantUpdate();
            Persistent.Toast("");
            Instructor.flashTimed("Now land safely!", 104);
        }
        else
        {
            Persistent.Toast("Now land safely!");
        }
    }

    private float _health;

    public bool bombed;
    public float startHealth = 10;
    public float health
    {
        get
        {
            return _health;
        }

        // At zero or below, the explosion, radar removal and hiding happen only once; bombed
        // blocks repeats, so later hits only store the value.
        set
        {
            _health = value;

            if (_health <= 0)
            {
                if (!bombed)
                {
                    MissileHandler.fireAt(this.transform.position);
                    MeshRadar.removeTarget(this.gameObject);
                    GetComponent<Renderer>().enabled = false;
                    GetComponent<Collider>().isTrigger = true;
                }
                bombed = true;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        
            TargetLocator.registerTarget(this);
        
        bombed = false;
        _health = startHealth;
    }


    /// <summary>
    /// Restores the starting health and unbombed state so the object can be used again.
    /// </summary>
    public void cleanup_self()
    {
        bombed = false;
        _health = startHealth;
        if (this != null && this.gameObject != null)
            MeshRadar.removeTarget(this.gameObject);
    }

}
