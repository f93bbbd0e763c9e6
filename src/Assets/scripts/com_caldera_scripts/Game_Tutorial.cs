/*
 * Runs the one-shot steps of the passenger drop, both gated on every passenger having been lifted:
 * fixedTick may swing the camera to the drop zone with a timed message, and attemptDrop spawns
 * parachuters, may cut the camera, and sets Game_Passenger.triggerShowExit to dropTime. Two static
 * flags hold each step to one run until cleanup clears them.
 */
using UnityEngine;

public class Game_Tutorial : MonoBehaviour {
	
	//frames the parachuters fall, and the wait before the exit shows
	public const int dropTime = 120;
	
	static bool dropped = false;
	static bool shownDropzone = false;
	
	static public void cleanup(){
		dropped = false;
		shownDropzone = false;
	}
	
	static bool everyoneLifted{
		get{
			return Game_Passenger.numLifted == Game_Passenger.maxPassengers;
		}
	}
	
	static public void fixedTick(){
		// Without the level object, the camera targets below could not be read.
		if(DeleteTestStuff.current == null || Motorcycle_Controller.self == null){
			return;
		}
		
		if(DeleteTestStuff.forceShowDropzone && !shownDropzone && everyoneLifted){
			shownDropzone = true;
			CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropzone_looktarg.transform;
			CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropzone_targpos.transform;
			CameraFollow2D.instantUpdate();
			Instructor.flashTimed("Get to the drop zone!", 104);
		}
	}
	
	static public void attemptDrop(){
		if(dropped || !everyoneLifted){
			return;
		}
		dropped = true;
		
		Game_Passenger.createParachuters(dropTime);
		
		if(DeleteTestStuff.showTutorial){
			CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropping_looktarg.transform;
			CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropping_targpos.transform;
			CameraFollow2D.instantUpdate();
			Instructor.flashTimed("Passengers away!", 104);
		}
		
		Game_Passenger.triggerShowExit = dropTime;
	}
}
