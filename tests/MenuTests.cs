// The menus: start, menu flow, controls choice, level locks and badges, level pack 2, mission brief, loading,
// back screen, freeplay, the hangar and the rate screen, driven from whatever screen the shared game is on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Seaplane.Tests.Play;

namespace Seaplane.Tests
{
	[Collection("game")]
	public class MenuTests
	{
		/// <summary>
		/// xUnit makes a new instance for every test, so this count is taken as each test starts;
		/// errors logged by earlier tests on the shared game are not held against this one.
		/// </summary>
		readonly int errorsBefore = Session.errors.Count;

		void NoNewErrors()
		{
			// Only the errors after this test began are counted. The session list keeps everything
			// logged since the game started.
			List<string> errors = Session.errors.Skip(errorsBefore).ToList();
			Assert.True(errors.Count == 0, errors.Count + " game errors, the first:\n" + errors.FirstOrDefault());
		}

		// the screen with its lines run together, so wrapped text reads as one line
		static string Flat { get { return string.Join(" ", Shown.Split('\n')); } }

		// the value of a pref as written to the prefs file (what the next run reads), or null
		static string Saved(string key)
		{
			// A prefs file line has three tab-separated fields, with the key second and the value
			// third. Lines of any other shape are passed over. The first match wins, and a key
			// that was never written gives null.
			return File.ReadAllLines(prefsFile).Select(l => l.Split('\t')).Where(p => p.Length == 3 && p[1] == key).Select(p => p[2]).FirstOrDefault();
		}

		/// <summary>
		/// Records each key as its int value, or as null when the key is absent. Restore can then
		/// tell a missing key from a saved 0, and later tests on the shared game see the prefs as
		/// they were.
		/// </summary>
		static Dictionary<string, int?> Keep(params string[] keys)
		{
			return keys.ToDictionary(k => k, k => PlayerPrefs.HasKey(k) ? PlayerPrefs.GetInt(k) : (int?)null);
		}

		/// <summary>
		/// A key that was absent is deleted again rather than set to 0, because a GetInt with a
		/// default reads the two cases differently.
		/// </summary>
		static void Restore(Dictionary<string, int?> kept)
		{
			foreach (var kv in kept)
			{
				if (kv.Value.HasValue) PlayerPrefs.SetInt(kv.Key, kv.Value.Value);
				else PlayerPrefs.DeleteKey(kv.Key);
			}
		}

		/// <summary>
		/// Only ever raises a pref, so progress left by earlier tests is never taken away.
		/// </summary>
		static void AtLeast(string key, int value)
		{
			if (PlayerPrefs.GetInt(key, 0) < value) PlayerPrefs.SetInt(key, value);
		}

		// MooClick ignores a button for 20 active frames after it was clicked, even across its menu being hidden
		// and shown again, so a button met again soon after is pressed once that has run out
		static void Press(string name)
		{
			// 21 frames is one more than the 20-frame window in which a clicked button ignores
			// clicks.
			Frames(21);
			Click(name);
		}

		// the same, without reading the screen (Play.Click does, and that clears Session.opened)
		static void PressKeepingOpened(string name)
		{
			Frames(21);
			Assert.True(Session.Click(name), "nothing to click named " + name);
		}

		static void ToIntro()
		{
			// From the level list, the first back goes to the worlds and the second to the intro.
			ToLevelSelect();
			Press("back");
			Press("back");
			Assert.Equal("moo_intro", Menu);
		}

		// flies level n and completes it with the editor's C shortcut
		static void Complete(int level)
		{
			StartLevel(level);
			Editor(true);
			Key(KeyCode.C);
			Editor(false);
			Assert.Equal("moo_levelpassed", Menu);
		}

		static readonly string[] planes = { "FlyLite", "Greenstar", "Qu", "Air Euro", "Firebrand", "Elf Air" };

		/// <summary>
		/// Single fails unless exactly one plane name is on screen.
		/// </summary>
		static string PlaneShown { get { return Shown.Split('\n').Single(l => planes.Contains(l)); } }

		// the badges the screen shows on a level button's line
		static string Badges(string button)
		{
			// The button must be on exactly one line. With no sub_ words the result is the empty
			// string.
			string line = Shown.Split('\n').Single(l => l.StartsWith("[" + button + "]"));
			return string.Join(" ", line.Split(' ').Where(w => w.StartsWith("sub_")));
		}

		// ---- through the menus ----

		[Fact]
		public void Start_ShowsLoadingThenTheIntroMenu()
		{
			// the loading text of scene 0 is gone once Persistent is up, the pools are made, the menus are found
			Assert.Null(GameObject.Find("GUIText_Loading"));
			Assert.NotNull(Persistent.self);
			ToIntro();
			string shown = Shown;
			Assert.Contains("[play]", shown);
			Assert.Contains("[moregames]", shown);
			NoNewErrors();
		}

		[Fact]
		public void MenuFlow_IntroControlsWorldsLevelsKeysAndBackButtons()
		{
			ToIntro();
			// With the flag at 0, play leads to the controls choice instead of the worlds.
			PlayerPrefs.SetInt("asked_for_controls", 0); // a first run
			Press("play");
			Assert.Equal("moo_tiltselect", Menu);
			// The flag is set as soon as the choice is shown, before anything is picked.
			Assert.Equal(1, PlayerPrefs.GetInt("asked_for_controls"));
			Press(ControlHandler.tilt_enabled ? "tilt" : "touch"); // keeps the setting as it was
			Assert.Equal("moo_worldselect", Menu);
			Press("back");
			Assert.Equal("moo_intro", Menu);
			Press("play"); // asked once: straight to the worlds
			Assert.Equal("moo_worldselect", Menu);
			Press("one");
			Assert.Equal("moo_levelselectsimple", Menu);
			Assert.Equal(0, LevelManager.currentWorld);
			Press("level_1");
			Assert.Equal("moo_brief", Menu);
			Press("back");
			Assert.Equal("moo_levelselectsimple", Menu);
			Press("back");
			Assert.Equal("moo_worldselect", Menu);

			// keys: Return on the intro goes on, Space on a brief and Return on the level list load the level
			ToIntro();
			Key(KeyCode.Return);
			Assert.NotEqual("moo_intro", Menu);
			// levelMax 1 opens level 2. Level IDs are zero-based, so its brief loads ID 1, and
			// Return on the list loads ID 0.
			AtLeast("levelMax", 1);
			ToLevelSelect();
			Press("level_2");
			Key(KeyCode.Space);
			Assert.Equal("moo_loading", Menu);
			Assert.True(WaitFor(() => LevelManager.playing) && LevelManager.currentLevelID == 1, Shown);
			ToLevelSelect();
			Key(KeyCode.Return);
			Assert.Equal("moo_loading", Menu);
			Assert.True(WaitFor(() => LevelManager.playing) && LevelManager.currentLevelID == 0, Shown);
			ToLevelSelect();
			NoNewErrors();
		}

		[Fact]
		public void ControlScheme_ChoiceAndInGameSwitchAreSavedForTheNextRun()
		{
			bool was = ControlHandler.tilt_enabled;
			ToIntro();
			PlayerPrefs.SetInt("asked_for_controls", 0);
			Press("play");
			Press("touch");
			Assert.Equal("moo_worldselect", Menu);
			// Read from the file and not from PlayerPrefs, so this checks that the choice was
			// written out.
			Assert.Equal("0", Saved("tilt_enabled"));
			// The default of -1 keeps a missing key from passing as a saved 0.
			Assert.Equal(0, PlayerPrefs.GetInt("originalControlSchemeWasTilt", -1));

			StartLevel(6);
			// In a level, the button shown is the one for the current state: tilt_off while touch
			// is on, and pressing it turns tilt on.
			Assert.True(CanClick("tilt_off") && !CanClick("tilt_on"), Shown);
			Press("tilt_off");
			Assert.True(CanClick("tilt_on") && !CanClick("tilt_off"), Shown);
			Assert.Contains("Tilt Controls Enabled", Flat);
			Assert.Equal("1", Saved("tilt_enabled"));
			ToLevelSelect();

			// Puts the scheme back in memory and in the file, for the tests that follow.
			ControlHandler.tilt_enabled = was;
			PlayerPrefs.SetInt("tilt_enabled", was ? 1 : 0);
			PlayerPrefs.Save();
			NoNewErrors();
		}

		[Fact]
		public void LevelLocks_LockedLevelsSaySoAndAClickOpensLocked()
		{
			var kept = Keep("levelMax");
			PlayerPrefs.SetInt("levelMax", 2);
			ToLevelSelect();
			Frames(20); // the buttons look at the prefs every 0.25 s
			string shown = Shown;
			Assert.Contains("[level_3] Level 3 unlocked", shown);
			Assert.Contains("[level_4] Level 4 locked", shown);
			Press("level_4");
			Assert.Equal("moo_messagebox", Menu);
			shown = Shown;
			Assert.Contains("Locked!", shown);
			Assert.Contains("Play the previous level first!", shown);
			Press("ok");
			Assert.Equal("moo_levelselectsimple", Menu);
			Restore(kept);
			NoNewErrors();
		}

		[Fact]
		public void LevelPack2_OpensAfterLevel5()
		{
			// Level 5 (ID 4) is marked not done and the unlock message as not yet seen, so both
			// the lock and the message appear.
			PlayerPrefs.SetInt("completed_4", 0);
			PlayerPrefs.SetInt("shownWorld2Message", 0);
			ToLevelSelect();
			Press("back");
			Assert.Contains("Finish level 5 to unlock level pack 2!", Shown);
			Assert.False(CanClick("two"));

			Complete(5);
			Press("nextlevel");
			Assert.Contains("The second levelpack is unlocked!", Shown);
			Press("ok");
			Press("back");
			Assert.Equal("moo_worldselect", Menu);
			Assert.Contains("Level pack 2 is unlocked!", Shown);
			Press("two");
			Assert.Equal(1, LevelManager.currentWorld);
			// Pack 2 numbers its buttons from 1 but they show level 20 + n, so level_1 is Level
			// 21.
			Assert.Contains("[level_1] Level 21 unlocked", Shown);
			NoNewErrors();
		}

		[Fact]
		public void Brief_TypesMissionTitleOneCharacterPerFrameAndWrapsContent()
		{
			AtLeast("levelMax", 9);
			ToLevelSelect();
			Press("level_10");
			Assert.Equal("moo_brief", Menu);
			const string title = "Mission: 10: Damnable Deliveries";
			const string content = "The winds are stopping these poor folks crossing a tiny stretch of water. I gave them my assurances that you could handle this!";
			// The typed title gains exactly 4 characters in 4 frames, one a frame. The first read
			// must fall while the title is still typing.
			System.Func<string> typed = () => Shown.Split('\n').First(l => l.StartsWith("Mission:"));
			string before = typed();
			Frames(4);
			string after = typed();
			Assert.Equal(before.Length + 4, after.Length);
			Assert.StartsWith(after, title);

			// The last word of the content showing means typing has finished. The wait is capped
			// at 400 frames.
			Assert.True(WaitFor(() => Shown.Contains(content.Substring(content.LastIndexOf(' ') + 1)), 400), Shown);
			// These are the lines between the title and the first button. More than two means the
			// text wrapped, and joining them with spaces giving the content back means every break
			// fell on a space.
			List<string> lines = Shown.Split('\n').SkipWhile(l => l != title).Skip(1).TakeWhile(l => !l.StartsWith("[")).ToList();
			Assert.True(lines.Count > 2, string.Join("\n", lines));
			Assert.Equal(content, string.Join(" ", lines));
			Press("back");
			NoNewErrors();
		}

		[Fact]
		public void Loading_ShowsHintAndWindCautionThenTheLevelWithThePlaneAtItsStart()
		{
			AtLeast("levelMax", 6);
			ToLevelSelect();
			Press("level_4");
			Press("play");
			Assert.Equal("moo_loading", Menu);
			string shown = Flat;
			Assert.Contains("Hint: The second world unlocks when you finish level 5!", shown);
			Assert.Contains("Caution: The weather is windy today!", shown);

			Assert.True(WaitFor(() => LevelManager.playing), Shown);
			Assert.Equal("none", Menu);
			Assert.Contains("level 4 |", Shown);
			Vector3 start = GameObject.Find("area_start").transform.position;
			// The plane's parent, not the plane itself, is put on area_start.
			Assert.Equal(start, Plane.transform.parent.position);

			// levels 1-6 have their own hint, past them one at random; the caution only where it is windy
			foreach (var e in new[] { (3, "Slow down to make those tight turns!", false), (7, "", true) })
			{
				ToLevelSelect();
				Press("level_" + e.Item1);
				Press("play");
				shown = Flat;
				Assert.Contains("Hint: " + e.Item2, shown);
				Assert.Equal(e.Item3, shown.Contains("Caution: The weather is windy today!"));
				Assert.True(WaitFor(() => LevelManager.playing), Shown);
			}
			ToLevelSelect();
			NoNewErrors();
		}

		// on the level list: in a level, Billboarder.StaticUpdate throws every frame while the back screen is up
		// (it reads Camera.main, which is null while the back screen has the main camera disabled)
		[Fact]
		public void BackScreen_EscapePausesNoResumesYesQuits()
		{
			ToLevelSelect();
			Key(KeyCode.Escape);
			Assert.Equal("moo_backscreen", Menu);
			// The back screen stops time, and no sets it back to 1.
			Assert.Equal(0f, Time.timeScale);
			Assert.True(CanClick("yes") && CanClick("no") && !CanClick("level_1"), Shown);
			Press("no");
			Assert.Equal("moo_levelselectsimple", Menu);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(CanClick("level_1"), Shown);

			Key(KeyCode.Escape);
			Press("yes");
			Assert.True(Session.quit);
			// Yes only sets Session.quit, which is reset here. The back screen is still up, so no
			// is pressed to leave it.
			Session.quit = false;
			Press("no");
			Assert.Equal("moo_levelselectsimple", Menu);
			NoNewErrors();
		}

		[Fact]
		public void Freeplay_LockedBeforeLevel10ThenFreeplayLevel41()
		{
			var kept = Keep("levelMax");
			// levelMax 9 leaves level 10 open but not beaten. 10 is the first value that opens
			// free play.
			PlayerPrefs.SetInt("levelMax", 9);
			ToLevelSelect();
			Press("sandbox");
			Assert.Equal("moo_messagebox", Menu);
			Assert.Contains("Hang on!...", Shown);
			Assert.Contains("Beat level 10 to unlock free play!", Flat);
			Press("ok");
			Assert.Equal("moo_levelselectsimple", Menu);

			PlayerPrefs.SetInt("levelMax", 10);
			Press("sandbox");
			Assert.Equal("moo_brief", Menu);
			Assert.True(WaitFor(() => Shown.Contains("Mission: 41: Freeplay!"), 100), Shown);
			Press("play");
			Assert.True(WaitFor(() => LevelManager.playing), Shown);
			Assert.True(LevelManager.isFreeplay);
			Assert.True(WaitFor(() => Shown.Contains("[Freeplay]"), 50), Shown);
			Assert.Contains("level 41 |", Shown);
			ToLevelSelect();
			Restore(kept);
			NoNewErrors();
		}

		[Fact]
		public void VehicleSelect_SixPlanesUnlockedByLevelAndWrapping()
		{
			var kept = Keep("levelMax");
			// levelMax 7 opens the first three planes. The others list the level each waits for.
			PlayerPrefs.SetInt("levelMax", 7);
			ToLevelSelect();
			Press("hangar");
			Assert.Equal("moo_vselect", Menu);
			var seen = new List<string>();
			for (int i = 0; i < 6; i++)
			{
				if (i > 0) Press("next");
				string locked = Shown.Split('\n').FirstOrDefault(l => l.StartsWith("Unlocked after level"));
				// A locked plane has no play button, so its lock line is added to the name.
				seen.Add(PlaneShown + (CanClick("play") ? "" : " / " + locked));
			}
			Assert.Equal(new[] { "FlyLite", "Greenstar", "Qu", "Air Euro / Unlocked after level 12", "Firebrand / Unlocked after level 16", "Elf Air / Unlocked after level 19" }, seen);
			Assert.Contains("Ho ho ho!", Shown);
			// The list wraps both ways: past the last comes the first, and before the first comes
			// the last.
			Press("next");
			Assert.Equal("FlyLite", PlaneShown);
			Press("prev");
			Assert.Equal("Elf Air", PlaneShown);
			Press("next");
			// The selected id follows the plane on show.
			Assert.Equal(0, AirportManager.selectedAirplaneId);
			Press("back");
			Assert.Equal("moo_levelselectsimple", Menu);
			Restore(kept);
			NoNewErrors();
		}

		[Fact]
		public void RateScreen_AfterLevel13YesOpensTheStorePage()
		{
			var kept = Keep("shownRateScreen");
			bool was = Persistent.shownRateScreen;
			// Both the in-memory flag and the pref have to be clear for the rate screen to come
			// up.
			Persistent.shownRateScreen = false;
			PlayerPrefs.SetInt("shownRateScreen", 0);
			Complete(13);
			Press("nextlevel");
			Assert.Equal("moo_ratescreen", Menu);
			// Play.Click would read the screen and clear Session.opened before it is checked.
			PressKeepingOpened("yes");
			Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.veldevan.seaplane" }, Session.opened);
			Assert.Equal("moo_levelselectsimple", Menu);
			Assert.Equal("1", Saved("shownRateScreen"));
			Restore(kept);
			Persistent.shownRateScreen = was;
			NoNewErrors();
		}

		// ---- the rules behind them ----

		[Fact]
		public void LevelButtons_Pack2UsesLevelMax2AndBadgesShowTimeAndHoopsOnUnlockedLevels()
		{
			// Every key this test writes is kept, so that the badges and locks seen by later tests
			// are unchanged.
			var kept = Keep("levelMax", "levelMax2", "completed_1", "completed_4", "timePassed_1", "hoopsPassed_1", "timePassed_2", "hoopsPassed_2", "timePassed_3", "hoopsPassed_3", "timePassed_20", "hoopsPassed_20");
			// With no time or hoops keys, unlocked level 3 still shows both badges off. Only
			// locked levels show none.
			PlayerPrefs.DeleteKey("timePassed_2");
			PlayerPrefs.DeleteKey("hoopsPassed_2");
			PlayerPrefs.SetInt("levelMax", 2);
			PlayerPrefs.DeleteKey("levelMax2"); // pack 2 never played: its first level is open
			PlayerPrefs.SetInt("completed_1", 1);
			PlayerPrefs.SetInt("completed_4", 1);
			// Pref suffixes are zero-based level IDs: _1 is level 2, _20 is level 21.
			PlayerPrefs.SetInt("timePassed_1", 0);
			PlayerPrefs.SetInt("hoopsPassed_1", 0);
			PlayerPrefs.SetInt("timePassed_3", 1); // on a locked level: no badges
			PlayerPrefs.SetInt("hoopsPassed_3", 1);
			PlayerPrefs.SetInt("timePassed_20", 0);
			PlayerPrefs.SetInt("hoopsPassed_20", 1);

			// World index 1 is the second pack.
			ToLevelSelect(1);
			Frames(20);
			string shown = Shown;
			Assert.Contains("[level_1] Level 21 unlocked", shown);
			Assert.Contains("[level_2] Level 22 locked", shown);
			Assert.Equal("sub_timer_off sub_hoops_on", Badges("level_1"));
			Assert.Equal("", Badges("level_2"));
			Press("level_1"); // the brief of level 21
			Assert.True(WaitFor(() => Shown.Contains("Mission: 21: Rainy Refresher"), 100), Shown);
			Press("back");

			ToLevelSelect(0);
			Frames(20);
			Assert.Equal("sub_timer_off sub_hoops_off", Badges("level_2"));
			Complete(2); // a replay in time earns the timer badge, and the list shows it
			Press("nextlevel");
			Frames(20);
			Assert.Equal("sub_timer_on sub_hoops_off", Badges("level_2"));
			Assert.Equal("sub_timer_off sub_hoops_off", Badges("level_3"));
			Assert.Equal("", Badges("level_4"));
			Restore(kept);
			NoNewErrors();
		}

		[Fact]
		public void RateScreen_AskedOncePerSessionFromLevel13AndNeverOnceRated()
		{
			var kept = Keep("shownRateScreen");
			bool was = Persistent.shownRateScreen;
			Persistent.shownRateScreen = false;
			PlayerPrefs.SetInt("shownRateScreen", 0);

			Complete(12); // currentLevelID 11: too early
			Press("nextlevel");
			Assert.Equal("moo_levelselectsimple", Menu);
			Complete(14);
			Press("nextlevel");
			Assert.Equal("moo_ratescreen", Menu);
			// No leaves the pref at 0 and opens nothing. Only the in-memory flag stops a second
			// ask.
			PressKeepingOpened("no");
			Assert.Empty(Session.opened);
			Assert.Equal("moo_levelselectsimple", Menu);
			Assert.Equal(0, PlayerPrefs.GetInt("shownRateScreen"));
			Complete(14); // asked already this session
			Press("nextlevel");
			Assert.Equal("moo_levelselectsimple", Menu);

			Persistent.shownRateScreen = false; // a new session, but rated before
			PlayerPrefs.SetInt("shownRateScreen", 1);
			Complete(14);
			Press("nextlevel");
			Assert.Equal("moo_levelselectsimple", Menu);

			Restore(kept);
			Persistent.shownRateScreen = was;
			NoNewErrors();
		}
	}
}
