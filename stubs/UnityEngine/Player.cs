// Stand-in for Unity's engine (UnityEngine): Time, Input, Application, Screen, PlayerPrefs, Resources, Debug.
// Input is fed by the host each frame; PlayerPrefs lives in a text file that the host names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta;
		static float scale = 1f;

		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = Engine.frameTime;
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float timeScale { get { return scale; } set { scale = Mathf.Clamp(value, 0f, 100f); } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
		static bool[] mouse = new bool[3], previousMouse = new bool[3];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 acceleration { get; private set; }
		public static bool multiTouchEnabled { get; set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && previous.Contains(key); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouse[button] && !previousMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouse[button] && previousMouse[button]; }

		// Unity's default input manager buttons and axes
		public static bool GetButton(string buttonName)
		{
			switch (buttonName)
			{
				case "Jump": return GetKey(KeyCode.Space);
				case "Fire1": return GetKey(KeyCode.LeftControl) || mouse[0];
				case "Fire2": return GetKey(KeyCode.LeftAlt) || mouse[1];
				default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
			}
		}

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		static float Axis(KeyCode pos, KeyCode altPos, KeyCode neg, KeyCode altNeg)
		{
			float v = 0f;
			if (GetKey(pos) || GetKey(altPos)) v += 1f;
			if (GetKey(neg) || GetKey(altNeg)) v -= 1f;
			return v;
		}

		// ---- fed by the host ----
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { mouse[button] = down; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
		public static void SetTouches(Touch[] value) { touches = value ?? new Touch[0]; }

		internal static void EndFrame()
		{
			previous = new HashSet<KeyCode>(held);
			previousMouse = (bool[])mouse.Clone();
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// set by the host: a desktop player unless it starts as the editor
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// This stub always gives 0, while Unity gives the index of the level loaded last.
		/// </summary>
		public static int loadedLevel { get { return 0; } }

		public static event LogCallback logMessageReceived;
		public static event Action quitting;
		public static event Action<string> urlOpened;

		/// <summary>
		/// This stub only raises urlOpened for the host and opens nothing, while Unity hands the
		/// address to the system browser.
		/// </summary>
		public static void OpenURL(string url) { if (urlOpened != null) urlOpened(url); }
		/// <summary>
		/// This stub only raises quitting and keeps running, while Unity also shuts the player
		/// down.
		/// </summary>
		public static void Quit() { if (quitting != null) quitting(); }
		public static void LoadLevelAdditive(int index) { Engine.QueueLoad(index, null); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.QueueLoad(index, op);
			return op;
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// These calls only forward to logMessageReceived, with an empty stack trace except for
		/// exceptions, while Unity also writes to the console and log and supplies a trace.
		/// </summary>
		public static void Log(object message) { Application.Log("" + message, "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log("" + message, "", LogType.Warning); }
		public static void LogError(object message) { Application.Log("" + message, "", LogType.Error); }
		public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
		// pauses the editor; a player goes on
		public static void Break() { }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 960 by 640 in this stub, while Unity reports the real window or
		/// screen size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class iPhoneSettings
	{
		public static bool screenCanDarken { get; set; } = true;
	}

	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Engine.LoadAsset(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		/// <summary>
		/// This stub frees nothing and returns an operation that is already done, while Unity
		/// unloads unused assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// values by key in a text file: one "type<TAB>key<TAB>value" line each, read at Open and written by Save
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				if (parts[0] == "i") values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				if (parts[0] == "f") values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				if (parts[0] == "s") values[key] = Uri.UnescapeDataString(parts[2]);
			}
		}

		public static void Save()
		{
			if (file == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
				string value = kv.Value is string ? Uri.EscapeDataString((string)kv.Value) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(value).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			File.WriteAllText(file, sb.ToString());
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
