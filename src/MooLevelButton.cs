/*
 * Shows one level slot of the current world as locked or unlocked, with title text and timer and
 * hoop badges. On click it opens the level's brief, Moo_VSelect or a locked message. Its state
 * comes from PlayerPrefs keys per level index. Update calls updateValues at most every quarter
 * second; that method compares the saved state with cached copies and rewrites the sub-objects and
 * texts only when something changed. A click forces a refresh afterwards.
 */
using UnityEngine;

public class MooLevelButton : MooButton {
	
	public int myID = -1;
	
	public MooSubText text_title;
	
	public MooSubText text_locked;
	
	int _lastWorld=-1;
	
	int _lastNumAvailableLevels=-1;
	int _lastNumStars=-1;

	float _nextUpdateTime;
	
	/// <summary>
	/// Level index across worlds, 20 slots per world: myID 3 in world 1 gives 23, displayed as
	/// "Level 24".
	/// </summary>
	int getID {
		get {
			return myID + LevelManager.currentWorld * 20;
		}
	}
	
	/// <summary>
	/// Packs the three per-level flags into one number used only to detect changes: completed 1,
	/// timePassed 0, hoopsPassed 1 gives 1 + 0 + 4 = 5.
	/// </summary>
	int numStars {
		get {
			return PlayerPrefs.GetInt("completed_"+getID.ToString(),0) + PlayerPrefs.GetInt("timePassed_"+getID.ToString(),0) * 2 + PlayerPrefs.GetInt("hoopsPassed_"+getID.ToString(),0) * 4;
		}
	}
	
	bool _isEnabled;
	
	bool _setOnce;
	
	bool _lastForceEnable;
	
	public GameObject sub_enabled;
	public GameObject sub_disabled;
	public GameObject sub_star;

    public GameObject sub_timer_off;
    public GameObject sub_timer_on;
    public GameObject sub_hoops_on;
    public GameObject sub_hoops_off;

	/// <summary>
	/// A refresh runs when forced, on the first call, or when the world, the unlocked maximum for
	/// that world, the star value or the debug unlock flag differ from the cached copies; the
	/// caches are updated after every call either way.
	/// </summary>
	void updateValues(bool force=false){
		bool shouldUpdate = force;
		if (_lastWorld != LevelManager.currentWorld) {
			shouldUpdate=true;
		}
		if (LevelManager.currentWorld==0){
			if (_lastNumAvailableLevels != PlayerPrefs.GetInt("levelMax",0)){
				shouldUpdate=true;
			}
		}else{
			if (_lastNumAvailableLevels != PlayerPrefs.GetInt("levelMax2",0)){
				shouldUpdate=true;
			}
		}
		if (_lastNumStars != numStars) {
			shouldUpdate = true;
		}
		if (_lastForceEnable != Persistent.debug_enable_levels){
			shouldUpdate = true;
		}
		if (!_setOnce) {
			shouldUpdate = true;
		}
		if (shouldUpdate) {
			_setOnce = true;
			if (LevelManager.currentWorld==0){
				// A level is unlocked when the stored maximum is at least its index; world 0 reads
				// levelMax with a default of 0, so with no saved value index 0 is open.
				_isEnabled = PlayerPrefs.GetInt("levelMax",0) >= getID || Persistent.debug_enable_levels;	
			}else{
				// Other worlds read levelMax2 and treat a missing key as 20, so in world 1 with no
				// saved value only index 20, its first slot, is open.
				_isEnabled = PlayerPrefs.GetInt("levelMax2",20) >= getID || Persistent.debug_enable_levels;	
			}
			sub_disabled.SetActive(!_isEnabled);
            // All four badges are hidden first so that exactly one of each on/off pair is switched
            // on below, and locked levels show none.
            if (sub_timer_on != null){ // handle prefabs that have not been updated.
                sub_timer_on.gameObject.SetActive(false);
                sub_timer_off.gameObject.SetActive(false);
                sub_hoops_on.gameObject.SetActive(false);
                sub_hoops_off.gameObject.SetActive(false);
            }
			if (_isEnabled) {
                if (_isEnabled && sub_timer_on != null) { // handle prefabs that have not been updated.
                    if (PlayerPrefs.GetInt("timePassed_"+getID.ToString(),0) > 0) {
                        sub_timer_on.gameObject.SetActive(true);
                    }else{
                        sub_timer_off.gameObject.SetActive(true);
                    }

                    if (PlayerPrefs.GetInt("hoopsPassed_"+getID.ToString(),0) > 0) {
                        sub_hoops_on.gameObject.SetActive(true);
                    }else{
                        sub_hoops_off.gameObject.SetActive(true);
                    }
                }
				text_title.text = TT.green(string.Format("Level {0}", TT.blue((getID+1).ToString())));
				text_locked.text = TT.green("unlocked");
			} else {
				text_title.text = TT.grey(string.Format("Level {0}", TT.red((getID+1).ToString())));
				text_locked.text = TT.red("locked");
			}
		}
		if (LevelManager.currentWorld==0){
			_lastNumAvailableLevels = PlayerPrefs.GetInt("levelMax",0);	
		}else{
			_lastNumAvailableLevels = PlayerPrefs.GetInt("levelMax2",0);	
		}
		_lastNumStars = numStars;	
		_lastForceEnable = Persistent.debug_enable_levels;
		_lastWorld =  LevelManager.currentWorld;
	}
	
	public override void Start(){
        base.Start();

	}
	
	public override void performClick () {
		handleClick();
	}
	
	
	/// <summary>
	/// With hideIngamePanel set, an unlocked slot stores its index in levelCache and opens
	/// Moo_VSelect, and the in-game panel is hidden either way; otherwise an unlocked slot shows
	/// its brief, except index 40, which loads directly, and a locked one plays clip_crash_2 and
	/// shows an OK box.
	/// </summary>
	void handleClick(){
		SoundHandler.playClip(SoundHandler.self.clip_button,true);		
		if (hideIngamePanel) {
			if (_isEnabled) {
				LevelManager.levelCache = getID;
				Moo_VSelect.show();
			} else {
				Instructor.flash("Not unlocked yet!",string.Empty,false);
			}
			MooHud.hideIngamePanel();
		}else{
			
			if (_isEnabled) {
				if (getID != 40) {
					LevelManager.ShowBrief(getID);
				}else{
					LevelManager.LoadLevel(getID);
				}
			} else {
				SoundHandler.playClip(SoundHandler.self.clip_crash_2,true);
				MooManager.self.messageBoxOK("Locked!","Play the "+TT.blue("previous level")+" first!",handleHandleokFunctioninOKFunction);
			}
		}
		// Forced so the badges and texts reflect any state the click changed.
		updateValues(true);
	}

	/// <summary>
	/// OK callback of the locked message box, returning to the simple level select.
	/// </summary>
	void handleHandleokFunctioninOKFunction(){
		Moo_LevelSelectSimple.show();
	}

	
	public override void Update(){
		base.Update();
		// _nextUpdateTime actually holds the time of the last refresh, so refreshes run at most
		// once per 0.25 seconds.
		if (Time.time > _nextUpdateTime + 0.25f) {
			_nextUpdateTime = Time.time;
			updateValues();
		}
	}
}
