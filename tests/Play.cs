// The one game every test shares (the game is all statics): started once through the host's own scenes,
// with its own prefs file, and driven as a player drives it: clicks, keys, tilt and frames.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Seaplane;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seaplane.Tests
{
	public static class Play
	{
		/// <summary>
		/// A fresh directory per run, so prefs from an earlier run or another process are never
		/// read back.
		/// </summary>
		public static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "seaplane-tests-" + Guid.NewGuid().ToString("N"), "prefs.txt");
		public static readonly Game Session;

		static Play()
		{
			// Invariant culture is set before the game starts, so numbers are formatted and parsed
			// the same on every machine's locale.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Session = Game.Start(prefsFile, false);
			Session.Frames(Game.settleFrames);
		}

		public static string Shown { get { return Session.Screen(); } }
		public static string Menu { get { return Game.MenuName(); } }

		public static void Editor(bool on)
		{
			Application.platform = on ? RuntimePlatform.WindowsEditor : RuntimePlatform.LinuxPlayer;
		}

		public static void Frames(int n) { Session.Frames(n); }
		public static void Key(KeyCode key, int frames = 1) { Session.Key(new[] { key }, frames); }

		public static void Click(string name)
		{
			if (!Session.Click(name)) Assert.Fail("nothing visible to click named " + name + "\n" + Shown);
		}

		public static bool CanClick(string name) { return Seaplane.Game.Clickables().Any(c => c.name == name); }

		public static bool WaitFor(Func<bool> done, int maxFrames = 3000)
		{
			// Checks once more after the last frame, so a condition met on that frame still
			// counts. Returns false rather than failing.
			for (int i = 0; i < maxFrames && !done(); i++) Session.Frames(1);
			return done();
		}

		// back to the level list of a world from whatever screen the game is on
		public static void ToLevelSelect(int world = 0)
		{
			Editor(false);
			// At most 30 screens are walked, so a loop between screens fails the test instead of
			// hanging.
			for (int i = 0; i < 30; i++)
			{
				string menu = Menu;
				if (menu == "moo_levelselectsimple" && LevelManager.currentWorld == world)
				{
					WaitFor(() => Time.timeScale == 1f, 200); // a hint's pause eases off
					return;
				}
				switch (menu)
				{
					case "moo_backscreen": Click("no"); break;
					case "moo_levelpassed": Click("nextlevel"); break;
					case "moo_messagebox": Click(CanClick("ok") ? "ok" : "no"); break;
					case "moo_ratescreen": Click("no"); break;
					case "moo_levelfailed": Click("retry"); break;
					case "moo_intro": Click("play"); break;
					case "moo_tiltselect": Click("touch"); break;
					case "moo_worldselect": Click(world == 0 ? "one" : "two"); break;
					case "moo_levelselectsimple":
					case "moo_brief":
					case "moo_vselect": Click("back"); break;
					default:
						// in a level: the exit button, or what it does while a hint holds the controls
						if (CanClick("exit")) Click("exit");
						else { Moo_Intro.show(); Frames(Game.settleFrames); }
						break;
				}
			}
			Assert.Fail("could not get back to the level list from " + Menu);
		}

		// picks level n (1-based) from the list, reads its brief and flies it, until the plane is under control
		public static void StartLevel(int n)
		{
			// Levels above 20 belong to world two, where n=23 clicks "level_3". The stored maximum
			// is only ever raised, to n-1, never lowered.
			int world = n > 20 ? 1 : 0;
			if (world == 0 && PlayerPrefs.GetInt("levelMax", 0) < n - 1) PlayerPrefs.SetInt("levelMax", n - 1);
			if (world == 1)
			{
				PlayerPrefs.SetInt("completed_4", 1);
				if (PlayerPrefs.GetInt("levelMax2", 20) < n - 1) PlayerPrefs.SetInt("levelMax2", n - 1);
			}
			ToLevelSelect(world);
			Frames(20);
			Click("level_" + (n - world * 20));
			Assert.Equal("moo_brief", Menu);
			Click("play");
			Assert.True(WaitFor(() => LevelManager.playing && Motorcycle_Controller.goodToGo), "level " + n + " did not start\n" + Shown);
		}

		public static Motorcycle_Controller Plane { get { return Motorcycle_Controller.self; } }
	}
}
