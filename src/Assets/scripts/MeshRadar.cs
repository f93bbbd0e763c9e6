/*
 * Draws a radar dial. Targets sit in three parallel static lists (target, dot object, enabled
 * flag) that must stay index-aligned. Every second frame, Update turns the dial with the plane's
 * heading, points the needle at the nearest objective and places each target's dot. A dot's
 * position is the target's XZ offset divided by scaleFactor, clamped to unit length, eased with a
 * sine and scaled by boundaryScalar. Before Motorcycle_Controller.pastMidPoint, enabled passenger
 * targets are drawn as a pulsing arrow at the centre; after it they are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshRadar : MonoBehaviour {
	public Material mat_yellow;
	public Material mat_green;
	public Material mat_white;
	public Material mat_red;
	public Material mat_grey;
	public static float dotScale = 0.05f;
	
	public static Vector2 staticPosition;
	
	public static List<GameObject> texes = new List<GameObject>();
	public static List<GameObject> targetList = new List<GameObject>();
	public static List<bool> enabledList = new List<bool>();
	
	public static int frameCount = 0;
	
	private Rect defaultRect;
	
	private float bonkCycle;
	
	public static MeshRadar self;
	// Use this for initialization
	void Start () {
		self = this;
	}
	void Awake() {
		self = this;
	}
	public GameObject planeOverlay;
	public GameObject needleBit;
	public GameObject otherNeedleBit;
	
	public float scaleFactor = 124.012344f;
	public float boundaryScalar = 0.4f;
	
	/// <summary>
	/// Refreshed by getClosest only on every tenth frame, so between refreshes the needle aims at
	/// the last result, which may be null.
	/// </summary>
	private GameObject shortestObject;
	private float shortestDistance = 1000000;
	/// <summary>
	/// Picks the nearest candidate by straight-line distance: the exit trigger during seaplane
	/// flight, every uncollected hoop in activeLoops, and the pickup trigger in start2. The
	/// starting value of a million means anything farther away is never chosen.
	/// </summary>
	public void getClosest() {
		shortestDistance = 1000000;
		shortestObject = null;
		
		if(Game_Seaplane.gState == Game_Seaplane.gameState.flight && BoardingTriggers.exitTrigger != null) {
			checkClosest(BoardingTriggers.exitTrigger.gameObject);
		}
		
		foreach(LoopScript go in LoopScript.activeLoops) {
			if(go.collectable) {
				checkClosest(go.gameObject);
			}
		}
		
		if(Game_Seaplane.gState == Game_Seaplane.gameState.start2 && BoardingTriggers.pickupTrigger != null) {
			checkClosest(BoardingTriggers.pickupTrigger.gameObject);
		}
	}
	
	private void checkClosest(GameObject go) {
		if(go != null) {
			float mag = (go.gameObject.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
			if(mag < shortestDistance) {
				shortestObject = go.gameObject;
				shortestDistance = mag;
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		// Only even frames do any work; because 10 is even, the getClosest check on multiples of
		// 10 still lands on a frame that runs.
		if(Time.frameCount % 2 != 0) {
			return;
		}
		if(Motorcycle_Controller.goodToGo) {
			transform.localEulerAngles = new Vector3(0, 0, Motorcycle_Controller.self.body.transform.eulerAngles.y);
			// The dial follows the heading while the overlay is held at zero world rotation.
			planeOverlay.transform.eulerAngles = new Vector3(0, 0, 0);
			
			
			if(Time.frameCount % 10 == 0) {
				getClosest();
			}
			
			GameObject newClosest = shortestObject;
			if(newClosest != null) {
				Vector3 planePos = Motorcycle_Controller.self.body.transform.position;
				Vector3 distVec = planePos - newClosest.transform.position;
				
				// Angle in the XZ plane of the vector from the target to the plane, corrected by
				// the dial's own rotation and the plane's yaw.
				float angRad = Mathf.Atan2(distVec.z, distVec.x);
				float angDeg = (angRad * Mathf.Rad2Deg);
				angDeg -= transform.localEulerAngles.z;
				angDeg += Motorcycle_Controller.self.transform.eulerAngles.y;
				needleBit.transform.localEulerAngles = new Vector3(0, 0, angDeg);
				// Scale shows or hides the needle: 1 when there is a target and 0 when there is
				// none, written only when it changes.
				if(needleBit.transform.localScale.x != 1) {
					needleBit.transform.localScale = Vector3.one;
				}
			} else if(needleBit.transform.localScale.x != 0) {
				needleBit.transform.localScale = Vector3.zero;
			}
			
			for(int i = 0;i < targetList.Count;i ++) {
				if(targetList[i] != null) {
					Vector2 playerPos = new Vector2(Motorcycle_Controller.self.body.position.x, Motorcycle_Controller.self.body.position.z);
					Vector2 locVec = new Vector2(targetList[i].transform.position.x, targetList[i].transform.position.z) - playerPos;
					if(scaleFactor != 0) {
						locVec /= scaleFactor;
					} else {
						Debug.LogError("MeshRadar.Update(): Zero scale factor isn't going to help things...");
					}
					
					// With the default scaleFactor, an offset of (62, 0) gives about 0.5;
					// sin(0.5·π/2) ≈ 0.707 shrinks it to about 0.354, so targScale ≈ 0.646, and
					// after boundaryScalar 0.4 the dot sits about 0.141 from the centre. Far
					// targets clamp to 1, land on the rim at 0.4 and get targScale 0.
					if(locVec.magnitude > 1) {
						locVec = locVec.normalized;
					}
					
					locVec *= Mathf.Sin(locVec.magnitude * Mathf.PI / 2);
					float targScale = 1 - locVec.magnitude; 
					
					locVec *= boundaryScalar;
				
					// Past the midpoint, passenger targets and disabled entries are hidden, and
					// every other dot is placed at its eased offset.
					if(Motorcycle_Controller.pastMidPoint) {
						if(targetList[i].tag == "PassengerXYZ" || enabledList[i] == false) {
							if(texes[i].renderer.enabled == true) {
								texes[i].renderer.enabled = false;
							}
						}
						else {
							if(targetList[i] == AirportManager.currentEndPoint) {
								texes[i].transform.localPosition = new Vector3(locVec.x, locVec.y, -0.12f);
								if(texes[i].renderer.enabled == false) {
									texes[i].renderer.enabled = true;
								}
							}
							else {
								texes[i].transform.localPosition = new Vector3(locVec.x, locVec.y, -0.12f);
								if(texes[i].renderer.enabled == false) {
									texes[i].renderer.enabled = true;
								}
							}
						}
					}
					else {
						// Before the midpoint, an enabled passenger target becomes an arrow at the
						// dial centre that points toward it, with targScale kept within
						// 0.64742..0.8.
						if(targetList[i].tag == "PassengerXYZ" && enabledList[i] == true && !Persistent.debug_disable_arrows) {
							if(targScale < 0.64742f) {
								targScale = 0.64742f;
							}
							if(targScale > (80f / 100f)) {
								targScale = (80f / 100f);
							}
							
							// bonkCycle restarts every 0.24 s, so scalar ramps from 0 to about
							// 0.48 and the arrow pulses; with targScale 0.8 it peaks near 0.38.
							if(Time.time > bonkCycle + 0.24f) {
								bonkCycle = Time.time;
							}
							float t = Time.time - bonkCycle;
							float scalar = t * 2;
							
							if(texes[i].renderer.enabled == false) {
								texes[i].renderer.enabled = true;
							}
							texes[i].transform.localPosition = new Vector3(0, 0, -0.12f);
							texes[i].transform.localScale = Vector3.one * targScale * scalar;
							
							Vector3 orig = new Vector3(0, 0, 0);
							Vector3 targ = new Vector3(locVec.x, locVec.y, 0);
							float angRad = Mathf.Atan2(targ.y - orig.y, targ.x - orig.x);
							float angDeg = (angRad * Mathf.Rad2Deg);
							// Subtracting 90 from the Atan2 angle turns the dot so that its local
							// Y axis points at the target.
							texes[i].transform.localEulerAngles = new Vector3(0, 0, angDeg - 90);
						}
						else {
							if(texes[i].renderer.enabled == true) {
								texes[i].renderer.enabled = true;
							}
							texes[i].transform.localPosition = new Vector3(locVec.x, locVec.y, -0.12f);
						}
					}
				}
			}
		}
		
		frameCount ++;
	}
	
	/// <summary>
	/// Falls back to the component on Persistent's radar_quad if no instance has set self, and
	/// registers nothing if that fails too. The pooled dot starts at dotScale size, and the first
	/// flag that is set picks its material; with no flag set, the pooled object's material stays.
	/// </summary>
	public static void registerTarget(GameObject inObj, bool forceGreen = false, bool forceWhite = false, bool forceRed = false, bool forceGrey = false, bool forceForward = false) {
		if(self == null) {
			self = Persistent.self.radar_quad.GetComponent<MeshRadar>();
		}
		
		if(self != null) {
			GameObject go = PoolManager.make("radarsphere");
			go.transform.parent = self.transform;
			targetList.Add(inObj);
			texes.Add(go);
			enabledList.Add(true);
			
			go.name = inObj.name;
			
			go.transform.localPosition = new Vector3(0, 0, -0.04f);
			go.transform.localScale = new Vector3(1, 1, 1) * dotScale;	
			go.transform.localEulerAngles = new Vector3(0, 0, 0);
			
			if(forceGreen) {
				go.renderer.material = self.mat_green;
			}
			else if(forceWhite) {
				go.renderer.material = self.mat_white;
			}
			else if(forceRed) {
				go.renderer.material = self.mat_red;
			}
			else if(forceGrey) {
				go.renderer.material = self.mat_grey;
			}
			else if(forceForward) {
				go.renderer.material = self.mat_grey;
			}
		}
	}
	
	/// <summary>
	/// Finds the object's first entry and removes that index from all three lists so they stay
	/// aligned; null or unknown objects are ignored.
	/// </summary>
	public static void removeTarget(GameObject inObj) {
		if(inObj != null) {
			int index = targetList.IndexOf(inObj);
			if(index > -1) {
				GameObject go = texes[index];
				if(go != null) {
					GameObject.Destroy(go);
				}
				targetList.RemoveAt(index);
				texes.RemoveAt(index);
				enabledList.RemoveAt(index);
			}
		}
	}
	
	/// <summary>
	/// Only changes the flag; Update reads it when deciding whether to show the dot.
	/// </summary>
	public static void enableTarget(GameObject inObj, bool inState = true) {
		if(inObj != null) {
			int index = targetList.IndexOf(inObj);
			if(index > -1) {
				enabledList[index] = inState;
			}
		}
	}
	
	/// <summary>
	/// Removes entries back to front so the indices stay valid, destroys any dots left over, then
	/// replaces all three lists with new empty ones.
	/// </summary>
	public static void clearTargets() {
		frameCount = 0;
		
		if(targetList != null) {
			for(int i = targetList.Count - 1;i >= 0;i --) {
				removeTarget(targetList[i]);
			}
		}
		
		for(int i = 0;i < texes.Count;i ++) {
			if(texes[i] != null) {
				GameObject.Destroy(texes[i]);
			}
		}
		
		targetList = new List<GameObject>();
		texes = new List<GameObject>();
		enabledList = new List<bool>();
	}
}
