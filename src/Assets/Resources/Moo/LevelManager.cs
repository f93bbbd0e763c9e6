/*
 * Runs the level lifecycle through static state. LoadLevel stores the requested index and shows
 * the loading screen, and continueLoading then clears the old level and instantiates the level
 * prefab and the plane. The plane and the level report back in either order, and the second report
 * runs LoadingComplete, which places the landing and pickup triggers and starts play.
 * LevelComplete and LevelCrash stop play and show the result screens, and ClearLevel resets the
 * game subsystems before each load.
 */
using UnityEngine;
using System;

/// <summary>
/// This manages the loading, ending and displaying of the levels themselves.
/// LoadLevel shows the loading screen, continueLoading then creates the level and the plane.
///
/// restartLevel is called to restart the current level.
/// </summary>

public class LevelManager : MonoBehaviour {
	
	/// <summary>
	/// 0 makes LevelComplete update levelMax; any other value makes it update levelMax2.
	/// </summary>
	public static int currentWorld = 0;
	public static int currentLevelID = -1;
	
	public static bool playing = false;
	public static bool loading = false;
	
	static int retryCount = 0;
	public static void checkInterstitial()
	{
		// Shows an interstitial on every third call, for example at counts 3, 6 and 9.
		retryCount++;
		if(retryCount%3 == 0)
		{
			AdHandler.showInterstitial(false);
		}
		
		
	}
	
	
	
	static int _numplays_cache = -1;
	public static int numPlays
	{
		get
		{
			if(_numplays_cache==-1)
			{
				_numplays_cache = PlayerPrefs.GetInt("numPlays",0);
			}
			return _numplays_cache;
		}
		set
		{
			_numplays_cache = -1;
			// The assigned value is ignored: the stored count plus one is written, so numPlays++
			// adds exactly one. The cache is cleared so the next read reloads it.
			PlayerPrefs.SetInt("numPlays",numPlays+1);
			_numplays_cache = -1;
			
			PlayerPrefs.Save();
			
			
		}
	}
	
	
	public static void doNextLevelAndInvokeRateScreen()
	{
		AdHandler.showInterstitial(false);
		
		// From index 12 on, the rate screen appears at most once per session, and not at all once
		// the stored shownRateScreen flag is 1; otherwise level select opens.
		if((currentLevelID >= 12) && (PlayerPrefs.GetInt("shownRateScreen")!=1))
		{
			if(Persistent.shownRateScreen==false){
				Persistent.shownRateScreen = true;
				Moo_RateScreen.show();
				
			} else {
				
				Moo_LevelSelectSimple.show();
				
			}
		}else{
			
			Moo_LevelSelectSimple.show();
			
		}
	}
	
	public static void restartLevel()
	{
		checkInterstitial();
		MooHud.hideEverything();
		LoadLevel(currentLevelID);
	}
	
	public static void tick(){
		
		if(Persistent.inEditor && Input.GetKeyDown(KeyCode.C) )
		{
			LevelManager.LevelComplete();
		}
		
		// Checked at most every 2.5 seconds; the timer restarts even when nothing is hidden.
		if(Time.time > lastAdHideTime + 2.5f)
		{
			if(playing && Motorcycle_Controller.self != null && Motorcycle_Controller.self.isGoodToGo())	
			{
				AdHandler.hideAdvert();
			}
			
			lastAdHideTime = Time.time;
		}
	}
	

	
	public static int levelCache = -1;
	
	public static int briefCache = -1;
	
	public static bool has_selected_one_level = false;
	
	//retry the level without the options menu starting up
	public static void loadFromBrief()
	{
		ClearLevel();
		LoadLevel(briefCache);
	}
	
	/// <summary>
	/// remembers the level and shows its brief.
	/// </summary>
	public static void ShowBrief(int inLevel)
	{
		briefCache = inLevel;
		
		Moo_Brief.show();
		
		
		
		
	}
	
	public static void LoadLevel(int inLevel)
	{
		
		has_selected_one_level = true;
		
		
		Moo_LoadingScreen.show();
		
		
		loading = true;
		
		
		// continueLoading reads this later and sets it back to -1, so LoadLevel itself creates
		// nothing.
		levelCache = inLevel;
		
		
		LoopScript.reset();
		MooManager.hideAllMenus();
		Moo_LoadingScreen.show();
		
		
	}
	
	public static void continueLoading()
	{
		continueLoadingLevel(levelCache);
	}
	
	
	static bool level_has_loaded = false;
	static bool bike_has_loaded = false;
	
	
	//actually load stuff here
	static void continueLoadingLevel(int inLevel)
	{
		// ClearLevel resets currentLevelID to -1, so the check below passes for any index other
		// than -1.
		ClearLevel();
		levelCache = -1;
			
		if(currentLevelID!=inLevel){
			
			// Prefab names are one-based: index 0 loads lev_1 and index 11 loads lev_12.
			levelInstance = (GameObject)Instantiate(Resources.Load("lev_" + (inLevel+1).ToString(),typeof(GameObject)));
			
		}
			
		// Runs after the level prefab exists; LoadingComplete later reads AirportManager's current
		// end and mid points.
		AirportManager.findPoints();
		
		bikeInstance = (GameObject)Instantiate(Resources.Load("planeglobal",
			typeof(GameObject)));
			
		currentLevelID = inLevel;
		
	}

	static GameObject bikeInstance;
	static GameObject levelInstance;
	
	
	
	
	/// <summary>
	/// Both flags must be set, in either order; ClearLevel clears them for the next load.
	/// </summary>
	public static void RegisterBikeDidLoad()
	{
		bike_has_loaded = true;
		
		if(bike_has_loaded && level_has_loaded)
		{
			LoadingComplete();
		}
		
	}
	
	public static void RegisterLevelDidLoad()
	{
		level_has_loaded = true;
		
		if(bike_has_loaded && level_has_loaded)
		{
			LoadingComplete();
		}
		
		
	}
	
	
	
	static void LoadingComplete()
	{
		MooManager.hideAllMenus();
		
		MooHud.hideEverything();
		MooHud.showGameStuff();
		AdHandler.hideAdvert();
		
		CameraFollow2D.self.menumode = false;
		
		Persistent.toastTimer = 1;
		
		numPlays ++;
		GoogleAnalytics.LogEvent("numplays","numplays","number of levels loaded",numPlays);
		
		
		// The landing trigger copies the end point's position and facing; the pickup trigger does
		// the same with the mid point.
		GameObject trig_end = (GameObject)Instantiate(Resources.Load("trig_landing",typeof(GameObject)));
		trig_end.transform.position = AirportManager.currentEndPoint.gameObject.transform.position;
		trig_end.transform.forward = AirportManager.currentEndPoint.gameObject.transform.forward;
		
		
		GameObject trig_pickup = (GameObject)Instantiate(Resources.Load("trig_pickup",typeof(GameObject)));
		trig_pickup.transform.position = AirportManager.currentMidPoint.gameObject.transform.position;
		trig_pickup.transform.forward = AirportManager.currentMidPoint.gameObject.transform.forward;
		
		
		playing = true;
		loading = false;
		BoatScript.cleanup();
	}
	
	public static bool isFreeplay
	{
		get
		{
			return currentLevelID == 40;
		}
	}
	
	public static void LevelComplete()
	{
		playing = false;
	
		Motorcycle_Controller.setFinished();
		
		if(isFreeplay)
		{
			GoogleAnalytics.LogEvent("gameplay","levelpassed","freeplay",0);
		}else if(currentWorld == 0)
		{
		
			// Progress only moves forward: with levelMax 4, finishing index 4 stores 5, while
			// replaying index 2 changes nothing. A stored 20 stays as it is, as does 40 for world
			// 2.
			if((PlayerPrefs.GetInt("levelMax",0) <= currentLevelID) && PlayerPrefs.GetInt("levelMax") != 20)
			{
				PlayerPrefs.SetInt("levelMax",currentLevelID + 1);
			}
	
			GoogleAnalytics.LogEvent("gameplay","levelpassed","world1, level " , currentLevelID + 1);
		
		} else
		{
		
			if((PlayerPrefs.GetInt("levelMax2",0) <= currentLevelID) && PlayerPrefs.GetInt("levelMax2") != 40)
			{
				PlayerPrefs.SetInt("levelMax2",currentLevelID + 1);
			}
	
			GoogleAnalytics.LogEvent("gameplay","levelpassed","world2, level " , currentLevelID + 1);
		}
		
		
		MooHud.hideEverything();
		
		 
		GoogleAnalytics.LogEvent("gameplay","level passed","level passed",currentLevelID + 1);
		Moo_LevelPassed.show();
		
		
	}
	
	
	public static void LevelCrash()
	{
		playing = false;
		
		
		Motorcycle_Controller.setCrashed();
		
		// A too-close reason is reported as an ordinary crash.
		if(Persistent.crash_reason == Persistent.CRASH_REASON_TOOCLOSE )
		{
			Persistent.crash_reason = Persistent.CRASH_REASON_CRASH;
		}
		
		SoundHandler.playClip(SoundHandler.self.clip_crash,true,1);
		SoundHandler.playClip(SoundHandler.self.clip_crash_2,true,1);
		
		Moo_LevelFailed.show();
		
		GoogleAnalytics.LogEvent("gameplay","level failed","level failed",currentLevelID + 1);
		
		MooHud.hideEverything();
	}
	static float lastAdHideTime;
	
	
	public static void ClearLevel(bool reloadingSameLevel = false)
	{
		DayNightManager.cleanup();
		LevelScript.clearMe();
		
		
		Game_Passenger.cleanUp();
		Game_Missile.cleanup();
		Game_Tutorial.cleanup();
		Game_Seaplane.cleanUp();
		
		Missile.cleanup(); 
		MissileHandler.cleanUp();
		TargetLocator.cleanup();
		TargetDisplay.cleanup();
		Screen.sleepTimeout= SleepTimeout.SystemSetting;
		iPhoneSettings.screenCanDarken = true;
		
		NativeTools.clearWakeLock();
		
		Bezier.clearBeziers();
		
		BoardingTriggers.cleanup();
		
		MooHud.hideEverything();
		MeshRadar.clearTargets();
		
		
		MeshRadar.clearTargets();
		CameraFollow2D.self.menumode = true;
		CameraFollow2D.gotoIntroPosition();
		
		
		AdHandler.hideAdvert();
		
		DayNightManager.setTime(1f);
		
		CameraFollow2D.disableWind();
		Persistent.doHintPause();
		
		ControlHandler.resetJoysticks();
		
		reloadingSameLevel = false;
		
		ControlHandler.throttleDown = false;
		
		if(bikeInstance != null)
		{
			GameObject.Destroy(bikeInstance);
		}
		bike_has_loaded = false;
		
		if((reloadingSameLevel == false) && levelInstance != null)
		{
			// DestroyImmediate removes the old level before continueLoadingLevel instantiates the
			// next one in the same call; the plane's Destroy completes later.
			GameObject.DestroyImmediate(levelInstance);
		}
		level_has_loaded = false;
		
		
		Instructor.hideAll(false);
		
		Persistent.Toast(string.Empty);
		
		if(reloadingSameLevel==false){
			currentLevelID = -1;
		}
		
		ControlHandler.hideControls(true);
		
		playing = false;
		LoopScript.reset();
		
		// Unloads unreferenced assets and forces a collection once the instances are destroyed.
		Resources.UnloadUnusedAssets();
		GC.Collect(0, GCCollectionMode.Forced);
		NativeTools.runGarbageCollector();
		
		
	}
	
	
}
