/*
 * Keeps the menus found on its direct children and switches between them by case-insensitive name,
 * with at most one current menu. Showing a menu hides the previous one, records the previous name
 * in the new menu's lastOpenedBy, marks it as shown by the manager and pops it up; showLastMenu
 * follows that record back. self and menuList are only set in Start, so static calls made before
 * then do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MooManager : MonoBehaviour {
    MooMenu[] menuList;

    public MooMenu _currentMenu;

    public static float defaultScaleX= 40;
    public static float defaultScaleY= 32;
	
	public MooMenu currentMenu {
		get {return _currentMenu;}
		set {
			_currentMenu = value;
			if (_currentMenu != null) {
			}
		}
	}

    public static MooManager self;

    void Start () {
        self = this;
        // Only direct children are scanned; menus nested deeper cannot be found by name.
        List<MooMenu> tempMenuList = new List<MooMenu>();
        foreach (Transform child in transform) {
            MooMenu childMenu = child.GetComponent<MooMenu>();
            if (childMenu != null) {
                tempMenuList.Add(childMenu);
            }
        }
        menuList = tempMenuList.ToArray();
    }
    void Update () {
    }

	/// <summary>
	/// Requires a child menu named moo_messagebox that is a Moo_MessageBox; the box is filled
	/// before it is shown.
	/// </summary>
	public void messageBoxOK(string inTitle,string inBody,Moo_MessageBox.okFunction inOKFunction){
		Moo_MessageBox messageboxMenu = (getMenu("moo_messagebox") as Moo_MessageBox);
		messageboxMenu.prepareOKBox(inTitle,inBody,inOKFunction);
		showMenu("moo_messagebox");
	}
	
	public void messageBoxYesNo(string inTitle,string inBody,Moo_MessageBox.noFunction inNoFunction, Moo_MessageBox.yesFunction inYesFunction){
		Moo_MessageBox messageboxMenu = (getMenu("moo_messagebox") as Moo_MessageBox);
		messageboxMenu.prepareYesNoBox(inTitle,inBody,inNoFunction,inYesFunction);
		showMenu("moo_messagebox");
	}

    public static void show(string menuName) {
        if (self != null) {
            self.showMenu(menuName);
        }
    }

    public string getCurrentMenuName () {
        if (currentMenu != null) {
            return currentMenu.name.ToLower();
        }
        return string.Empty;
    }
	
	/// <summary>
	/// Names are compared lower-cased, so "Moo_Brief" matches "moo_brief"; with several matches the
	/// last one wins and each extra match is logged, and null is returned when nothing matches.
	/// </summary>
	public MooMenu getMenu(string menuName) {
		MooMenu found = null;
		foreach (MooMenu menu in menuList) {
			if (menu != null) {
				if (menu.name.ToLower() == menuName.ToLower()) {
					if (found != null) {
						Debug.Log("getMenu multiple matches: " + menu.name);
					}
					found = menu;
				}
			} else {
				Debug.Log("there's a null menu in your menu list thingie");
			}
		}
		if (found != null) {
		} else {
			Debug.Log ("No such menu: " + menuName);
		}
		return found;
	}

    public void showLastMenu() {
        // Shown with the back-button flag so the target keeps its own lastOpenedBy instead of
        // pointing back at the menu being left.
        if (currentMenu != null && currentMenu.lastOpenedBy != string.Empty) {
            showMenu(currentMenu.lastOpenedBy,true);
        } else {
            show("moo_intro");
        }
    }

    /// <summary>
    /// The previous-menu name defaults to the current menu's name; a non-empty overridePrevious
    /// replaces it.
    /// </summary>
    public void showMenu (string menuName,bool isReturningFromBackButton=false,string overridePrevious = "") {
        MooMenu menuToShow = getMenu(menuName);
        string previousString = string.Empty;
        if (currentMenu != null) {
            previousString = currentMenu.name;
        }
        if (overridePrevious != string.Empty) {
            previousString = overridePrevious;
        }
        if (menuToShow != null) {
            showMenu (menuToShow,isReturningFromBackButton,previousString);
        } else {
            Debug.Log ("No such menu: " + menuName);
        }
    }
	
	void showMenu (MooMenu inMenu,bool isReturningFromBackButton= false,string inPreviousMenu = "") {
		if (inMenu != null) {
			// Re-showing the current menu skips hiding it; its popUp then acts only if it is down
			// or popping down.
			if (currentMenu != inMenu) {
				hideMenu(currentMenu);
				
			}
			currentMenu = inMenu;

            if (!isReturningFromBackButton && inPreviousMenu != null) {
                inMenu.lastOpenedBy = inPreviousMenu;
            }
			// Must come before popUp, since MooMenu.Update deactivates any menu not marked this
			// way.
			inMenu.set_popped_by_manager();
			inMenu.popUp();
		} else {
			Debug.Log ("showMenu() - null menu");
		}
	}

    public static void hideEverythign () {
        clearEverything();
    }

    public static void hideAllMenus() {
        clearEverything();
    }

    /// <summary>
    /// Every menu gets a forced pop-down, which deactivates it at once instead of animating.
    /// </summary>
    public static void clearEverything() {
        if (self != null) {
            foreach (MooMenu menu in self.menuList) {
                self.hideMenu(menu);
            }
            self.currentMenu = null;
        }
    }

    /// <summary>
    /// Clears currentMenu when it is the one hidden, so a later showMenu does not hide it again.
    /// </summary>
    public void hideMenu(MooMenu inMenu) {
        if (inMenu != null) {
            if (inMenu == currentMenu) {
                currentMenu = null;
            }
            inMenu.popDown(true);
        }
    }

    public static void menu_did_close (MooMenu inMenu) {
        // called when a menu has completely animated down and closed.
    }
}
