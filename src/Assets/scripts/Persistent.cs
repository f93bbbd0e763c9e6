/*
 * Acts as the one long-lived scene object: it clears the loading screen, starts ads and the object
 * pool once, and then drives the game's global per-frame ticks. Awake keeps only the first
 * instance through the static m_created flag and publishes it as self; later copies destroy
 * themselves. LateUpdate shows the intro once, eases Time.timeScale toward swooshTarg, which the
 * hint pauses set, and calls the level, boat and billboard static updates. Static state also
 * tracks the toast countdown, escape-key handling and the back screen.
 */
using UnityEngine;

public class Persistent : MonoBehaviour
{
	public GameObject sourceFire;
	
	/// <summary>
	/// True while the back screen is up. It stops the time easing in LateUpdate and freezes the
	/// frame counter in FixedUpdate.
	/// </summary>
	public static bool inBackScreen = false;
	public MooMenu backScreen;

	public GameObject gui_main;
	public GameObject introCube;
	
	private bool did_show_intro = false;
	public GameObject radar_quad;
	public GameObject velo_quad;
	public GameObject altimeter_quad;
	
	public AudioSource hitSource;
	private int fixedFrameCount = 0;

	public GameObject introMenu;

	/// <summary>
	/// Static, so it outlives scene loads. Any later Persistent is destroyed in Awake.
	/// </summary>
	private static bool m_created = false;


	public static bool frustration = true;
	
	public static bool forceTutorial = false;
	public static bool debugButtons = false;
	public static bool testing = false;
	public static bool disableHints = false;
	
	public static bool disableIntroHints = false;
	public static bool disableAds = false;
	
	public static bool disableIAS = false;

	public static bool shownRateScreen = false;

	public static bool analogue = true;

	public static bool inEditor{
		get{
			return (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor);
		}
	}
	
	public static bool debug_enable_levels = false;
	public static bool debug_disable_arrows = false;

	public static int toastTimer = -1;
	public static bool lockCamera = false;
		
	private void Awake(){
		
		if (!m_created) {
			if(inEditor){
				RootLoader.StoreType st = RootLoader.getStore;
			}
			GameObject loading_text = GameObject.Find ("GUIText_Loading");
			if(loading_text){
				Destroy(loading_text.gameObject);
			}
			
			GameObject loading_texture = GameObject.Find ("GUITexture_Loading");
			if(loading_texture){
				Destroy(loading_texture.gameObject);
			}
			
			GameObject loading_camera = GameObject.Find ("CAM_Loading");
			if(loading_camera){
				Destroy(loading_camera.gameObject);
			}
				
			m_created = true;
			self = this;
			AdHandler.init (false);
			// PoolManager.init does nothing if a pool holder already exists.
			PoolManager.init ();
			Resources.UnloadUnusedAssets();
		} else {
			Destroy (this.gameObject);
		}
	}
	
	
	public static bool isShowingInterstitial = false;
	
	public static Persistent self;
	
	
	void OnApplicationFocus (bool focusStatus)
	{
		if (focusStatus == false) {
			paused = true;
		} else {
			paused = false;
		}
	}
	
	private void LateUpdate ()
	{
		
		if (did_show_intro == false) {
			did_show_intro = true;
			inBackScreen = false;
			// The preference defaults to 1, so tilt stays on unless the stored value is 0 or
			// below.
			if(PlayerPrefs.GetInt ("tilt_enabled",1) > 0){
				ControlHandler.tilt_enabled = true;
			}else{
				ControlHandler.tilt_enabled = false;
			}
			
			Moo_Intro.show ();
		}
		
		if (inBackScreen == false) {
			
			if(Time.timeScale != swooshTarg){
				// Closes 1/20 of the gap each frame. From 1 toward 0 this goes 1, 0.95, 0.9025 and
				// so on, and snaps to 0 after about 59 frames, when the gap drops under 0.05.
				Time.timeScale += (swooshTarg - Time.timeScale) /20;
				if(Mathf.Abs(Time.timeScale - swooshTarg)<0.05f){
					Time.timeScale = swooshTarg;
				}
			}
			
			// FixedUpdate does not run at timeScale 0, so the fixed ticks are driven from here
			// once per frame.
			if (Time.timeScale == 0) {
				LevelScript.fixedTick ();
				Instructor.self.FixedUpdate ();//needs a little nudge to stop hints from ticking when paused
			}
		}
		LevelManager.tick ();
		
		BoatScript.staticUpdate ();
		
		Billboarder.StaticUpdate ();
	}
	
	private static float swooshTarg = 1;
	
	public static bool isPausedForHint{
		get{
			// Checks the target rather than the current timeScale, so this is true as soon as
			// doHintPause is called, even while time is still easing down.
			return swooshTarg == 0;
		}	
	}

	public static void doHintPause ()
	{
		swooshTarg = 0;
		SoundHandler.pauseAll ();
	}

	public static void undoHintPause ()
	{
		swooshTarg = 1;
		SoundHandler.unPauseAll ();
	}

	public static string lastToastText = string.Empty;

	/// <summary>
	/// At -1, escape is watched. After the back screen opens it is set to 10 and counts down by one
	/// per call before escape is watched again.
	/// </summary>
	private static int ignoreEscapeCount = -1;
	
	private static bool escWasDown = false;

	public static void checkEscapeKeyForExitScreen()
	{
		if (ignoreEscapeCount > -1) {
			ignoreEscapeCount--;
		}
		
		if (ignoreEscapeCount == -1 && self != null) {
			if (! inBackScreen && !inBackScreen) {
				if (Input.GetKeyUp(KeyCode.Escape)) {
					// A key-up opens the screen only if a key-down was seen while watching. A
					// press that began during the ignore window is therefore dropped.
					if(escWasDown){
						ignoreEscapeCount = 10;
						escWasDown = false;
						showBackScreen ();
					}
					escWasDown = false;
				}
				
				if (Input.GetKeyDown(KeyCode.Escape)) {
					escWasDown = true;
				}
			}
		}
	}

	public static bool isMobile ()
	{
		return (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
	}

	public static void ToastIfEmpty (string inString)
	{
		// A toast shows only when none is active (timer -1). The error is logged either way.
		if (toastTimer < 0) {
			Toast (inString);
		}
		Debug.LogError( "ERROR: " + inString);
	}

	public static bool isToastShowing{
		get{
			return toastTimer>-1;	
		}
	}

	public static void Toast (string inString)
	{
		
		if( ! self ){
			return;
		}
		
		lastToastText = inString;
			
		self.toast1.text = inString;
		self.toast2.text = inString;
		self.toast1.gameObject.SetActive(true);
		self.toast2.gameObject.SetActive(true);
		// FixedUpdate counts this down: 80 fixed steps is 1.6 seconds at the default 0.02 s step.
		toastTimer = 80;
	}
	
	public static int crash_reason;
	
	/// <summary>
	/// Codes for crash_reason.
	/// </summary>
	public static int CRASH_REASON_TOOCLOSE = 0; 
	public static int CRASH_REASON_CRASH = 1; 
	public static int CRASH_REASON_ROUGH_LANDING = 2; 
	public static int CRAASH_REASON_OUT_OF_MISSILES = 3;
	public static int CRAASH_REASON_OOB = 4;
	

	public GUIText toast1;
	public GUIText toast2;
	
	public PhysicMaterial mat_slippy;
	public PhysicMaterial mat_notslippy;

	
	public static bool paused = false;

	private void FixedUpdate ()
	{
		LevelScript.fixedTick ();

		if (toastTimer > -1) {
			toastTimer --;
			if (toastTimer == -1) {
				self.toast1.gameObject.SetActive(false);
				self.toast2.gameObject.SetActive(false);
			}
		}
		
		// Chatter plays at count 10 and, with 80% odds, at each nonzero multiple of 800, only
		// while a level is playing.
		if(((fixedFrameCount%800 == 0 && fixedFrameCount!= 0 && Random.value > 0.2f) && fixedFrameCount > 2) || fixedFrameCount == 10)
		{
			if (LevelManager.playing) {
				SoundHandler.playChatter ();
			}		
		}
		
		if (inBackScreen == false) {
			fixedFrameCount ++;
		}

	}

	private bool shiftDown = false;
	private void Update(){
		shiftDown = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
		// Editor-only debug keys: R restarts the level, F8 triggers lightning, Shift+F9 wipes
		// PlayerPrefs, and F6 sets testing.
		if (inEditor) {
			if (Input.GetKeyDown(KeyCode.R) && LevelManager.playing == true) {
					LevelManager.restartLevel ();
			}
			
			if (Input.GetKeyDown(KeyCode.F8)) {
				DayNightManager.doLightning ();
			}
			if (Input.GetKeyDown(KeyCode.F9) && shiftDown) {//reset playerprefs
				PlayerPrefs.DeleteAll();
				PlayerPrefs.Save();
			}
			if (Input.GetKeyDown(KeyCode.F6)) {
				testing = true;
			}
		}
	}
	
	
	public static void showBackScreen ()
	{
		// Stops time at once rather than easing; the easing in LateUpdate is skipped while
		// inBackScreen is true.
		Time.timeScale = 0;
		inBackScreen = true;
		
		CameraFollow2D.self.GetComponent<Camera>().enabled = false;
		
		if (LevelManager.playing == true) {
			Motorcycle_Controller.pause ();
			MooHud.hide (MooHud.self.radar_quad);
		}
		
		//deactivate the current menu because he will be in center screen and there might be a tap on it
		if(MooManager.self.currentMenu != null){
			MooManager.self.currentMenu.gameObject.SetActive(false);
		}
		self.backScreen.set_popped_by_manager ();
		self.backScreen.gameObject.SetActive(true);
		self.backScreen.popUp ();
		
		self.gui_main.SetActive(false);	
		
		AdHandler.hideAdvert();
	}

	public static void hideBackScreen ()
	{
		// Sets time to 1; from there LateUpdate eases it toward swooshTarg.
		Time.timeScale = 1;
		inBackScreen = false;
		CameraFollow2D.self.GetComponent<Camera>().enabled = true;
		
		if (LevelManager.playing == true) {
			Motorcycle_Controller.unpause ();
			MooHud.show (MooHud.self.radar_quad);
		}
		
		self.backScreen.gameObject.SetActive(false);
		
		//reactivate the current menu because he will be back in his original positio
		if(MooManager.self.currentMenu != null){
			MooManager.self.currentMenu.gameObject.SetActive(true);
		}
		
		self.gui_main.SetActive(true);
		
		
		//only show ads when not in the back screen and not the top menu
		if(MooManager.self.currentMenu != null){
			MooManager.self.currentMenu.updateAdMob();
		}
	}
}
