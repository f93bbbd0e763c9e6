/*
 * Base class for menus, moving each through four states: down, popping up, up, popping down. popUp
 * zeroes the scale and tweens it to one, Update snaps the scale to its end value and changes
 * state, and the safeUpdate and safeFixedUpdate hooks run only while up. Subclasses override
 * buttonPressed, popUp and the hooks, calling the base versions. Menus must be opened through
 * MooManager, which marks them; otherwise Update deactivates them.
 */
using UnityEngine;

public class MooMenu : MonoBehaviour {
    public enum stateType {
        state_down,
        popping_up,
        state_up,
        popping_down,
    }

    public bool topBanner;
    public bool botomBanner;

    /// <summary>
    /// Name of the menu MooManager.showLastMenu returns to.
    /// </summary>
    public string lastOpenedBy = "moo_intro";

    public stateType state;

    /// <summary>
    /// When false, menus appear at full scale at once and click guards are set to x scale 2 instead
    /// of tweening.
    /// </summary>
    public static bool doAnimation = false;

    protected GameObject clickGuard;

    MooAdvertButton adHolder;
    public bool adHolderWideAdvert;
    
	bool popped_up_by_menu_manager;
	
	public void set_popped_by_manager () {
		popped_up_by_menu_manager = true;
	}
	
    public void Start () {
        checkForClickGuard();
        safeStart();
    }

    void checkForClickGuard() {
        foreach (Transform child in gameObject.transform) {
            if (child.name.ToLower() == "clickguard") {
                clickGuard = child.gameObject;
                if (doAnimation) {
                    clickGuard.transform.localScale = new Vector3(0,1,1);
                } else {
                    clickGuard.transform.localScale = new Vector3(2,1,1);
                }
            }
            if (child.name.ToLower() == "adholder") {
                adHolder = child.gameObject.GetComponent<MooAdvertButton>();
            }
        }
    }

    /// <summary>
    /// Tween values run 0 to 200, so 100 gives an x scale of 1 and 200 a scale of 2.
    /// </summary>
    void callback_clickguard(float inVal) {
        if (clickGuard) {
            clickGuard.transform.localScale = new Vector3(inVal/100,1,1);
        }
    }

    public virtual void safeStart() {
    }

    public virtual void buttonPressed (string inString) {
		if (inString == "moregames") {
			GoogleAnalytics.LogEvent("moregames","more games button","clicked:",LevelManager.currentLevelID+1);
			Application.OpenURL(StaticBits.moreGamesURL);
		}
    }

    /// <summary>
    /// Only the last tween is tracked, so clearTweenie runs before each new one to keep two tweens
    /// from driving the scale.
    /// </summary>
    Tweenie lastTweenie; // one at a time!

    void clearTweenie(){
        if (lastTweenie != null) {
            Destroy(lastTweenie.gameObject);
        }
    }
	
	float scaleSpeed = 8f;
    /// <summary>
    /// Tweens run in hundredths: tweenMe(0,1) tweens 0 to 100, and scaleCallback turns 50 into
    /// scale 0.5.
    /// </summary>
    public void tweenMe (float start,float end) { // ignites change to own scale!
        clearTweenie();
        if (doAnimation) {
            lastTweenie = Tweenie.makeTweenie();
            lastTweenie.tween(start*100, end*100, scaleCallback,false,scaleSpeed,string.Empty,true);
        } else {
            transform.localScale = new Vector3(1,1,1);
        }
    }

    public void scaleCallback(float inScale) {
        transform.localScale = new Vector3(inScale/100,inScale/100,1);
    }

    public void Update () {
		// Checked every frame, so a menu activated without MooManager switches itself off.
		if (!popped_up_by_menu_manager) {
			gameObject.SetActive(false);
		}
        if (state == stateType.popping_up) {
            float scaleX = getScale().x;
            float scaleY = getScale().y;
            // Snapping at 0.99 ends the pop-up even if the tween stops just short of 1; below,
            // snapping under 0.01 does the same for pop-down.
            if (scaleX > 0.99f) scaleX = 1.0f;
            if (scaleY > 0.99f) scaleY = 1.0f;
            setScale(scaleX,scaleY);
            if (scaleX == 1f && scaleY == 1) {
                state = stateType.state_up;
                didPopUp();
            }
        }
        if (state == stateType.popping_down) {
            float scaleX = getScale().x;
            float scaleY = getScale().y;
            if (scaleX < 0.01f) scaleX = 0.0f;
            if (scaleY < 0.01f) scaleY = 0.0f;
            setScale(scaleX,scaleY);
            if (scaleX == 0f && scaleY == 0f) {
                state = stateType.state_down;
                MooManager.menu_did_close(this);
                didPopDown();
            }
        }
        if (state == stateType.state_up) {
            safeUpdate();
        }
    }

    public virtual void safeUpdate() {
        Debug.Log("unhandled safeupdate " + name);
    }

    void FixedUpdate() {
        if (state == stateType.state_up) {
            safeFixedUpdate();
        }
    }

    public virtual void safeFixedUpdate() {
    }

    public void setScale(float inX,float inY) {
        transform.localScale = new Vector3(inX,inY,1);
    }

    public Vector2 getScale() {
        return new Vector2(transform.localScale.x,transform.localScale.y);
    }

    public virtual void didPopUp () {
        clearTweenie();
    }

    public virtual void didPopDown (bool forced = false) {
        if (state != stateType.state_down) {
            Debug.Log("didPopdown " + name);
        }
        gameObject.SetActive(false);
        clearTweenie();
    }

    /// <summary>
    /// Ignored while popping up or up, so repeated shows do not restart the animation.
    /// </summary>
    public virtual void popUp () {
        if (state == stateType.popping_down || state == stateType.state_down) {
            // Searched again here in case popUp comes before Start found the guard.
            if (!clickGuard) {
                checkForClickGuard();
            }
            if (clickGuard) {
                if (doAnimation) {
                    clickGuard.transform.localScale = new Vector3(0,1,1);
                    Tweenie.makeTweenie().tween(0,200,callback_clickguard,true,4f,"clickguard:"+name,true);
                } else {
                    clickGuard.transform.localScale = new Vector3(2f,1,1);
                }
            }
            
            if (adHolder) {
                adHolder.updateAdvert(adHolderWideAdvert);
            }
            
            updateAdMob();
            
            state = stateType.state_down;
            clearTweenie();
            setScale(0,0);
            state = stateType.popping_up;
            // Activated only after the scale is zeroed, so no frame is drawn at the old scale.
            gameObject.SetActive(true);
            tweenMe (0,1);
        }
    }

	/// <summary>
	/// With adverts allowed, topBanner wins over botomBanner; a menu with neither hides the banner.
	/// </summary>
	public void updateAdMob(){
		if (!AdHandler.willAdvertShow) {
			AdHandler.hideAdvert();
			return;
		}else{
			if (topBanner) {
				AdHandler.showAdvert(true);
			}else if (botomBanner) {
				AdHandler.showAdvert(false);
			}else{
				AdHandler.hideAdvert();
			}
		}
	}
	
    public virtual void popDown (bool forced = false) {
        if (state == stateType.popping_up || state == stateType.state_up) {
            clearTweenie();
            state = stateType.popping_down;
            tweenMe (1,0);
        }
        // A forced hide skips the animation: the state becomes down and the object is deactivated
        // at once, even if it was already down.
        if (forced) {
            state = stateType.state_down;
            didPopDown(forced);
        }
    }

}
