/*
 * Keeps static lists of live missiles and fires so that cleanUp can destroy them all at once, and
 * keeps Game_Missile.numPendingMissiles in step as missiles finish. fireAt clones Persistent's
 * sourceFire at a position and registers the clone.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileHandler : MonoBehaviour {
	
	public static List<Missile> missileList = new List<Missile>();
	public static List<Fire> fireList = new List<Fire>();
	public static void registerMissile(Missile inMissile) {
		missileList.Add(inMissile);
	}
	
	public static void cleanUp() {
		foreach(Missile go in missileList) {
			if(go != null) {
				GameObject.Destroy(go.gameObject);
			}
		}
		foreach(Fire fir in fireList) {
			if(fir != null) {
				GameObject.Destroy(fir.gameObject);
			}
		}
		missileList.Clear();
		fireList.Clear();
	}
	
	public static void missileFinished(Missile inMissile) {
		// Clamped at zero so extra finish reports cannot push the count negative.
		Game_Missile.numPendingMissiles --;
		
		if(Game_Missile.numPendingMissiles < 0) {
			Debug.Log("Too many missile finishes...");
			Game_Missile.numPendingMissiles = 0;
		}
		
		if(inMissile != null) {
		 	// The destroyed missile stays in missileList; cleanUp's null check passes over such
		 	// entries because destroyed Unity objects compare equal to null.
		 	GameObject.Destroy(inMissile.gameObject);
		}
	}
	
	public static void registerFire(Fire inFire) {
		fireList.Add(inFire);
	}
	
	public static void fireAt(Vector3 inPos) {
		GameObject inst = (GameObject)GameObject.Instantiate(Persistent.self.sourceFire);
		inst.transform.position = inPos;
		inst.SetActive(true);
		
		registerFire(inst.GetComponent<Fire>());
	}
}
