/*
 * Level briefing menu: popUp hides the HUD and fills the BriefReader on this object for the cached
 * level, and Return, Space or any button other than "back" loads the level.
 */
using UnityEngine;

public class Moo_Brief : MooMenu {
    public Material previewMaterial;
	public static bool shownOneBrief=false;
	
	public static void show () {
		// In testing mode the brief is skipped and the level loads at once.
		if (Persistent.testing) {
			LevelManager.loadFromBrief();
		}else{
			MooManager.show("moo_brief");
		}
	}
	
    public override void popUp () {
        MooHud.hideEverything(true);
        BriefReader.self = GetComponent<BriefReader>();
        // Passes the cached index plus one, so a cache of 0 gives 1.
        BriefReader.setValuesForLevel(LevelManager.briefCache+1);
        BriefReader.self.gameObject.SetActive(true);
        if (!shownOneBrief) {
            shownOneBrief = true;
        }
        base.popUp();
    }

    public override void didPopUp () {
        base.didPopUp();
        if (BriefReader.self != null) {
            BriefReader.self.gameObject.SetActive(true);
        }
    }

    public override void safeUpdate() {
        if (Input.GetKeyDown(KeyCode.Return)) {
            buttonPressed("play");
        }
        if (Input.GetKeyDown(KeyCode.Space)) {
            buttonPressed("play");
        }
    }

    public override void buttonPressed(string inString) {
        base.buttonPressed(inString);
        if (inString == "back") {
            Moo_LevelSelectSimple.show();
        } else {
            // Any other string, including "moregames" after the base has opened its link, loads
            // the level.
            LevelManager.loadFromBrief();
        }
    }
}
