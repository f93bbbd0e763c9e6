// The start (host): runs the game as Unity's player would. It registers the scenes and prefabs, loads
// scene 0, steps frames, feeds typed input (keys, clicks, tilt) and prints what is on screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Seaplane
{
	/// <summary>
	/// Drives the engine one frame at a time, turns typed commands into input and renders the
	/// visible UI and flight state as plain text.
	/// </summary>
	public class Game
	{
		/// <summary>
		/// How many frames run after each input, so the game can respond before the screen is read.
		/// It is also the default count for `wait`.
		/// </summary>
		public const int settleFrames = 25;
		public const string usage = "commands: click NAME | key K[+K2...] [N] | tilt X Y Z | wait N | look | quit";

		/// <summary>
		/// URLs reported through Application.urlOpened. Screen prints them and then clears the
		/// list, so each URL is shown once.
		/// </summary>
		public readonly List<string> opened = new List<string>();
		/// <summary>
		/// Each exception message with its stack trace. Entries are collected even when no log
		/// writer was given.
		/// </summary>
		public readonly List<string> errors = new List<string>();
		public bool quit { get; set; }
		readonly TextWriter log;

		Game(TextWriter log) { this.log = log; }

		// starts the game from scene 0, with progress kept in prefsPath
		public static Game Start(string prefsPath, bool editor, TextWriter log = null)
		{
			Game game = new Game(log);
			// The platform is set before anything is registered or loaded, so code in the first
			// scene already sees the editor or player value.
			Application.platform = editor ? RuntimePlatform.WindowsEditor : RuntimePlatform.LinuxPlayer;
			PlayerPrefs.Open(prefsPath);
			Scenes.Register();
			Prefabs.Register();
			// The handlers are attached before LoadScene, so URLs, quits and exceptions raised
			// while scene 0 builds are also caught.
			Application.urlOpened += url => game.opened.Add(url);
			Application.quitting += () => game.quit = true;
			Application.logMessageReceived += game.Log;
			Engine.LoadScene(0);
			// One frame is stepped so that scene 0's objects run before the first screen is read.
			game.Frames(1);
			return game;
		}

		void Log(string message, string stack, LogType type)
		{
			// Only exceptions carry their stack trace into the log, on the following line.
			if (log != null) log.WriteLine(type + ": " + message + (type == LogType.Exception ? "\n" + stack : ""));
			if (type == LogType.Exception) errors.Add(message + "\n" + stack);
		}

		public void Frames(int n)
		{
			// The loop stops as soon as quit turns true, so no frames run after the game has quit.
			for (int i = 0; i < n && !quit; i++) Engine.Step();
		}

		// runs one typed command and returns the screen after it
		public string Run(string line)
		{
			// A null separator array splits on any whitespace, and empty parts are dropped. "  key
			// W+Space 10 " becomes ["key", "W+Space", "10"].
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return Screen();
			try
			{
				// The command word is matched case-insensitively. Arguments keep their case until
				// they are parsed.
				switch (w[0].ToLowerInvariant())
				{
					case "click":
						if (w.Length < 2) return usage;
						if (!Click(w[1])) return "nothing visible to click named " + w[1] + "\n" + Screen();
						break;
					case "key":
						if (w.Length < 2) return usage;
						// Each '+'-separated name is parsed case-insensitively as a KeyCode.
						// "w+space 10" holds W and Space for 10 frames. An unknown name throws
						// ArgumentException, and a bad count throws FormatException; both are
						// caught below.
						Key(w[1].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray(), w.Length > 2 ? int.Parse(w[2]) : 1);
						break;
					case "tilt":
						if (w.Length < 4) return usage;
						Tilt(Number(w[1]), Number(w[2]), Number(w[3]));
						break;
					case "wait":
						// `wait` with no count runs settleFrames frames.
						Frames(w.Length > 1 ? int.Parse(w[1]) : settleFrames);
						break;
					case "look":
						break;
					case "quit":
						Quit();
						break;
					default:
						return usage;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
			{
				return "bad command: " + line.Trim() + "\n" + usage;
			}
			return Screen();
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		public void Quit()
		{
			// Prefs are saved before quit is set, so the save happens even if no further frame
			// runs.
			PlayerPrefs.Save();
			quit = true;
		}

		// mouse down on the visible clickable's collider, as the UI camera sees it, and up on the next frame
		public bool Click(string name)
		{
			// Only visible, enabled clickables are searched. When several share a name, the first
			// one found is used.
			MooClick target = Clickables().FirstOrDefault(c => c.name == name);
			if (target == null) return false;
			// The mouse is placed at the screen point of the collider's centre as seen by
			// MooCam.cam. It is held down for one frame and released, and then the game gets
			// settleFrames to react.
			Input.SetMousePosition(MooCam.cam.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center));
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(settleFrames);
			return true;
		}

		public void Key(KeyCode[] keys, int frames)
		{
			foreach (KeyCode k in keys) Input.SetKey(k, true);
			// Math.Max holds the keys for at least one frame even when the count is 0 or negative.
			Frames(Math.Max(1, frames));
			foreach (KeyCode k in keys) Input.SetKey(k, false);
			Frames(settleFrames);
		}

		public void Tilt(float x, float y, float z)
		{
			// The acceleration is not reset afterwards, so the tilt stays in effect until the next
			// tilt command.
			Input.SetAcceleration(new Vector3(x, y, z));
			Frames(settleFrames);
		}

		// ---- the screen as text ----

		static bool Visible(Component c)
		{
			// An object counts as hidden if it is inactive, if its renderer is disabled, or if its
			// world scale is zero in x or y. An active object with no renderer counts as visible.
			if (!c.gameObject.activeInHierarchy) return false;
			Renderer r = c.GetComponent<Renderer>();
			Vector3 s = c.transform.lossyScale;
			return (r == null || r.enabled) && s.x != 0f && s.y != 0f;
		}

		public static IEnumerable<MooClick> Clickables()
		{
			return UnityEngine.Object.FindObjectsOfType<MooClick>().Where(c => Visible(c) && c.GetComponent<Collider>() != null && c.GetComponent<Collider>().enabled);
		}

		static IEnumerable<string> Lines(string text)
		{
			// Rich-text tags are stripped, each line is trimmed and blank lines are dropped.
			// "<b>Hi</b>\n  \nthere" yields "Hi" and "there".
			return TextOf(text).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
		}

		static string TextOf(string text) { return System.Text.RegularExpressions.Regex.Replace(text ?? "", "<.*?>", ""); }

		public static string MenuName()
		{
			// The back screen is checked first, so it takes priority over whatever menu is
			// current.
			if (Persistent.inBackScreen) return "moo_backscreen";
			if (MooManager.self != null && MooManager.self.currentMenu != null) return MooManager.self.currentMenu.name;
			return "none";
		}

		static readonly string[] badges = { "sub_timer_on", "sub_timer_off", "sub_hoops_on", "sub_hoops_off" };

		// the badges (timer and hoops, on or off) showing under owner, and not under another button
		static string Badges(Component owner, MooClick button)
		{
			// A badge counts only if its nearest MooClick ancestor is `button`. With a null
			// button, only badges outside every clickable are listed, which keeps a level button's
			// badges off the menu line.
			return string.Concat(owner.GetComponentsInChildren<Transform>().Where(t => badges.Contains(t.name) && Visible(t) && t.GetComponentInParent<MooClick>() == button).Select(t => " " + t.name));
		}

		public string Screen()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("== ").Append(MenuName()).Append(" ==");
			if (MooManager.self != null && MooManager.self.currentMenu != null) sb.Append(Badges(MooManager.self.currentMenu, null));
			sb.Append('\n');
			// Lines already printed by an earlier GUIText or TextMesh are not repeated.
			HashSet<string> seen = new HashSet<string>();
			List<MooClick> clickables = Clickables().ToList();
			foreach (GUIText g in UnityEngine.Object.FindObjectsOfType<GUIText>())
			{
				if (!g.enabled) continue;
				foreach (string l in Lines(g.text)) if (seen.Add(l)) sb.Append(l).Append('\n');
			}
			foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			{
				// Text that sits under a clickable is skipped here and printed on that clickable's
				// own line instead.
				if (!Visible(tm) || tm.GetComponentInParent<MooClick>() != null) continue;
				foreach (string l in Lines(tm.text)) if (seen.Add(l)) sb.Append(l).Append('\n');
			}
			foreach (MooClick c in clickables)
			{
				sb.Append('[').Append(c.name).Append(']');
				foreach (TextMesh tm in c.GetComponentsInChildren<TextMesh>())
				{
					// GetComponentsInChildren also returns the clickable's own TextMesh. That one
					// is excluded, so only text on child objects labels the button.
					if (Visible(tm) && tm != c.GetComponent<TextMesh>()) sb.Append(' ').Append(string.Join(" ", Lines(tm.text)));
				}
				sb.Append(Badges(c, c));
				sb.Append('\n');
			}
			string status = Status();
			if (status != null) sb.Append(status).Append('\n');
			foreach (string url in opened) sb.Append("opened ").Append(url).Append('\n');
			// The list is cleared after printing, so each URL appears on exactly one screen.
			opened.Clear();
			if (quit) sb.Append("The game has quit.\n");
			return sb.ToString().TrimEnd('\n');
		}

		public static string Status()
		{
			Motorcycle_Controller mc = Motorcycle_Controller.self;
			// Returns null on menus, that is whenever there is no plane, no current level id or no
			// level object.
			if (mc == null || LevelManager.currentLevelID < 0 || DeleteTestStuff.current == null) return null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			Vector3 p = mc.transform.position;
			string where = mc.onWater ? "on water" : (mc.onGround ? "on land" : "flying");
			StringBuilder sb = new StringBuilder();
			// The level number is shown one-based. The sign of the pitch value is flipped for
			// display.
			sb.Append(string.Format(inv, "level {0} | plane ({1:F1}, {2:F1}, {3:F1}) heading {4:F0} pitch {5:F0} roll {6:F0} alt {7:F1} speed {8:F1} {9}",
				LevelManager.currentLevelID + 1, p.x, p.y, p.z, mc.transform.eulerAngles.y, -mc.getPitchDegrees(), mc.getRollDegrees(), Motorcycle_Controller.altitude, mc.body.velocity.magnitude, where));
			DeleteTestStuff level = DeleteTestStuff.current;
			if (level.isSeaplane) sb.Append(" | fare ").Append(Game_Seaplane.gState);
			if (level.isRescue) sb.Append(string.Format(inv, " | lifted {0}/{1}", Game_Passenger.numLifted, Game_Passenger.maxPassengers));
			if (level.isMissile)
			{
				// Indicators and fires are counted only while their objects are active; null
				// entries are skipped.
				int marked = TargetDisplay.indicatorList.Count(g => g != null && g.activeSelf);
				int fires = MissileHandler.fireList.Count(f => f != null && f.gameObject.activeSelf);
				sb.Append(string.Format(inv, " | targets left {0} marked {1} fires {2}", TargetLocator.numTargsLeft(), marked, fires));
			}
			DayNightManager sky = DayNightManager.self;
			// The sky counts as night only while the skybox renderer holds the night material
			// itself.
			sb.Append(" | sky ").Append(sky.skyboxCam.material == sky.nightMaterial ? "night" : "day").Append(string.Format(inv, " light {0:F2}", sky.dayNight));
			sb.Append(" | rain ").Append(CameraFollow2D.self.rainEmitter.activeSelf ? "on" : "off");
			sb.Append(" | wind ").Append(CameraFollow2D.self.windEmitter.activeSelf ? "on" : "off");
			MeshRadar radar = MeshRadar.self;
			int dots = MeshRadar.texes.Count(t => t != null && t.GetComponent<Renderer>().enabled);
			sb.Append(string.Format(inv, " | radar {0} dots", dots));
			// A needle with zero x scale is taken as hidden and its angle is left out.
			if (radar != null && radar.needleBit.transform.localScale.x != 0f) sb.Append(string.Format(inv, " needle {0:F0}", radar.needleBit.transform.localEulerAngles.z));
			if (Time.timeScale == 0f) sb.Append(" | paused");
			return sb.ToString();
		}
	}
}
