// Stand-in for the Google Analytics plugin: nothing is sent anywhere; each event is written to the log.
using UnityEngine;

public class GoogleAnalytics
{
	public static void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log("GoogleAnalytics: " + category + " / " + action + " / " + label + " / " + value);
	}

	public static void LogEvent(string message)
	{
		Debug.Log("GoogleAnalytics: " + message);
	}
}
