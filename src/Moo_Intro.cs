/*
 * Title menu: Return, Space or "play" move on to world selection, or to control selection on the
 * first run, and "shop" opens the shop. In testing mode it resets some saved values and jumps
 * straight to level select in world 0.
 */
using UnityEngine;

public class Moo_Intro : MooMenu {
    public GameObject followObj;
    public GameObject lookObj;
	
	public override void safeStart() {
		if (Persistent.testing) {
			PlayerPrefs.SetInt("shownRateScreen",0);
			PlayerPrefs.SetInt("medal",0);
			PlayerPrefs.SetFloat("best",0f);
			PlayerPrefs.Save();
		}
	}

    public override void safeUpdate() {
        // Runs on every frame while up, forcing world 0 each time.
        if (Persistent.testing) {
			LevelManager.currentWorld = 0;
            Moo_LevelSelectSimple.show();
        }
        if (Input.GetKeyDown(KeyCode.Return)) {
            buttonPressed("play");
        }
        if (Input.GetKeyDown(KeyCode.Space)) {
            buttonPressed("play");
        }
		Persistent.checkEscapeKeyForExitScreen();
    }
    void gogogo () {
        if (Application.platform == RuntimePlatform.Android) {
            NativeTools.doToast("Don't forget to rate the game if you enjoy it!");
        }
        
        // The flag is saved before the control menu opens, so that menu appears only once per
        // saved profile.
        if (PlayerPrefs.GetInt("asked_for_controls",0) > 0) {
            Moo_WorldSelect.show();
			AdHandler.showInterstitial(false);
        } else {
            PlayerPrefs.SetInt("asked_for_controls",1);
            Moo_TiltSelect.show();
        }

    }

	/// <summary>
	/// Shows an interstitial and clears any loaded level before the menu appears.
	/// </summary>
	public static void show(){
		AdHandler.showInterstitial(true);
		LevelManager.ClearLevel(false);
		MooManager.show("moo_intro");
	}

    public override void buttonPressed(string inString) {
        base.buttonPressed(inString);
        if (inString == "play") {
            gogogo();
        }
        if (inString == "shop") {
            MooManager.show("moo_shop");
        }
    }
}
