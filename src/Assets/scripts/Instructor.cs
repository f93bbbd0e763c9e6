/*
 * Shows on-screen hint text with a back panel, a pointer and named arrows, and hides them again
 * after a fixed-step countdown or when asked. Every static call goes through the instance stored
 * in self, so Start must have run first. flash sets text and arrows and may hide the game
 * controls. flashIndefinite also pauses for the hint. flashTimed does the same but also freezes
 * the motorcycle's rigidbody and starts a second countdown. When that countdown ends,
 * hideAllInstruction clears the hint, unfreezes the motorcycle and restores the controls if flash
 * hid them.
 */
using UnityEngine;

public class Instructor : MonoBehaviour {
    [HideInInspector]
    private const bool caught = false;
    
    /// <summary>
    /// Set in Start. The static methods read their scene objects through it.
    /// </summary>
    public static Instructor self;
    public GUITexture backPanel; 
    public Material mat_loop_enabled;
    public Material mat_loop_disabled;
    public MooSubText instructorText;
    public GameObject arrow_dude;
    public GameObject[] arrowList;
    private int fixedFrameCount;
    
    public static bool indefinite;
    public static bool isFlashing;
    /// <summary>
    /// Fixed steps left for timed text; -1 means no countdown is running.
    /// </summary>
    public int textCount = -1;
    private int frameCount;
    
    private static int textDuration = 144;
    
    /// <summary>
    /// Lets flash skip redrawing a hint that is already shown. hideAll sets it to "...", so the
    /// next real hint always shows.
    /// </summary>
    private static string lastString = "";
    /// <summary>
    /// Fixed steps left in a flashTimed pause; -1 means no pause is active.
    /// </summary>
    private static int external_frame_count = -1;
    /// <summary>
    /// Set when flash hides the controls, so hideAllInstruction knows to show them again.
    /// </summary>
    public static bool reshowControls = false;
    
    void Start() {
        self = this;
    }
    
    void Update() {
        frameCount ++;
    }
    
    public static bool isBusy {
        get {
            return isFlashing && indefinite;
        }
    }
    
    public void FixedUpdate() {
        if (textCount > -1) {
            // Indefinite text does not count down and stays until something calls a hide method.
            if (!indefinite)
                textCount --;
            // Starting from 144, the pointer is hidden after 124 steps and the text after 145.
            if (textCount == 20 && arrow_dude != null) {
                arrow_dude.gameObject.SetActive(false);
            }
            if (textCount == -1) {
                hideAllInstruction();
            }
        }
        
        if (external_frame_count > -1) {
            
            external_frame_count --;
            
            if (external_frame_count == -1) {
                hideAllInstruction();
                
                // Undoes the FreezeAll that flashTimed applied when the pause began.
                if (LevelScript.validState()) {
                    Motorcycle_Controller.self.rigidbody.constraints = RigidbodyConstraints.None;                    
                }
            }
        } else {
            fixedFrameCount ++;
        }
    }
    
    public static void setText(string inString) {        
        // Clears any earlier hint first, which also resets isFlashing and indefinite.
        hideAllInstruction();
        if (Motorcycle_Controller.goodToGo) {
            lastString = inString;
            self.textCount = textDuration;
            self.instructorText.wrapText = inString;
            self.instructorText.gameObject.SetActive(true);
            // An empty string only leaves the empty text object active, with no panel or pointer.
            if (inString != "") {
                self.backPanel.gameObject.SetActive(true);
                self.arrow_dude.gameObject.SetActive(true);
            }
        }
    }
    
    public static void hideAll(bool topOnly = false) {
        
        if (self == null && Persistent.inEditor) {
            Debug.LogError("Instructor must be enabled in heirarchy...");
            Debug.Break();
        }
        
        isFlashing = false;
        lastString = "...";
        indefinite = false;
        self.instructorText.text = "";
        self.instructorText.gameObject.SetActive(false);
        self.backPanel.gameObject.SetActive(false);
        self.arrow_dude.gameObject.SetActive(false);
        
        flashArrow("");
        
        // Pairs with the doHintPause in flashIndefinite.
        Persistent.undoHintPause();
        
    }
    
    public static void cleanup() {
        reshowControls = false;
        hideAllInstruction();
    }
    
    public static void hideAllInstruction() {
        
        hideAll(true);
        
        if (reshowControls && Motorcycle_Controller.goodToGo) {
            ControlHandler.showControls(false);
            MooHud.showGameStuff(false); 
        }
        // Cleared even when goodToGo is false, so skipped controls are not restored later.
        reshowControls = false;
    }
    
    public static void flashTimed(string inString,int inDelay = 13 * 8, string inArrow = "") {
        
        if (LevelScript.validState()) {
            
            // A new timed hint cannot replace one that is still running.
            if (!isFlashing && ! Instructor.indefinite ) {
            
                flashIndefinite(inString, inArrow);
                // The default 13 * 8 gives a 104-step pause.
                external_frame_count = inDelay;
                
                Motorcycle_Controller.self.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            
            }
        }
    }
    
    public static void flashIndefinite(string inString, string arrowString = "") {
        flash(inString, arrowString, true);
        // Set after flash because setText resets indefinite to false.
        indefinite = true;
            
        if (inString != "") {
            Persistent.doHintPause();
        }
                   
    }
    
    public static void flash(string inString, string arrowString = "", bool hideControls = false) {            
        
        if (inString != lastString) {
            setText(inString);
            flashArrow(arrowString);
        }
        
        // This runs after setText on purpose, because setText's hide step clears reshowControls.
        if (hideControls) {
            ControlHandler.hideControls(false);
            MooHud.hideEverything(false);
            reshowControls = true;
        }
        
        isFlashing = true;
    }
    
    public static void flashArrow(string inString) {
        
        if (self != null) {
        
            for (int i = 0; i < self.arrowList.Length; i++) {
                if (self.arrowList[i] != null) {
                    
                    if (inString != "") {
                        // Case-insensitive substring match, so "left" would light both "ArrowLeft"
                        // and "left_big".
                        if (self.arrowList[i].name.ToLower().Contains(inString.ToLower())) {
                            self.arrowList[i].gameObject.SetActive(true);
                        } else {
                            self.arrowList[i].gameObject.SetActive(false);
                        }
                    } else {
                        self.arrowList[i].gameObject.SetActive(false);
                    }
                    
                }
            }
        
        }
    }
}
