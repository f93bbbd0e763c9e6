/*
 * Manages the hoops the plane flies through. Each hoop has an id, the static currentId names the
 * one to take next, and planeContact moves currentId past whichever hoop was hit. FixedUpdate
 * notices when a hoop becomes current or stops being current and swaps its radar marker, while
 * missedOne and did_get_all_loops record whether the hoops were taken in order. Hoops with
 * alwaysOff set are hidden at init, and if touched they only shrink away. reset clears the shared
 * statics between levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopScript : MonoBehaviour {
	public GameObject[] hoopQuads;
	public int id;
	public static int currentId = 0;
	public static int highestId = 0;
	bool isCurrent {get {return(currentId == id);}}
	bool lastCurrent = false;
	
	public static int numCollected = 0;
	
	public static bool missedOne = false;
	
	public bool alwaysOff = true;
	
	public static List<LoopScript> activeLoops = new List<LoopScript>();
	
	bool beenCollected;

	public static bool did_get_all_loops = false;

	public static void reset() {
		currentId = 0;
		did_get_all_loops = false;
		highestId = 0;
		numCollected = 0;
		missedOne = false;
		activeLoops.Clear();
	}
	void Start() {
		init(id);
	}
	/// <summary>
	/// Every hoop starts with the disabled material. Hoop 0 alone gets a radar marker here and,
	/// unless alwaysOff, is lit as the first target; activeLoops holds only hoops without
	/// alwaysOff, with no duplicates.
	/// </summary>
	public void init(int inVal) {
		gameObject.name = "PlaneHoop:" + id;
		
		deactivateMe();
		
		if(id == 0) {
			MeshRadar.registerTarget(this.gameObject, false, false, false, false, false);
		}

		if(id > highestId) {
			highestId = id;
		}
		
		if(alwaysOff) {
			gameObject.SetActive(false);
		}
		else {
			
			if(id == 0) {
				activateMe();
			}
			if(activeLoops.IndexOf(this) == -1) {
				activeLoops.Add(this);
			}
		}

		transform.localScale *= 1.5f;
	}
	
	float deactivateTime = -1;	
	void FixedUpdate() {
		// On the tick this hoop becomes current, its marker is re-registered with forceWhite; when
		// it stops being current the marker is removed, so passed hoops drop off the radar.
		if(isCurrent && !lastCurrent) {
			
			activateMe();
			
			MeshRadar.removeTarget(this.gameObject);
			MeshRadar.registerTarget(this.gameObject, false, true, false, false, false);
		}
		else if(lastCurrent && !isCurrent) {
			MeshRadar.removeTarget(this.gameObject);
		}
		
		// -1 means no switch is pending; planeContact sets it 0.1 s ahead, so the disabled
		// material appears just after the pop.
		if(deactivateTime != -1 && Time.time > deactivateTime) {
			deactivateTime = -1;
			deactivateMe();
		}

		lastCurrent = isCurrent;
	}
	
	void activateMe() {
		if(alwaysOff) {
			return;
		}
		foreach(GameObject go in hoopQuads) {
			if(go != null) {
				go.SetActive(true);
				if(go.renderer != null && go.renderer.material != null && Instructor.self != null) {
					go.renderer.material = Instructor.self.mat_loop_enabled;
				}
			}
		}
	}
	void deactivateMe() {
		if(alwaysOff) {
			return;
		}
		foreach(GameObject go in hoopQuads) {
			if(go != null) {
				if(go.renderer != null && go.renderer.material != null && Instructor.self != null) {
					go.renderer.material = Instructor.self.mat_loop_disabled;
				}
			}
		}
	}
	
	/// <summary>
	/// Tween callback that takes the value in hundredths, matching planeContact, which starts the
	/// tween from localScale.x * 100.
	/// </summary>
	public void scaleCallbackX(float inVal) {
		transform.localScale = new Vector3(inVal * 0.01f, transform.localScale.y, transform.localScale.z);
	}
	
	public void scaleCallbackY(float inVal) {
		transform.localScale = new Vector3(transform.localScale.x, inVal * 0.01f, transform.localScale.z);
	}
	
	public bool collectable { get { return(!beenCollected);}}
	
	public void planeContact() {
		if(!Motorcycle_Controller.goodToGo) {
			return;
		}
		
		// An alwaysOff hoop turns off its collider so it reacts only once, then tweens its X
		// scale, and never touches the counters.
		if(alwaysOff) {
			collider.enabled = false;
			Tweenie tween = Tweenie.makeTweenie();
			tween.tween(transform.localScale.x * 100, 2, scaleCallbackX, false, 4, string.Empty, true);
			return;
		}
		
		if(beenCollected) {return;}
		beenCollected = true;
		
		bool current = isCurrent;
		// Recomputed on every collection. Hitting ids 0, 1 and 2 in order leaves currentId at 2
		// and missedOne false when 2 is hit, so the flag ends true.
		if(isCurrent && id == highestId && !missedOne) {
			did_get_all_loops = true;
		}
		else {
			did_get_all_loops = false;
		}
		
		SoundHandler.playClip(SoundHandler.self.clip_pop, true, 1f);
		deactivateTime = Time.time + 0.1f;
		
		if(current) {
		
		}
		else {
			missedOne = true;
		}
		// Any hit, even out of order, makes the next id current: jumping from 0 to hoop 2 sets
		// missedOne and makes 3 current.
		currentId = id + 1;
		numCollected ++;
	}
}
