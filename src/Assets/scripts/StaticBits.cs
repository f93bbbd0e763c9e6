/*
 * Opens the app's store page from its bundle ID and saves in player preferences that the rate
 * screen was shown.
 */
using UnityEngine;

public class StaticBits
{
	public const string bundleID = "com.veldevan.seaplane";
	
	public static string moreGamesURL = "https://play.google.com/store/apps/developer?id=veldevan+Games";
	
	public static void RateMe()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleID);
		PlayerPrefs.SetInt("shownRateScreen",1);
		PlayerPrefs.Save();
	}
}
