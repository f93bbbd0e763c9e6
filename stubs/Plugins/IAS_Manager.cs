// Stand-in for the in-app cross-promotion plugin (IAS_Manager): it fetches no adverts, so none is ever ready.
using UnityEngine;

public class IAS_Manager
{
	public class Logger
	{
		public void LogEvent(string category, string action, string label, long value) { GoogleAnalytics.LogEvent(category, action, label, value); }
	}

	public static IAS_Manager Instance = new IAS_Manager();

	public bool Main_IASReady { get { return false; } }
	public bool Backscreen_IASReady { get { return false; } }
	public Logger IAS_Log = new Logger();

	public void ResetMainBanners() { }
	public void ResetBackscreenBanners() { }
	public string GetAdURL(int index, bool backscreen) { return string.Empty; }
	public Texture GetAdTexture(int index, bool backscreen) { return null; }
}
