/*
 * Defines the game's menu screens on top of MooMenu, plus the TT text helpers. Most screens have a
 * static show that asks MooManager to display them by key string. Each screen's popUp prepares its
 * widgets and saved progress before calling base.popUp. Its buttonPressed reacts to button id
 * strings after the base handling, and safeUpdate is polled while it is active. Screens share
 * progress through PlayerPrefs keys such as "completed_N", "levelMax", "hoopsPassed_N" and
 * "timePassed_N", and through static state on LevelManager, LoopScript and Motorcycle_Controller.
 * TT wraps text in color tags and formats numbers with the current culture's separators.
 */
using UnityEngine;

/// <summary>
/// Results screen shown after a level. popUp saves progress, logs analytics and sets the tally
/// targets. safeUpdate then animates the hoop count first and the remaining time second, with a
/// typewriter sound as they count.
/// </summary>
public class Moo_LevelPassed :MooMenu
{
	public TextMesh txt_title_bottom;
	public TextMesh txt_waypoints;
	public TextMesh info_cash;
	public GameObject	sub_hoops_on;
	public GameObject	sub_hoops_off;
	public GameObject	sub_timer_off;
	public GameObject	sub_timer_on;
	public TextMesh	txt_hoops;
	public TextMesh	txt_timer;
	
	private int num_levels_completed = 0;
	/// <summary>
	/// Starts at -1 (and popUp resets it to -1) so the first truncated tally, even 0, differs from
	/// it and plays a tick.
	/// </summary>
	private int lastiVal = -1;
	
	public static void show()
	{
		MooManager.show("moo_levelpassed");
	}
	
	
	/// <summary>
	/// Current animated value and its target for the hoop counter; popUp fills the target from
	/// LoopScript.numCollected.
	/// </summary>
	private float tallyHoops = 0.0f;
	private float tallyHoopsMax = 0.0f;
	
	/// <summary>
	/// Same pair for the time counter; the target is Motorcycle_Controller.timeLeft.
	/// </summary>
	private float tallyTime = 0.0f;
	private float tallyTimeMax = 0.0f;
	
	private bool doneHoops = false;
	private bool doneTime = false;
	
	/// <summary>
	/// Time.time of the last time-counter tick sound; -1 lets the first frame tick at once.
	/// </summary>
	private float lastClickTime = -1.0f;
	
	public override void safeUpdate ()
	{ 
		if(LevelManager.isFreeplay == false)
		{
			if(doneHoops == false)
			{
				// Eases toward the target by a fraction of the remaining gap each frame. With
				// target 10 at 60 fps, the first step is 10 * (1/60) * 4 ≈ 0.67. Because the gap
				// only shrinks, it snaps to the target once within 0.1 so the tally can finish.
				tallyHoops += ((tallyHoopsMax - tallyHoops) * Time.deltaTime * 4.0f);
				if(Mathf.Abs(tallyHoops - tallyHoopsMax) < 0.1f)
				{
					tallyHoops = tallyHoopsMax;
					doneHoops = true;
				}
				// Truncating means the shown number and the tick sound change only when a whole
				// hoop is passed.
				int iVal = (int)tallyHoops;
				// The collected count is blue when every loop was taken and red otherwise. The
				// total is shown as highestId + 1.
				if(LoopScript.did_get_all_loops)
				{
					txt_hoops.text = TT.blue(iVal.ToString())+" of "+TT.blue((LoopScript.highestId + 1).ToString());
				}
				else
				{
					txt_hoops.text = TT.red(iVal.ToString())+" of "+TT.blue((LoopScript.highestId + 1).ToString());
				}
				
				if(lastiVal != iVal)
				{
					//play noise!
					SoundHandler.playClip(SoundHandler.self.clip_typewriter,true,1.0f); 
				}
				lastiVal = iVal;
			}
			
			// The time tally waits until the hoop tally has finished, so the two counters run one
			// after the other.
			if(doneHoops == true)
			{	
				if(doneTime == false)
				{
					tallyTime += ((tallyTimeMax - tallyTime) * Time.deltaTime * 4.0f);
					if(Mathf.Abs(tallyTimeMax - tallyTime) < 0.1f)
					{
						tallyTime = tallyTimeMax;
						doneTime = true;
					}
					// With no time left there is nothing to count up, so it shows "Time up!" and
					// ends the time tally in the same frame.
					if(Motorcycle_Controller.timeLeft > 0.0f)
					{
						txt_timer.text = TT.green(tallyTime.ToString("#.###"))+"s";
					}
					else
					{
						txt_timer.text = TT.red("Time up!");
						SoundHandler.playClip(SoundHandler.self.clip_typewriter,true,1.0f);
						doneTime = true;
					}
					
					// The gap between ticks grows with progress. At 5 of 10 seconds it is 0.1 *
					// 0.5 = 0.05 s, so ticks start rapid and slow to one every 0.1 s near the end.
					if(Time.time > lastClickTime + (0.1f * (tallyTime / tallyTimeMax)))
					{
						lastClickTime = Time.time;
						//play noise!
						SoundHandler.playClip(SoundHandler.self.clip_typewriter,true,1.0f); 
					}
				}
			}
		}
	}
 
	public override void popUp()
	{
		
		// Resets the tally state so safeUpdate replays the animation each time the screen opens.
		doneHoops = false;
		doneTime = false;
		
		lastiVal = -1;
		lastClickTime = -1.0f;
		
		
		PlayerPrefs.SetInt("completed_"+LevelManager.currentLevelID.ToString(),1);
		
		
		// This total grows on every pass, including replays of a level already beaten.
		num_levels_completed = PlayerPrefs.GetInt("num_levels_completed",0);
		num_levels_completed ++;
		PlayerPrefs.SetInt("num_levels_completed",num_levels_completed);
		
		GoogleAnalytics.LogEvent("gameplay", "levels completed", "all time", num_levels_completed );
		
		// World 1 highest defaults to 20 and is reduced by 20 in the unique count below. For
		// example, world 0 highest 7 and world 1 highest 23 log 7 + 3 = 10.
		int unique_world_0 = PlayerPrefs.GetInt("world_0_highest",0);
		int unique_world_1 = PlayerPrefs.GetInt("world_1_highest",20);
		
		if(LevelManager.currentWorld == 0)
		{
			if(LevelManager.currentLevelID > unique_world_0)
			{
				PlayerPrefs.SetInt("world_0_highest",LevelManager.currentLevelID);
				unique_world_0 = LevelManager.currentLevelID;
			}
		}
		else
		{
			if(LevelManager.currentLevelID > unique_world_1)
			{
				PlayerPrefs.SetInt("world_1_highest",LevelManager.currentLevelID);
				unique_world_1 = LevelManager.currentLevelID;
			}
		}
		
		GoogleAnalytics.LogEvent("gameplay", "levels completed", "unique", unique_world_0 + (unique_world_1 - 20));
		
		bool did_hoops = false;
		bool did_time = false;
		
		tallyHoops = 0.0f;
		// Set before the freeplay check, but only safeUpdate outside freeplay reads it.
		tallyHoopsMax = (float)LoopScript.numCollected;
		
		if(LevelManager.isFreeplay == false)
		{
			if(LoopScript.did_get_all_loops)
			{
				// Per-level flag recording that every hoop was collected.
				PlayerPrefs.SetInt("hoopsPassed_"+LevelManager.currentLevelID.ToString(),1);
				sub_hoops_on.SetActive(true);
				sub_hoops_off.SetActive(false);
				did_hoops = true;
			}
			else
			{		
				sub_hoops_on.SetActive(false);
				sub_hoops_off.SetActive(true);
			}

			tallyTime = 0.0f;
			// The text set just below is overwritten by safeUpdate's tally once the hoop tally
			// ends.
			tallyTimeMax = Motorcycle_Controller.timeLeft;
	
			if(Motorcycle_Controller.timeLeft > 0.0f)
			{
				PlayerPrefs.SetInt("timePassed_"+LevelManager.currentLevelID.ToString(),1);
				txt_timer.text = TT.green(Motorcycle_Controller.timeLeft.ToString("#.###"))+"s";
				sub_timer_on.SetActive(true);
				sub_timer_off.SetActive(false);
				did_time = true;
			}
			else
			{
				txt_timer.text = TT.red("Time up!");
				sub_timer_on.SetActive(false);
				sub_timer_off.SetActive(true);
			}
			
			
			// The four combinations are exclusive, so exactly one event is logged, valued 4 down
			// to 1.
			if(did_hoops == true && did_time == true)
			{
				GoogleAnalytics.LogEvent("gameplay", "unlocks", "Got Hoops, Got time.", 4 );
			}
			
			if(did_hoops == true && did_time == false)
			{
				GoogleAnalytics.LogEvent("gameplay", "unlocks", "Got Hoops, Failed time.", 3 );
			}
			
			if(did_hoops == false && did_time == true)
			{
				GoogleAnalytics.LogEvent("gameplay", "unlocks", "Failed Hoops, Got time.", 2 );
			}
			
			if(did_hoops == false && did_time == false)
			{
				GoogleAnalytics.LogEvent("gameplay", "unlocks", "Failed Hoops, Failed time.", 1 );
			}
		}
		else
		{
			// Freeplay shows both badges as earned and replaces the counters with fixed labels;
			// safeUpdate does nothing in freeplay.
			sub_timer_on.SetActive(true);
			sub_timer_off.SetActive(false);
			sub_hoops_on.SetActive(true);
			sub_hoops_off.SetActive(false);
			txt_hoops.text = TT.blue("No hoops!");
			txt_timer.text = TT.blue("No limit!");
		}
		
		base.popUp ();
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if(inString == "nextlevel")
		{ 
			// Ids 9 and 4 match the "level 10" and "level 5" unlocks. The PlayerPrefs flags make
			// each notice show once, and its OK button continues to the next level, just like the
			// plain branch.
			if(LevelManager.currentLevelID == 9 &&
			   PlayerPrefs.GetInt("shownSandboxMessage",0) == 0 )
			{
				PlayerPrefs.SetInt("shownSandboxMessage",1);
				
				MooManager.self.messageBoxOK("Congratulations!","Sandbox freeplay mode is unlocked!",new Moo_MessageBox.okFunction(LevelManager.doNextLevelAndInvokeRateScreen));
			}
			
			else if(LevelManager.currentLevelID == 4 &&
			   PlayerPrefs.GetInt("shownWorld2Message",0) == 0 )
			{
				PlayerPrefs.SetInt("shownWorld2Message",1);
				
				MooManager.self.messageBoxOK("Congratulations!","The second levelpack is unlocked!",new Moo_MessageBox.okFunction(LevelManager.doNextLevelAndInvokeRateScreen));
			}
			else
			{
				LevelManager.doNextLevelAndInvokeRateScreen();
			}
		}
		
		if(inString == "shop")
		{	
			MooManager.self.showMenu("moo_shop",true,"");
		}
	}
	
	
	/// <summary>
	/// Opens the shop with "moo_vselect" passed as the third argument, unlike the shop button
	/// above, which passes true and an empty string.
	/// </summary>
	public void messageBoxCallback ()
	{
		MooManager.self.showMenu("moo_shop",false,"moo_vselect");
	}
	
	private string b(string inString)
	{
		return TT.blue(inString);	
	}
	
	private string c(string inString)
	{
		return TT.grey(inString);
	}
	
	/// <summary>
	/// Formats an amount as "$" plus the digit-grouped price from TT.price, colored by TT.blue.
	/// </summary>
	private string bp(int inVal)
	{
		return b("$"+TT.price(inVal));	
	}
}
/// <summary>
/// Final-level results screen; it has no per-frame work and only base button handling.
/// </summary>
public class Moo_LevelPassed_Last :MooMenu
{
	public static void show()
	{
		MooManager.show("moo_levelpassed_last");
	}
	
	public override void safeUpdate ()
	{ 
		 
		
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
	}
	
}

/// <summary>
/// Level select. Return or Space start level 0, and in the editor keys 1 to 9 load levels 0 to 8
/// while key 0 loads level 9.
/// </summary>
public class Moo_LevelSelectSimple :MooMenu
{
	public static void show()
	{
		MooManager.show("moo_levelselectsimple");
	}
	
	
	public override void safeUpdate ()
	{ 
		 
		Persistent.checkEscapeKeyForExitScreen();
		
		if(Input.GetKeyDown(KeyCode.Return))
		{
			LevelManager.LoadLevel(0);
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			LevelManager.LoadLevel(0);
		}
		
		if(Persistent.inEditor == true)
		{
			if(Input.GetKeyDown(KeyCode.Alpha1))
			{
				LevelManager.LoadLevel(0);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha2))
			{
				LevelManager.LoadLevel(1);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha3))
			{
				LevelManager.LoadLevel(2);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha4))
			{
				LevelManager.LoadLevel(3);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha5))
			{
				LevelManager.LoadLevel(4);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha6))
			{
				LevelManager.LoadLevel(5);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha7))
			{
				LevelManager.LoadLevel(6);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha8))
			{
				LevelManager.LoadLevel(7);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha9))
			{
				LevelManager.LoadLevel(8);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha0))
			{
				LevelManager.LoadLevel(9);
			}
		}
	}
	
	public override void safeStart()
	{
		base.safeStart ();
	}
	
	public override void popUp ()
	{
		// Clears any loaded level before the menu appears.
		LevelManager.ClearLevel(false);
		
		base.popUp ();
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if(inString == "back")
		{
			Moo_WorldSelect.show();
		}
		
		if(inString == "debug")
		{
			// Sets the debug flag, then shows the screen again so it is set up with it.
			Persistent.debug_enable_levels = true;
			show();
		}
		
		if(inString == "reset")
		{
			// Wipes every saved key, including all progress, saves the empty store and quits the
			// application.
			PlayerPrefs.DeleteAll();
		
			PlayerPrefs.Save();
			
			Application.Quit();
		}
		
		if(inString == "noarrows")
		{
			Persistent.debug_disable_arrows = (Persistent.debug_disable_arrows == false);
			
			NativeTools.doToast("Hidden Arrows = "+Persistent.debug_disable_arrows);
			
			Debug.Log("Hidden Arrows = "+Persistent.debug_disable_arrows);
		}
		
		if(inString == "sandbox")
		{
			// Freeplay needs a saved levelMax of at least 10, or Shift held while in the editor.
			// When locked, the message box's OK reopens this screen.
			if(PlayerPrefs.GetInt("levelMax",0) >= 10 || (Persistent.inEditor == true && (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))))
			{
				GoogleAnalytics.LogEvent("gameplay", "chose freeplay", "player chose freeplay (unlocked)", 0 );
				
				LevelManager.ShowBrief(40);
			}
			else
			{
				GoogleAnalytics.LogEvent("gameplay", "chose freeplay", "player chose freeplay (locked)", 0 );
				
				MooManager.self.messageBoxOK("Hang on!...","Beat level 10 to unlock free play!",new Moo_MessageBox.okFunction(show));
			}
		}
	}
	
	
}
/// <summary>
/// Loading screen. popUp picks a hint and a wind warning, and didPopUp starts a countdown.
/// FixedUpdate counts it down while the menu is fully up and calls LevelManager.continueLoading
/// once.
/// </summary>
public class Moo_LoadingScreen : MooMenu
{
	public MooSubText loadingHint;
	public MooSubText windHint;
	private int downCounter = -1;
	
	public static void show()
	{
		MooManager.show("moo_loading");
	}
	
	public override void didPopUp()
	{
		// From 50, the counter reaches -1 after 51 fixed steps, which triggers loading. Later
		// steps go below -1 and never trigger it again.
		downCounter = 50;
	}
	
	public override void popUp()
	{
		base.popUp ();
		
		int hintCount = 10;
		
		// A random hint from 0 to 9. Any value without its own case, 0 included, falls to the
		// default text.
		int hint = Mathf.FloorToInt(Random.value * hintCount);
		
		string hintText = "";
		
		// levelCache values 0 to 5 override the random pick with the matching fixed hint.
		if(LevelManager.levelCache == 0)
		{
			hint = 0;	
		}
		
		if(LevelManager.levelCache == 1)
		{
			hint = 1;	
		}
		
		if(LevelManager.levelCache == 2)
		{
			hint = 2;	
		}
		
		if(LevelManager.levelCache == 3)
		{
			hint = 3;	
		}
		
		if(LevelManager.levelCache == 4)
		{
			hint = 4;	
		}
		
		if(LevelManager.levelCache == 5)
		{
			hint = 5;	
		}
		
		switch(hint)
		{
		default:
			hintText = "Hint:\n\n The brake can also be held to reverse!";
			break;
		case 1:
			hintText = "Hint:\n\n You don't have to hit every waypoint to finish!";
			break;
		case 2:
			hintText = "Hint:\n\n Slow down to make those tight turns!";
			break;
		case 3:
			hintText = "Hint:\n\n The second world unlocks when you finish level 5!";
			break;
		case 4:
			hintText = "Hint:\n\n Freeplay unlocks after level 10!";
			break;
		case 5:
			hintText = "Hint:\n\n There are 16 islands to visit!";
			break;
		case 6:
			hintText = "Hint:\n\n Remember to check the radr if you're lost!";
			break;
		case 7:
			hintText = "Hint:\n\n The timer doesn't tick while boarding!";
			break;
		case 8:
			hintText = "Hint:\n\n Boarding animations can be skipped!";
			break;
		case 9:
			hintText = "Hint:\n\n You lose a little speed when ascending!";
			break;
		}
		
		loadingHint.wrapText = hintText;
		
		int[] windyLevels = new int[13]{2,3,5,10,11,12,20,23,25,27,32,38,40};
		
		// Compares against levelCache - 1, so levelCache 3 looks up 2, finds it, and shows the
		// warning.
		int lIndex = System.Array.IndexOf(windyLevels, (LevelManager.levelCache - 1));
		
		
		
		if(lIndex > -1)
		{
			windHint.gameObject.SetActive(true);
			windHint.text = TT.red("Caution:\n\n")+"The weather is "+TT.blue("windy")+" today!";
		}
		else
		{
			windHint.gameObject.SetActive(false);
		}
	}
	
	
	void FixedUpdate ()
	{
		if(state == MooMenu.stateType.state_up)
		{
			downCounter --;
			
			if(downCounter == -1)
			{
				LevelManager.continueLoading();
			}
		}
	}
	
	public override void safeUpdate(){}
}
/// <summary>
/// Modal box. A prepare method sets the text, visible buttons and callbacks before it is shown, and
/// a press closes it and runs the matching callback.
/// </summary>
public class Moo_MessageBox : MooMenu 
{
	public okFunction current_ok_function;
	public noFunction current_no_function;
	public yesFunction current_yes_function;
	
	public MooButton btn_yes;
	public MooButton btn_no;
	public MooButton btn_ok;
	
	public MooSubText titleMesh;
	public MooSubText bodyMesh;
	
	
	public delegate void okFunction();
	public delegate void yesFunction();
	public delegate void noFunction();
	
	public override void safeUpdate(){}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		// Closes the box before invoking, so a callback that opens another menu runs after this
		// box is down.
		popDown(false);
		
		if(inString == "yes")
		{
			current_yes_function.Invoke();
		}
		if(inString == "no")
		{
			current_no_function.Invoke();
		}
		if(inString == "ok")
		{
			current_ok_function.Invoke();
		}
	}
	
	
	public void prepareOKBox(string inTitle,string inMessage,okFunction inOKFunction)
	{
		// Clears the yes and no callbacks so a reused box keeps no callbacks from an earlier
		// yes/no prompt.
		current_no_function = null;
		current_yes_function = null;
		current_ok_function = inOKFunction;
		titleMesh.text = inTitle;
		bodyMesh.text = inMessage;
		btn_no.gameObject.SetActive(false);
		btn_yes.gameObject.SetActive(false);
		btn_ok.gameObject.SetActive(true);
	}
	
	
	public void prepareYesNoBox(string inTitle,string inMessage,noFunction inNoFunction,yesFunction inYesFunction)
	{
		current_no_function = inNoFunction;
		current_yes_function = inYesFunction;
		// Likewise clears the OK callback left from an earlier OK box.
		current_ok_function = null;
		titleMesh.text = inTitle;
		bodyMesh.text = inMessage;
		btn_no.gameObject.SetActive(true);
		btn_yes.gameObject.SetActive(true);
		btn_ok.gameObject.SetActive(false);
	}
}
public class Moo_RateScreen : MooMenu
{

	public static void show()
	{
		MooManager.show("moo_ratescreen");
	}
	
	
	/// <summary>
	/// Hides the HUD and the advert before the prompt appears.
	/// </summary>
	public override void popUp ()
	{
		MooHud.hideEverything(true);
		AdHandler.hideAdvert();
		base.popUp ();
	}
	
	
	public override void safeUpdate ()
	{
		
	}
	
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if(inString == "yes")
		{
			StaticBits.RateMe();
			Moo_LevelSelectSimple.show();
		}
		
		if(inString == "no")
		{
			// Declining continues to the next level through LevelManager.
			LevelManager.doNextLevelAndInvokeRateScreen();
		}
	}
	
}
/// <summary>
/// First-play control choice. Both buttons set tilt on or off, log the choice, save it to
/// "originalControlSchemeWasTilt" and go to world select. Return and Space go to world select
/// without setting tilt.
/// </summary>
public class Moo_TiltSelect :MooMenu
{
	public static void show()
	{
		MooManager.show("moo_tiltselect");
	}
	
	
	public override void safeUpdate ()
	{ 
		 
		Persistent.checkEscapeKeyForExitScreen();
		
		if(Input.GetKeyDown(KeyCode.Return))
		{
			Moo_WorldSelect.show();
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Moo_WorldSelect.show();
		}
		
		if(Persistent.inEditor == true)
		{
			if(Input.GetKeyDown(KeyCode.Alpha1))
			{
				ControlHandler.setTilt(false,true);
				Moo_WorldSelect.show();
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha2))
			{
				ControlHandler.setTilt(true,true);
				Moo_WorldSelect.show();
			}
			
		}
	}
	
	public override void safeStart()
	{
		base.safeStart ();
	}
	
	public override void popUp ()
	{
		LevelManager.ClearLevel(false);
		base.popUp ();
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if(inString == "tilt")
		{
			ControlHandler.setTilt(true,true);
			GoogleAnalytics.LogEvent("controls", "chose controls (first play)", "tilt ", 0 );
			Moo_WorldSelect.show();
			PlayerPrefs.SetInt("originalControlSchemeWasTilt",1);
		}
		
		if(inString == "touch")
		{
			ControlHandler.setTilt(false,true);
			GoogleAnalytics.LogEvent("controls", "chose controls (first play)", "touch ", 1 );
			Moo_WorldSelect.show();
			PlayerPrefs.SetInt("originalControlSchemeWasTilt",0);
		}
	}
}
/// <summary>
/// Vehicle select. Changing selectedPlane wraps the index, aims the camera at the display model,
/// stores the choice in AirportManager and refreshes the UI. A tween spins the model while
/// isShowing is true.
/// </summary>
public class Moo_VSelect :MooMenu
{
	public Motorcycle_Controller displayPlane;
	public GameObject camerPosition;
	public GameObject btn_play;
	public GameObject btn_debug_play;
	public MooSubText txt_name;
	public MooSubText txt_unavailable;
	public GameObject sub_unavailable;
	public GameObject txt_hohoho;
	public GameObject btn_buy;
	public GameObject hangar;
	
	public GameObject extraLight1;
	public GameObject extraLight2;
	public GameObject extraLight3;
	
	/// <summary>
	/// Fixed-frame counts at which safeFixedUpdate plays the spotlight sound; didPopUp sets them to
	/// 5, 10 and 30.
	/// </summary>
	private int time1 = 0;
	private int time2 = 0;
	private int time3 = 0;

	
	
	private int m_selectedPlane = 0;
	/// <summary>
	/// The getter wraps too, so reads stay in 0 to 5 even right after ++ or -- on the backing
	/// field.
	/// </summary>
	private int selectedPlane
	{
		get
		{
			wrap();
			return m_selectedPlane;	
		}
		set 
		{
			m_selectedPlane = value;
			wrap();
			
			
			CameraFollow2D.self.camPosTarget = camerPosition.transform;
			CameraFollow2D.self.camLookTarget = displayPlane.transform;
			
			
			
			
			AirportManager.selectedAirplaneId = m_selectedPlane;
			showPlane(m_selectedPlane);
		}
	}
	
	
	private Tweenie currentTween;
	
	private int fixedFrameCount = 0;
	
	public static bool isShowing = false;
	
	
	private void showPlane(int inVal)
	{
		// Destroys any spin already running so only one tween drives the model.
		if(currentTween != null)
		{
			Destroy(currentTween);	
		}

		currentTween = Tweenie.makeTweenie();
		// Drives tweenBack with values from 0 to 360.
		currentTween.tween(0.0f,360.0f,tweenBack,false,1.0f,"",true);
		
		btn_play.SetActive(isPlaneAvailable);
		
		
		
		// The debug button may be left unassigned, so it is checked first. It appears only for
		// locked planes when debug buttons are enabled.
		if(btn_debug_play)
		{
			btn_debug_play.SetActive(!isPlaneAvailable && Persistent.debugButtons);
		}
		
		
		
		sub_unavailable.SetActive(!isPlaneAvailable);
		
		if(!isPlaneAvailable)
		{
			
			
			txt_unavailable.text = "Unlocked after level "+TT.red(levelForPlane.ToString());
		}
		
		txt_name.text = getPlaneName;
		
		// The extra text object shows only for plane index 5.
		txt_hohoho.SetActive(inVal == 5);
	}
	
	
	private void tweenBack(float inVal)
	{
		if(isShowing)
		{
			// Offsets the angle by -30, so the model turns from -30 to 330 degrees about the
			// vertical axis.
			var tween = inVal - 30.0f;
			displayPlane.transform.localEulerAngles = new Vector3(0,tween,0);
		}
		else
		{
			// Once the screen has popped down, the tween destroys itself on its next callback.
			if(currentTween != null)
			{
				Destroy(currentTween);	
			}
		}
	}
	
	private string b(string inString)
	{
		return TT.blue(inString);	
	}

	private string bp(int inVal)
	{
		return b("$"+TT.price(inVal));	
	}
	
	/// <summary>
	/// A plane is usable when the saved levelMax reaches its unlock level; index 2 needs a levelMax
	/// of 7 or more.
	/// </summary>
	private bool isPlaneAvailable
	{
		get
		{
			var levelTest = PlayerPrefs.GetInt("levelMax",0);
			return levelTest >= levelForPlane;
		}
	}
	
	private int levelForPlane
	{
		get
		{
			// Unlock level per plane index, read through selectedPlane so the index is always
			// wrapped.
			var options = new int[6]{0,4,7,12,16,19};
			return options[selectedPlane];
		}
	}
	
	private string getPlaneName
	{
		get
		{
			switch(selectedPlane)
			{
			default:
				return "FlyLite";
			case 1:
				return "Greenstar";
			case 2:
				return "Qu";
			case 3:
				return "Air Euro";
			case 4:
				return "Firebrand";
			case 5:
				return "Elf Air";
			}
		}
	}
	
	/// <summary>
	/// Any negative index becomes 5 and any index of 6 or more becomes 0, so -1 goes to 5 and 6
	/// goes to 0.
	/// </summary>
	private void wrap()
	{
		var numPlanes = 6;
		
		if(m_selectedPlane < 0 )
		{
			m_selectedPlane = numPlanes - 1;	
		}
		if(m_selectedPlane >= numPlanes )
		{
			m_selectedPlane = 0;	
		}
	}
	
	public static void show()
	{
		MooManager.show("moo_vselect");
	}
	
	public override void popUp ()
	{
		LevelManager.ClearLevel(false);
		isShowing = true;
		
		CameraFollow2D.self.menumode = false;
		
		if(hangar != null)
		{
			hangar.SetActive(true);
		}
		
		// Assigns through the property so the camera targets, stored id and UI are set up for the
		// saved plane.
		selectedPlane = AirportManager.selectedAirplaneId;
		CameraFollow2D.self.doChase(true);
		base.popUp ();
	}
	
	public override void didPopUp ()
	{
		base.didPopUp ();
		// Restarts the fixed-frame count so the three spotlight sounds play at frames 5, 10 and 30
		// after the pop-up.
		fixedFrameCount = 0;
		time1 = 5;
		time2 = 10;
		time3 = 30;
		
	}
	
	public override void popDown (bool forced)
	{
		base.popDown (forced);
		
		// Clearing this makes tweenBack destroy the spin tween.
		isShowing = false;
		
		if(hangar != null)
		{
			hangar.SetActive(false);
		}
		CameraFollow2D.self.menumode = true;
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if(inString == "next")
		{
			selectedPlane ++;
		}
		
		if(inString == "prev")
		{
			selectedPlane --;
		}
		
		if(inString == "play")
		{
			// Starts the level held in LevelManager.levelCache with the selected plane.
			LevelManager.LoadLevel(LevelManager.levelCache);
		}
		
		if(inString == "back")
		{
			Moo_LevelSelectSimple.show();
		}
		
		if(inString == "shop")
		{
			MooManager.self.showMenu("moo_shop",false,"moo_vselect");
		}
	}
	
	
	public void messageBoxComplete()
	{
		MooManager.self.showMenu("moo_vselect",true,"");
	}
	
	public override void safeUpdate ()
	{ 
		if(Input.GetKeyDown(KeyCode.Return))
		{
			buttonPressed("play");
			
		}
	}
	
	public override void safeFixedUpdate ()
	{
		if(fixedFrameCount == time1)
		{
			SoundHandler.playClip(SoundHandler.self.clip_spotlight,true,1.0f);
		}
		if(fixedFrameCount == time2)
		{
			SoundHandler.playClip(SoundHandler.self.clip_spotlight,true,1.0f);
		}
		if(fixedFrameCount == time3)
		{
			SoundHandler.playClip(SoundHandler.self.clip_spotlight,true,1.0f);
		}
		
		fixedFrameCount ++;
	}
}
/// <summary>
/// World select. popUp shows pack 2 as available once "completed_4" is saved, which the results
/// screen sets after the level with id 4. Choosing a world sets LevelManager.currentWorld and goes
/// to level select.
/// </summary>
public class Moo_WorldSelect :MooMenu
{
	
	public MooSubText txt_info;
	public GameObject button2_enabled;
	public GameObject button2_disabled;
	
	public static void show()
	{
		MooManager.show("moo_worldselect");
	}
	
	
	
	public override void safeUpdate ()
	{ 
		
		Persistent.checkEscapeKeyForExitScreen();
		
		// Return and Space always pick world 0, whatever the unlock state.
		if(Input.GetKeyDown(KeyCode.Return))
		{
			LevelManager.currentWorld = 0;
			next();
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			LevelManager.currentWorld = 0;
			next();
		}
		
		if(Persistent.inEditor == true)
		{
			if(Input.GetKeyDown(KeyCode.Alpha1))
			{
				LevelManager.currentWorld = 0;
				next();
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha2))
			{
				LevelManager.currentWorld = 1;
				next();
			}
		}
	}
	public void next()
	{
		Moo_LevelSelectSimple.show();
	}
	
	public override void safeStart()
	{
		base.safeStart ();
	}
	
	public override void popUp ()
	{
		if(PlayerPrefs.GetInt("completed_4",0) > 0)
		{
			txt_info.text = "Level pack 2 is unlocked!";
			button2_enabled.SetActive(true);
			button2_disabled.SetActive(false);
		}
		else
		{
			txt_info.text = "Finish level "+TT.blue("5")+" to unlock "+TT.blue("level pack 2!");
			button2_enabled.SetActive(false);
			button2_disabled.SetActive(true);
		}
		
		LevelManager.ClearLevel(false);
		base.popUp ();
		
		
		
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if(inString == "back")
		{
			Moo_Intro.show();
		}
		
		if(inString == "one")
		{
			GoogleAnalytics.LogEvent("gameplay", "chose world", "player chose world ", 1 );
			LevelManager.currentWorld = 0;
			next();
		}
		if(inString == "two")
		{
			GoogleAnalytics.LogEvent("gameplay", "chose world", "player chose world ", 2 );
			LevelManager.currentWorld = 1;
			next();
		}
	}
}
/// <summary>
/// Static text helpers: color wrappers that use the rich-text color tag, and number formatting that
/// uses the current culture's separators.
/// </summary>
public class TT : MonoBehaviour 
{ 
	
	public static string startTag = "<color=";
	public static string endStartTag = ">";
	public static string closeTag = "</color>";
	
	
	//DFC960
	public static string blue(string inString)
	{
		return startTag+"#DFC960"+endStartTag+inString+closeTag;	
	}
	
	public static string grey(string inString)
	{
		return startTag+"#666666"+endStartTag+inString+closeTag;	
	}
	
	public static string green(string inString)
	{
		return startTag+"#40EE40"+endStartTag+inString+closeTag;	
	}
	
	public static string red(string inString)
	{
		return startTag+"#F83636"+endStartTag+inString+closeTag;	
	}
	
	public static string price(int inVal)
	{
		// Walks the digits from right to left and puts the culture's currency group separator
		// before every third digit from the right, except in front of the first. With a comma,
		// 1234567 becomes "1,234,567".
		string mDot = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
	
		string inString = inVal.ToString();
		
		string returnVal = "";
		for(var i = inString.Length - 1 ; i >= 0 ; i --)
		{
			returnVal = inString[i] + returnVal;
			
			if((inString.Length - i ) % 3 == 0 && i > 0)
			{
				returnVal = mDot + returnVal;
			}
		}
		
		return returnVal;

	}
	
	public static string formatDistance(float inVal)
	{
		
		// Groups thousands and keeps at most one optional decimal digit, using the current
		// culture. If no decimal separator appears, ".0" (in that culture's form) is added, so 12
		// gives "12.0" and 1234.56 gives "1,234.6".
		var str = string.Format("{0:##,###.#}",inVal);
		
		string dot = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		if(str.IndexOf(dot) == -1)
		{
			str += dot + "0";	
		}
		
		return str;
		
	}
	
	public static string formatLargeCurrency(int inVal)
	{
		// Splits the grouped price on the separator, and the number of groups picks the suffix.
		// 1234567 splits into 1, 234 and 567, giving "1.2m". 12000 gives "12k", since a leading 0
		// in the second group adds no decimal.
		var str = price(inVal);
		
		string mDot = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
		string bDot = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
		
		var parts = str.Split(mDot[0]);
		
		if(parts.Length > 1)
		{
			
			var newNumber = parts[0];
			
			
			if( parts[1][0].ToString() != "0")
			{
				newNumber += bDot+parts[1][0];
			}
			
			var append = "bazillions";
			
			
			switch(parts.Length)
			{
				case 2:
				append = "k";
				break;
				
				case 3:
				append = "m";
				break;
				
				case 4:
				append = "b";
				break;
				
				case 5:
				append = "t";
				break;
				
				case 6:
				append = "q";
				break;
			}
			
			
			newNumber += append;
			
			
			return newNumber;
		}
		else
		{
			// Values under 1000 have one group and come back as plain digits.
			return str;
		}
		
	}
	
	public static void testNumberFormat()
	{
	}
}
