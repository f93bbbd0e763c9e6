/*
 * Exit-confirmation menu with three advert buttons: "yes" quits the application and "no" hands
 * control back through Persistent.hideBackScreen, each logged with the play count.
 */
using UnityEngine;

public class Moo_BackScreen : MooMenu {
    public MooAdvertButton btn1;
    public MooAdvertButton btn2;
    public MooAdvertButton btn3;

    bool advert1Done = false;
    bool advert2Done = false;
    bool advert3Done = false;
    bool allAdvertsDone = false;

    string advert1String = string.Empty;
    string advert2String = string.Empty;
    string advert3String = string.Empty;


    public override void safeStart() {
    }

    public override void safeUpdate() {
        // On the first up-state frame after each popUp the three adverts are loaded; on later
        // frames their FixedUpdate is called by hand every Update.
        if (!allAdvertsDone) {
            btn1.updateAdvert(true);
            btn2.updateAdvert(true);
            btn3.updateAdvert(true);
            allAdvertsDone = true;
        } else {
            btn1.FixedUpdate();
            btn2.FixedUpdate();
            btn3.FixedUpdate();
        }
    }

    public override void popUp() {
        base.popUp();
		if (IAS_Manager.Instance != null) {
			IAS_Manager.Instance.ResetBackscreenBanners();
		}
        // Reset after base.popUp so the adverts load again each time the menu comes up.
        allAdvertsDone = false;
    }

    public override void buttonPressed (string inString) {
        base.buttonPressed(inString);
        if (inString == "yes") {
			GoogleAnalytics.LogEvent("User exited from back screen. Gameplays: "+LevelManager.numPlays);
            Application.Quit();
        }
        if (inString == "no") {
			GoogleAnalytics.LogEvent("User returned to game from backscreen. Gameplays: "+LevelManager.numPlays);
            Persistent.hideBackScreen(); // both these scripts expect to be the active one - no way to register a back function for who shows it.
        }
    }
}
