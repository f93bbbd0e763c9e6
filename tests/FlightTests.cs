/*
 * Drives the one shared running game through seaplane levels by pressing keys, waiting frames and
 * reading the game's static state, then asserts on that state, the menu and the screen text. The
 * helpers chain in a fixed order: Board starts a level, ToPier taxis and brakes at the boarding
 * pier until pickup, a stick move starts the flight, and TakeOff then throttles and holds
 * DownArrow until the altitude passes 1.5. Every test first puts the game on a level or on the
 * level list instead of relying on where the previous test left it. Level n is stored as index n -
 * 1, so level 9 reports currentLevelID 8 and level 3 writes the hoopsPassed_2 and timePassed_2
 * prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Seaplane.Tests.Play;

namespace Seaplane.Tests
{
	/// <summary>
	/// Every test class in this collection drives the same game, so xUnit runs them one after
	/// another and never in parallel.
	/// </summary>
	[Collection("game")]
	public class FlightTests
	{
		/// <summary>
		/// Fare is a property rather than a copy, so each WaitFor lambda reads the game state again
		/// on every poll.
		/// </summary>
		static Game_Seaplane.gameState Fare { get { return Game_Seaplane.gState; } }

		// goes on until the plane is past z, as a player watches it come up to a pier
		static void Until(float z)
		{
			// The second argument bounds the wait. On a timeout, Game.Status() becomes the
			// assertion message, which shows where the plane got stuck.
			Assert.True(WaitFor(() => Plane.transform.position.z > z, 1500), Game.Status());
		}

		// throttle up, taxi and brake to a stop at the boarding pier (z=12): the passengers come out
		static void ToPier()
		{
			Key(KeyCode.Space);
			// Braking from z=10.3 leaves about 1.7 units to stop in before the pier at z=12.
			Until(10.3f);
			Key(KeyCode.LeftAlt, 40);
			Assert.True(WaitFor(() => Fare == Game_Seaplane.gameState.pickup, 100), Game.Status());
		}

		// on a rescue level: steer a little into the wind and brake to a stop at the trawler's pier (z=30)
		static void ToTrawler()
		{
			Key(KeyCode.Space, 100);
			Key(KeyCode.LeftArrow, 8);
			// Braking at z=27 leaves about 3 units to stop in before the trawler's pier.
			Until(27f);
			Key(KeyCode.LeftAlt, 40);
		}

		// stops at the pier of a level and lets the passengers board (a stick move skips the walk)
		static void Board(int level)
		{
			StartLevel(level);
			ToPier();
			Key(KeyCode.LeftArrow, 3);
			// No limit is passed here, so WaitFor's default limit applies. A failure prints the
			// screen text.
			Assert.True(WaitFor(() => Fare == Game_Seaplane.gameState.flight), Shown);
		}

		/// <summary>
		/// DownArrow raises the nose in this game, and the existing comments mark UpArrow as nose
		/// down. Holding DownArrow for 250 with the throttle up lifts the plane off the water.
		/// </summary>
		static void TakeOff()
		{
			Key(KeyCode.Space, 100);
			Session.Key(new[] { KeyCode.DownArrow }, 250);
			Assert.True(WaitFor(() => Motorcycle_Controller.altitude > 1.5f, 500), Game.Status());
		}

		/// <summary>
		/// This is Unity's raw yaw, in the range 0 to 360. The tests compare headings only after
		/// passing the difference through Bezier.fixAngle.
		/// </summary>
		static float Heading { get { return Plane.transform.eulerAngles.y; } }

		[Fact]
		public void Flying_ThrottleTakeOffSteerClimbAndLandOnWater()
		{
			Board(3);
			Vector3 start = Plane.transform.position;
			Key(KeyCode.Space, 100);
			// After 100 frames of throttle the plane should be moving faster than 1 while still on
			// the water. A non-zero speedometer needle angle confirms the gauge follows that
			// speed.
			Assert.True(Plane.body.velocity.magnitude > 1f && Plane.onWater);
			Assert.True(MeshVelo.self.needleHolder.transform.localEulerAngles.z > 0f);
			Key(KeyCode.DownArrow, 250);
			Assert.True(WaitFor(() => Motorcycle_Controller.altitude > 1.5f, 400), Game.Status());
			Assert.False(Plane.onGround);
			Frames(100);
			Assert.True(MeshAltimeter.self.needleHolder.transform.localEulerAngles.z > 0f);
			float heading = Heading;
			Key(KeyCode.RightArrow, 60);
			// Holding RightArrow for 60 frames must turn the plane by at least 5 and at most 120
			// degrees.
			Assert.InRange(Bezier.fixAngle(Heading - heading), 5f, 120f);
			// LeftAlt cuts the throttle and UpArrow lowers the nose, so the plane comes down until
			// it is on the water again.
			Key(KeyCode.LeftAlt);
			Session.Key(new[] { KeyCode.UpArrow }, 100);
			Assert.True(WaitFor(() => Plane.onWater, 1500), Game.Status());
			Frames(50);
			// Menu "none" means no crash or result screen came up on landing. This check needs
			// Session.errors to be empty as a whole, not only since this test began.
			Assert.Equal("none", Menu);
			Assert.True(Motorcycle_Controller.goodToGo);
			Assert.Empty(Session.errors);
		}

		[Fact]
		public void Fare_PassengersBoardFlyTheHoopsToTheExitAndLeave()
		{
			StartLevel(3);
			ToPier();
			Assert.Equal(3, Game_Seaplane.maxPassengers);
			// At least one passenger must be seen running before the flight state. That shows the
			// boarding walk really happened.
			Assert.True(WaitFor(() => Game_Seaplane.cleanupList.Any(p => p.myState == Game_Seaplane.charState.running)), Shown);
			Assert.True(WaitFor(() => Fare == Game_Seaplane.gameState.flight), Shown);
			// Once the state reaches flight, every passenger in cleanupList is inside.
			Assert.All(Game_Seaplane.cleanupList, p => Assert.Equal(Game_Seaplane.charState.inside, p.myState));
			Key(KeyCode.Space, 100);
			Key(KeyCode.DownArrow, 250);
			// The z positions time each control change. The plane climbs until z=50, levels off
			// until z=80, then descends and brakes at z=97.
			Until(50f);
			Key(KeyCode.UpArrow, 30); // level off for the low last hoop
			Until(80f);
			Key(KeyCode.LeftAlt); // throttle to idle, nose down to land, brake into the exit pier (z=100)
			Key(KeyCode.UpArrow, 40);
			Until(97f);
			Key(KeyCode.LeftAlt, 40);
			// The passenger states go in order: dropoff, then all of them active and exiting, then
			// the level-passed menu, then all donesies.
			Assert.True(WaitFor(() => Fare == Game_Seaplane.gameState.dropoff), Game.Status());
			Assert.Equal(3, LoopScript.numCollected);
			Assert.True(WaitFor(() => Game_Seaplane.cleanupList.All(p => p.gameObject.activeSelf && p.myState == Game_Seaplane.charState.exiting)), Shown);
			Assert.True(WaitFor(() => Menu == "moo_levelpassed"), Shown);
			Assert.All(Game_Seaplane.cleanupList, p => Assert.Equal(Game_Seaplane.charState.donesies, p.myState));
			Frames(100);
			// The result screen starts with the menu name and both badge states, then the tally of
			// three hoops out of three.
			Assert.StartsWith("== moo_levelpassed == sub_hoops_on sub_timer_on\n3 of 3", Shown);
			Assert.Empty(Session.errors);
		}

		[Fact]
		public void TutorialHint_HoldsTheGameUntilThrottleIsUp()
		{
			StartLevel(1);
			// The tutorial hint pauses the game with timeScale 0. Over the next 100 frames the
			// plane must not move at all.
			Assert.True(WaitFor(() => Time.timeScale == 0f), Shown);
			Assert.Contains("Throttle up to the boarding area...", Shown);
			Vector3 at = Plane.transform.position;
			Frames(100);
			Assert.Equal(at, Plane.transform.position);
			Key(KeyCode.Space);
			Assert.True(WaitFor(() => Time.timeScale == 1f), Shown);
			Assert.DoesNotContain("Throttle up", Shown);
			// The first throttle press both closes the hint and moves the fare from start to
			// start2.
			Assert.Equal(Game_Seaplane.gameState.start2, Fare);
			Assert.True(WaitFor(() => Plane.transform.position.z > at.z + 0.5f), Game.Status());

			// a level with an intro shows it after 60 ticks, looking from its intro camera, before the fare starts
			DeleteTestStuff level = ((GameObject)Resources.Load("lev_6", typeof(GameObject))).GetComponent<DeleteTestStuff>();
			level.doShowIntro = true;
			level.instructionText = "Welcome aboard!";
			try
			{
				StartLevel(6);
				Assert.Equal(Game_Seaplane.gameState.start, Fare);
				Assert.True(WaitFor(() => Shown.Contains("Welcome aboard!"), 100), Shown);
				// While the intro text is shown, the camera looks at the level's intro look
				// target.
				Assert.Same(DeleteTestStuff.current.cam_intro_looktarg.transform, CameraFollow2D.self.camLookTarget);
				// The intro is over once the Instructor is no longer busy and the fare has reached
				// start2.
				Assert.True(WaitFor(() => !Instructor.isBusy && Fare == Game_Seaplane.gameState.start2, 300), Shown);
			}
			finally { level.doShowIntro = false; }
		}

		[Fact]
		public void Hoops_FlyingThroughTheFirstCountsAPoint()
		{
			Board(3);
			// The first hoop lies on the take-off path, so TakeOff alone is enough to reach one
			// point.
			Assert.Contains("[Points: 0/3]", Shown);
			TakeOff();
			Assert.True(WaitFor(() => LoopScript.numCollected == 1, 600), Game.Status());
			Assert.Contains("[Points: 1/3]", Shown);
		}

		[Fact]
		public void Hoops_AllInOrderEarnTheBadgeAndOutOfOrderIsAMiss()
		{
			// The key is deleted first so that the value 1 read at the end can only come from this
			// run.
			PlayerPrefs.DeleteKey("hoopsPassed_2");
			Board(3);
			LoopScript[] hoops = Object.FindObjectsOfType<LoopScript>().OrderBy(h => h.id).ToArray();
			// Each hoop's contact is called directly, in id order, with no flying. This satisfies
			// the all-in-order rule.
			foreach (LoopScript h in hoops) h.planeContact();
			Assert.True(LoopScript.did_get_all_loops);
			// The C key in editor mode completes the level at once.
			Editor(true);
			Key(KeyCode.C);
			Editor(false);
			Assert.Equal(1, PlayerPrefs.GetInt("hoopsPassed_2"));

			Board(3);
			hoops = Object.FindObjectsOfType<LoopScript>().OrderBy(h => h.id).ToArray();
			// Touching hoop 1 before hoop 0 marks a miss and moves the expected id on to 2.
			// Touching hoop 1 a second time adds no point, so the count stays at 1.
			hoops[1].planeContact();
			Assert.True(LoopScript.missedOne);
			Assert.Equal(2, LoopScript.currentId);
			hoops[1].planeContact();
			Assert.Equal(1, LoopScript.numCollected);
			hoops[2].planeContact();
			Assert.False(LoopScript.did_get_all_loops);
			Frames(5);
			// Hoop 2 then brings the count to 2 of 3 with a miss. The HUD draws that count through
			// TT.red.
			Assert.Contains("[Points: " + TT.red("2"), MooHud.self.topText.text);
		}

		[Fact]
		public void TimeLimit_TicksOnlyInFlightAndRunsOutToTimeUp()
		{
			StartLevel(3);
			PlayerPrefs.DeleteKey("timePassed_2");
			ToPier();
			float boarding = Motorcycle_Controller.timeLeft;
			// Level 3 reads its time limit from timeArray[2]. The clock stands still for 50 frames
			// while the passengers board.
			Assert.Equal(Motorcycle_Controller.timeArray[2], boarding);
			Frames(50);
			Assert.Equal(boarding, Motorcycle_Controller.timeLeft);
			Key(KeyCode.LeftArrow, 3);
			Assert.True(WaitFor(() => Fare == Game_Seaplane.gameState.flight), Shown);
			Frames(100);
			// 100 frames of flight must take between 1 and 5 seconds off the clock.
			Assert.InRange(Motorcycle_Controller.timeLeft, boarding - 5f, boarding - 1f);
			Assert.Matches(@"\[Time: \d+\.\ds\]", Shown);
			// The clock is set to 0.1 by hand, so a few frames are enough to reach the display of
			// 0.0s.
			Motorcycle_Controller.timeLeft = 0.1f;
			Frames(10);
			Assert.Contains("[Time: 0.0s]", Shown);
			Editor(true);
			Key(KeyCode.C);
			Editor(false);
			// Finishing after time is up still passes the level, but it shows "Time up!" and does
			// not write the time badge.
			Assert.Equal("moo_levelpassed", Menu);
			Assert.Contains("Time up!", Shown);
			Assert.Equal(0, PlayerPrefs.GetInt("timePassed_2", 0));
		}

		[Fact]
		public void LevelPassed_TalliesSavesBadgesAndUnlocksTheNext()
		{
			ToLevelSelect();
			// levelMax is set to 5 so that completing level 6 has to raise it to 6. completed_5 is
			// deleted so that its new value can be seen.
			PlayerPrefs.SetInt("levelMax", 5);
			PlayerPrefs.DeleteKey("completed_5");
			Board(6);
			TakeOff();
			Assert.True(WaitFor(() => LoopScript.numCollected == 1, 600), Game.Status());
			Editor(true);
			Key(KeyCode.C);
			Editor(false);
			Assert.Equal("moo_levelpassed", Menu);
			Assert.Equal(6, PlayerPrefs.GetInt("levelMax"));
			Assert.Equal(1, PlayerPrefs.GetInt("completed_5"));
			// Finishing within the time earns the time badge. Collecting only one of three hoops
			// does not earn the hoops badge.
			Assert.Equal(1, PlayerPrefs.GetInt("timePassed_5"));
			Assert.Equal(0, PlayerPrefs.GetInt("hoopsPassed_5"));
			Frames(100);
			Assert.Contains("1 of 3", Shown);
			Click("nextlevel");
			Assert.Equal("moo_levelselectsimple", Menu);
			Frames(20);
			// Raising levelMax to 6 opens the button for level 7. Frames(20) gives the buttons
			// time to reread the prefs.
			Assert.Contains("[level_7] Level 7 unlocked", Shown);
		}

		[Fact]
		public void Crash_FailsTheLevelAndRRetries()
		{
			StartLevel(9);
			// On level 9, throttle alone is expected to end in a crash within 2000.
			Key(KeyCode.Space);
			Assert.True(WaitFor(() => Menu == "moo_levelfailed", 2000), Game.Status());
			Assert.False(LevelManager.playing);
			// R restarts the same level: the id stays at 8, the plane is back near z=0, and the
			// points start again at zero.
			Key(KeyCode.R);
			Assert.True(WaitFor(() => LevelManager.playing && Motorcycle_Controller.goodToGo), Shown);
			Assert.Equal(8, LevelManager.currentLevelID);
			Assert.True(Plane.transform.position.z < 1f);
			Assert.True(WaitFor(() => Shown.Contains("[Points: 0/3]"), 20), Shown);
		}

		[Fact]
		public void NoFlyZone_CountsDownSaysSafeOnLeavingAndCrashesAtZero()
		{
			StartLevel(3);
			Session.Key(new[] { KeyCode.LeftAlt }, 1);
			// LeftAlt is held through Input.SetKey and released before any assertion. A timeout
			// therefore cannot leave the key held down for later tests.
			Input.SetKey(KeyCode.LeftAlt, true);
			bool inZone = WaitFor(() => Persistent.lastToastText == "Turn back! (10)", 2000);
			Input.SetKey(KeyCode.LeftAlt, false);
			Assert.True(inZone, Game.Status());
			Assert.Contains("Turn back! (10)", Shown);
			// The warning counts down, and its wording changes from "Turn back!" at 10 to "No fly
			// zone!" at 9.
			Assert.True(WaitFor(() => Persistent.lastToastText == "No fly zone! (9)", 200), Persistent.lastToastText);
			Key(KeyCode.Space);
			// Throttling up carries the plane back out of the zone, and the toast says "Safe
			// Zone".
			Assert.True(WaitFor(() => Persistent.lastToastText == "Safe Zone", 1500), Game.Status());
			Key(KeyCode.LeftAlt);
			Input.SetKey(KeyCode.LeftAlt, true);
			inZone = WaitFor(() => Persistent.lastToastText == "Turn back! (10)", 2000);
			Input.SetKey(KeyCode.LeftAlt, false);
			Assert.True(inZone, Game.Status());
			// Staying in the zone until the countdown ends fails the level, with the out-of-bounds
			// crash reason.
			Assert.True(WaitFor(() => Menu == "moo_levelfailed", 1200), Game.Status());
			Assert.Equal(Persistent.CRAASH_REASON_OOB, Persistent.crash_reason);
		}

		[Fact]
		public void Rescue_CastawaysAreLiftedDroppedByParachuteThenTheExitShows()
		{
			StartLevel(4);
			Assert.Equal(3, Game_Passenger.maxPassengers);
			// A drop tried before anyone is lifted leaves triggerShowExit at -1.
			Game_Tutorial.attemptDrop();
			Assert.Equal(-1f, Game_Passenger.triggerShowExit);
			ToTrawler();
			Assert.True(WaitFor(() => Game_Passenger.cleanupList.Any(p => p.myState == Game_Passenger.charState.running)), Game.Status());
			Assert.True(WaitFor(() => Game_Passenger.numLifted == 3), Game.Status());
			Assert.Contains("Get to the drop zone!", Shown);
			Assert.True(WaitFor(() => Time.timeScale == 1f && !Instructor.isBusy), Shown);
			Key(KeyCode.Space);
			Key(KeyCode.LeftArrow, 16); // into the wind
			// Each dropped castaway becomes a Parachuter, so exactly three must exist.
			Assert.True(WaitFor(() => Object.FindObjectsOfType<Parachuter>().Length == 3, 2000), Game.Status());
			Assert.Contains("Passengers away!", Shown);
			// Landing stays closed while the parachuters fall. After that, the exit joins the
			// radar targets.
			Assert.False(LevelScript.canLand);
			Assert.True(WaitFor(() => LevelScript.canLand, 2000), Shown);
			Assert.True(WaitFor(() => Shown.Contains("Make your way to the exit landing zone!"), 200), Shown);
			Assert.Contains(BoardingTriggers.exitTrigger.gameObject, MeshRadar.targetList);
			Until(97f);
			Key(KeyCode.LeftAlt, 40);
			Assert.True(WaitFor(() => Menu == "moo_levelpassed"), Game.Status());
		}

		[Fact]
		public void Rescue_WithoutTheTutorialTheDropZoneIsStillShownOnce()
		{
			StartLevel(7);
			// Level 7 has no tutorial, yet once all three castaways are lifted the camera moves to
			// the drop zone target and the text is shown.
			Assert.False(DeleteTestStuff.showTutorial);
			ToTrawler();
			Assert.True(WaitFor(() => Game_Passenger.numLifted == 3), Game.Status());
			Assert.True(WaitFor(() => Instructor.isBusy, 5), Shown);
			Assert.Same(DeleteTestStuff.current.cam_dropzone_targpos.transform, CameraFollow2D.self.camPosTarget);
			Assert.Contains("Get to the drop zone!", Shown);
			Assert.True(WaitFor(() => !Instructor.isBusy, 300), Shown);
			Frames(50);
			// Fifty more frames with the Instructor idle show that the drop zone is shown only
			// once.
			Assert.False(Instructor.isBusy);
		}

		[Fact]
		public void Missiles_MarkedTargetsAreHitAndBurnThenTheExitOpens()
		{
			StartLevel(9);
			// On this missile level the exit stays hidden until every target is destroyed.
			Assert.True(WaitFor(() => !BoardingTriggers.exitTrigger.gameObject.activeSelf, 50));
			Key(KeyCode.Space, 150);
			Assert.True(Motorcycle_Controller.timeLeft < Motorcycle_Controller.timeArray[8] - 2f, "no pier here: the clock runs from the start");
			Assert.True(WaitFor(() => Shown.Contains("marked 3"), 100), Game.Status());
			Assert.NotNull(TargetDisplay.lastValidMissileTarget);
			Key(KeyCode.DownArrow, 120);
			// The plane must be within 13 units of the midpoint and at least 0.5 high before it
			// fires.
			Assert.True(WaitFor(() => (Plane.transform.position - AirportManager.currentMidPoint.transform.position).magnitude < 13f, 600), Game.Status());
			Assert.True(Motorcycle_Controller.altitude > 0.5f, Game.Status());
			Key(KeyCode.F, 2);
			// Each F press launches one missile, so two presses give two missiles.
			Assert.Equal(2, MissileHandler.missileList.Count);
			Key(KeyCode.DownArrow, 50); // climb over them
			Assert.True(WaitFor(() => TargetLocator.numTargsLeft() == 0, 600), Game.Status());
			// At least one fire must still be burning when the last target is gone.
			Assert.True(MissileHandler.fireList.Count(f => f.gameObject.activeSelf) >= 1);
			Assert.True(WaitFor(() => LevelScript.canLand, 100), Game.Status());
			Assert.True(BoardingTriggers.exitTrigger.gameObject.activeSelf);
			Assert.Contains("Now land safely!", Shown);
			Until(60f);
			Key(KeyCode.LeftAlt); // throttle to idle and nose down: land, then taxi to the exit pier (z=100)
			Key(KeyCode.UpArrow, 60);
			// After landing on the water, the throttle is opened again to taxi to the exit pier.
			Assert.True(WaitFor(() => Plane.onWater, 300), Game.Status());
			Key(KeyCode.Space);
			Until(97f);
			Key(KeyCode.LeftAlt, 40);
			Assert.True(WaitFor(() => Menu == "moo_levelpassed"), Game.Status());
		}

		[Fact]
		public void Missiles_ExplosionsHurtByDistanceAndFiringNeedsHeight()
		{
			StartLevel(9);
			Game_Missile[] targets = TargetLocator.targetList.ToArray();
			GameObject blast = new GameObject("blast");
			// A blast 4 above the first target halves the health of every target. One 10 above
			// bombs none of them. One at the target bombs all of them, which turns their colliders
			// into triggers and hides their renderers.
			blast.transform.position = targets[0].transform.position + new Vector3(0f, 4f, 0f);
			TargetLocator.explosionAt(blast);
			Assert.All(targets, t => Assert.Equal(t.startHealth * 0.5f, t.health));
			blast.transform.position = targets[0].transform.position + new Vector3(0f, 10f, 0f);
			TargetLocator.explosionAt(blast);
			Assert.All(targets, t => Assert.False(t.bombed));
			blast.transform.position = targets[0].transform.position;
			TargetLocator.explosionAt(blast);
			Assert.All(targets, t => Assert.True(t.bombed));
			Assert.All(targets, t => Assert.True(t.GetComponent<Collider>().isTrigger && !t.GetComponent<Renderer>().enabled));
			Object.Destroy(blast);

			StartLevel(9);
			// Right after the start the plane is on the water. F then launches nothing and toasts
			// "Too low!".
			Key(KeyCode.F, 2);
			Assert.Empty(MissileHandler.missileList);
			Assert.Equal("Too low!", Persistent.lastToastText);
		}

		[Fact]
		public void Weather_NightSkyWithLightningAndRain()
		{
			StartLevel(2);
			Assert.Contains("sky night light 0.40", Shown);
			Assert.Single(Object.FindObjectsOfType<Blinky>());
			// A flash lifts dayNight above 0.5, and afterwards it returns to exactly 0.4, the
			// light shown for level 2.
			Assert.True(WaitFor(() => DayNightManager.self.dayNight > 0.5f, 400), Game.Status());
			Assert.True(WaitFor(() => DayNightManager.self.dayNight == 0.4f, 50), Game.Status());
			Assert.Contains("rain off", Shown);
			StartLevel(5);
			Assert.Contains("rain on", Shown);
			Assert.Contains("sky night", Shown);
			StartLevel(3);
			Assert.Contains("sky day light 1.00 | rain off", Shown);
		}

		[Fact]
		public void Wind_CautionAndTheWindPushesThePlane()
		{
			StartLevel(14);
			Assert.Contains("wind on", Shown);
			Key(KeyCode.Space);
			Assert.True(WaitFor(() => Persistent.lastToastText.Contains("windy weather!"), 200), Persistent.lastToastText);
			Frames(300);
			// The wind must push the plane more than 0.3 sideways in x while its heading stays
			// within 3 degrees. The plane is pushed, not turned.
			Assert.True(Plane.transform.position.x > 0.3f, Game.Status());
			Assert.InRange(Bezier.fixAngle(Plane.transform.eulerAngles.y), -3f, 3f);
			Assert.True(CameraFollow2D.self.m_particleEmitter.worldVelocity.x > 1f);
			StartLevel(3);
			Assert.Contains("wind off", Shown);
		}

		[Fact]
		public void Cameras_ChaseViewAndTheButtonCyclesFiveViews()
		{
			Board(3);
			Key(KeyCode.Space, 100);
			Vector3 cam = Camera.main.transform.position, plane = Plane.transform.position;
			// The chase camera starts between 1 and 6 units behind the plane along z.
			Assert.InRange(plane.z - cam.z, 1f, 6f);
			Assert.Contains("[camera] Camera: Rear", Shown);
			// The views cycle in this order starting from Rear, so after five clicks the camera is
			// back on Rear.
			string[] views = { "Pilot", "Right", "Front", "Left", "Rear" };
			foreach (string view in views)
			{
				Click("camera");
				Assert.Contains("[camera] Camera: " + view, Shown);
				// Only the Pilot view sets doFixedCam, and in that view the camera sits exactly at
				// the plane's fixed camera target.
				Assert.Equal(view == "Pilot", CameraFollow2D.doFixedCam);
				if (view == "Pilot") Assert.Equal(Plane.camtargPosFixed.transform.position, Camera.main.transform.position);
			}
		}

		[Fact]
		public void Radar_DotsForPierHoopsAndExitWithTheNeedleToTheNearest()
		{
			StartLevel(3);
			Assert.Contains(BoardingTriggers.pickupTrigger.gameObject, MeshRadar.targetList);
			Assert.True(WaitFor(() => Shown.Contains("radar 2 dots needle 270"), 30), Game.Status());
			ToPier();
			// Reaching the pier takes the pickup trigger off the radar. Starting the flight adds
			// the exit trigger to it.
			Assert.DoesNotContain(BoardingTriggers.pickupTrigger.gameObject, MeshRadar.targetList);
			Key(KeyCode.LeftArrow, 3);
			Assert.True(WaitFor(() => Fare == Game_Seaplane.gameState.flight), Shown);
			Frames(10);
			Assert.Contains(BoardingTriggers.exitTrigger.gameObject, MeshRadar.targetList);
			Assert.Contains("radar 2 dots needle 270", Shown);
		}

		[Fact]
		public void Gears_SwitchOnWaterButNotInTheAir()
		{
			Board(3);
			Click("gear_forward");
			Assert.False(ControlHandler.gear_forwards);
			Assert.Contains("[gear_reverse]", Shown);
			Key(KeyCode.LeftControl, 100);
			// In reverse, LeftControl must move the plane backwards, with a local z velocity below
			// -0.2.
			Assert.True(Plane.transform.InverseTransformDirection(Plane.body.velocity).z < -0.2f, Game.Status());
			Click("gear_reverse");
			Assert.True(ControlHandler.gear_forwards);
			Key(KeyCode.LeftAlt);
			TakeOff();
			// In the air, the gear click is refused: the gear stays forward and "Must be on land!"
			// is shown.
			Click("gear_forward");
			Assert.True(ControlHandler.gear_forwards);
			Assert.Contains("Must be on land!", Shown);
		}

		[Fact]
		public void Toasts_ShowThenFadeAndWarnOfLowAltitude()
		{
			Board(3);
			Persistent.Toast("Hello");
			Assert.Contains("Hello", Shown);
			// A toast is gone again within 85 frames.
			Frames(85);
			Assert.DoesNotContain("Hello", Shown);
			TakeOff();
			// The plane climbs above 2.6 and then dives until the low-altitude toast appears. Each
			// key is released before its assertion.
			Input.SetKey(KeyCode.DownArrow, true);
			bool high = WaitFor(() => Motorcycle_Controller.altitude > 2.6f, 600);
			Input.SetKey(KeyCode.DownArrow, false);
			Assert.True(high, Game.Status());
			Input.SetKey(KeyCode.UpArrow, true);
			bool warned = WaitFor(() => Persistent.lastToastText == "Low Altitude!", 500);
			Input.SetKey(KeyCode.UpArrow, false);
			Assert.True(warned, Game.Status());
		}

		[Fact]
		public void Tilt_SteersThePlaneBeyondTheDeadZone()
		{
			Board(3);
			// A neutral tilt is set before tilt control is switched on, so that switching it on
			// does not start a turn.
			Session.Tilt(0f, 0f, -1f);
			Click("tilt_off");
			Assert.True(ControlHandler.tilt_enabled);
			Key(KeyCode.Space, 50);
			// A tilt of 0.05 is inside the dead zone and must keep the heading within 1 degree. A
			// tilt of 0.3 turns the plane by more than 5 degrees and sets rightDown.
			Session.Tilt(0.05f, 0f, -1f);
			float heading = Heading;
			Frames(100);
			Assert.InRange(Bezier.fixAngle(Heading - heading), -1f, 1f);
			Session.Tilt(0.3f, 0f, -1f);
			Frames(100);
			Assert.True(Bezier.fixAngle(Heading - heading) > 5f, Game.Status());
			Assert.True(ControlHandler.rightDown);
			Session.Tilt(0f, 0f, 0f);
			Click("tilt_on");
			Assert.False(ControlHandler.tilt_enabled);
			// Turning tilt off also writes 0 to the tilt_enabled pref.
			Assert.Equal(0, PlayerPrefs.GetInt("tilt_enabled"));
		}
	}
}
