/*
 * Level-failed menu: R or "retry" restarts the level, "shop" opens the shop, and the bottom
 * controls are hidden before it pops up.
 */
using UnityEngine;

public class Moo_LevelFailed : MooMenu {
    public static void show() {
        MooManager.show("moo_levelfailed");
    }

    public override void safeUpdate() {
        if (Input.GetKeyDown(KeyCode.R)) {
            buttonPressed("retry");
        }
    }
    
    public override void popUp() {
        ControlHandler.hideBottomControls();
        base.popUp();
    }

    public override void buttonPressed(string inString) {
        base.buttonPressed(inString);
        if (inString == "retry") {
            LevelManager.restartLevel();
        }
        if (inString == "shop") {
            MooManager.show("moo_shop");
        }
    }
}
