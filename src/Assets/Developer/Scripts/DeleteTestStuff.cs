/*
 * Level settings object. On its first LateUpdate it copies its inspector flags into static fields
 * and applies the time of day, rain and sky. Start publishes it as current, so other code can read
 * per-level flags such as isMissile and enableLightning. Start destroys its own GameObject when no
 * level has been selected.
 */
using UnityEngine;

public class DeleteTestStuff : MonoBehaviour {

	public static bool showIntro = false;
	public static bool showTutorial;
	
	public static bool forceShowExit;
	public static bool forceShowDropzone;

	public float timeAlloted = 120;

	public GameObject cam_intro_targpos;
	public GameObject cam_intro_looktarg;

	public GameObject cam_dropzone_targpos;
	public GameObject cam_dropzone_looktarg;

	public GameObject cam_dropping_targpos;
	public GameObject cam_dropping_looktarg;

	public GameObject cam_exit_targpos;
	public GameObject cam_exit_looktarg;

	public string instructionText;

	public bool doShowIntro;
	public bool doShowTutorial;
	public bool doForceShowExit;
	public bool doForceShowDropzone;

	public float dayNight = 1;

	public bool skyDay = true;

	public bool doHideWalkway;
	public bool doHideOtherWalkway;

	public bool isTutorial;
	public bool isRescue;
    public bool isMissile;
    public bool isSeaplane;

    public bool startEarly;

    public bool enableRain;
    public bool enableLightning;

    public bool skyNight;

    public static DeleteTestStuff current;

	// Use this for initialization
	void Start () {
		current = this;

		// Destroy is deferred, so current still points at this object for the rest of the frame.
		if (LevelManager.has_selected_one_level == false) {
			Destroy(gameObject);
		}
	}

	bool didSet = false;
	void LateUpdate(){
		// didSet makes the setup run only once, on the first LateUpdate.
		if (didSet == false) {
			didSet = true;

			LevelManager.RegisterLevelDidLoad();

			if (LevelManager.currentLevelID > -1 &&
				LevelManager.currentLevelID < Motorcycle_Controller.timeArray.Length) {
			}
			// Resets the countdown to the full allowed time when the level loads.
			Motorcycle_Controller.timeLeft = Motorcycle_Controller.timeAllowed;

			showIntro = doShowIntro;
			showTutorial = doShowTutorial;

			forceShowExit = doForceShowExit;
			forceShowDropzone = doForceShowDropzone;

			// dayNight is a 0–1 value that DayNightManager maps into its day range.
			DayNightManager.setNormalised(dayNight);

            CameraFollow2D.enableRain(enableRain);
            
            // If both skyNight and skyDay are set, day wins because it is applied last.
            if (skyNight) {
                DayNightManager.setNight();
            }
            if (skyDay) {
                DayNightManager.setDay();
            }
		}
	}
	
}
