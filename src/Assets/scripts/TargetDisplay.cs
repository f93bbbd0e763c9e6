/*
 * Draws markers for targets reported by TargetLocator. On start, the single instance clones each
 * of three template indicators maxIndicators times into static lists, all inactive. showTargets
 * shows an air marker for each unbombed target within 20 degrees of the forward vector and a
 * ground marker for each unbombed target within 50 degrees of the down vector. It also records the
 * chosen missile target, the number of valid ground targets and the one nearest the motorcycle
 * body. cleanup hides every marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetDisplay : MonoBehaviour {
	
	/// <summary>
	/// Read when the lists are filled and again as the loop bound in showTargets and cleanup.
	/// Targets beyond this count get no marker.
	/// </summary>
	static public int maxIndicators = 20;
	static public List<GameObject> indicatorList = new List<GameObject>();
	static public List<GameObject> indicatorList_off = new List<GameObject>();
	static public List<GameObject> indicatorList_Ground = new List<GameObject>();
	static public Game_Missile lastValidMissileTarget = null;
	static public Game_Missile lastValidGroundTarget = null;
	
	public GameObject indicatorSource;
	public GameObject indicatorSource_off;
	public GameObject indicatorSource_Ground;
	
	public Camera mainCam;
	public Camera uiCam;
	private static int _lastNumValidGroundTargets = 0;
	private static float _closestValidTargetDistance = 0f;
	
	public static TargetDisplay self;
	
	void Start () {
		if (self == null)
		{
			self = this;
			duplicateIndicator();
		}else
			Debug.LogError("TargetDisplay.Start(): Duplicate instance");
	}
	
	private void duplicateIndicator(){
		// The lists are static, so clearing them drops references to clones made by an earlier
		// instance without destroying those clones.
		indicatorList.Clear();
		indicatorList_off.Clear();
		indicatorList_Ground.Clear();
		if (indicatorSource != null){
			for (int i = 0; i < maxIndicators; i++){
				GameObject g = (GameObject)GameObject.Instantiate(indicatorSource);
				indicatorList.Add(g);
				g.transform.parent = indicatorSource.transform.parent;
				g.transform.localScale = indicatorSource.transform.localScale;
				g.SetActive(false);
				
				GameObject h = (GameObject)GameObject.Instantiate(indicatorSource_off);
				indicatorList_off.Add(h);
				h.transform.parent = indicatorSource_off.transform.parent;
				// The off clone copies the main template's scale, while ground clones keep the
				// default parent and scale they get from Instantiate.
				h.transform.localScale = indicatorSource.transform.localScale;
				h.SetActive(false);
				
				GameObject j = (GameObject)GameObject.Instantiate(indicatorSource_Ground);
				indicatorList_Ground.Add(j);
				j.SetActive(false);
			}
		}else{
			Debug.Log("TargetDisplay.duplicateIndicator(): Please supply a default indicator to duplicate");
		}
	}
	
	static public void cleanup(){
		lastValidMissileTarget = null;
		for (int i = 0; i < maxIndicators; i++){
			if (i < indicatorList.Count && indicatorList[i] != null)
				indicatorList[i].SetActive(false);
			if (i < indicatorList_off.Count && indicatorList_off[i] != null)
				indicatorList_off[i].SetActive(false);
			if (i < indicatorList_Ground.Count && indicatorList_Ground[i] != null)
				indicatorList_Ground[i].SetActive(false);
		}
	}
	
	
	static private GameObject _closestValidGroundTarget = null;
	
	static public int numValidGroundTargets {
		get{
			return _lastNumValidGroundTargets;
		}
	}
	
	static public float closestValidTargetDistance {
		get {
			return _closestValidTargetDistance;
		}
	}
	
	static public GameObject closestValidGroundTarget {
		get {
			return _closestValidGroundTarget;
		}
	}
	
	static public void showTargets(GameObject inObject, Vector3 inVectorForwards, Vector3 inVectorDown){
		if (self == null){
			return;
		}
		
		// Reset on every call so targets from an earlier frame do not carry over when none are
		// found.
		lastValidMissileTarget = null;
		lastValidGroundTarget = null;
		List<Game_Missile> targets = TargetLocator.checkConeOfInfluence(inObject, inVectorForwards, 20f);
		
		for (int i = 0; i < maxIndicators; i++){
			if (i < targets.Count){
				// Projects into screen pixels with depth in z, then back into the UI camera's
				// world space at that depth, so the marker overlays the target.
				Vector3 pos = self.mainCam.WorldToScreenPoint(targets[i].transform.position);
				Vector3 wPos = self.uiCam.ScreenToWorldPoint(pos);
				
				bool newCheckBombed = targets[i].bombed;
				if (!newCheckBombed){
					indicatorList[i].gameObject.SetActive(true);
					indicatorList_off[i].gameObject.SetActive(false);
					indicatorList[i].gameObject.transform.position = wPos;
				}else{
					indicatorList[i].gameObject.SetActive(false);
					indicatorList_off[i].gameObject.SetActive(false);
				}
				
				// most_central_target comes from the 20-degree query just made. If it is null, the
				// last unbombed target in list order becomes the missile target.
				if (TargetLocator.most_central_target != null){
					lastValidMissileTarget = TargetLocator.most_central_target;
				}else{
					
					if (!(newCheckBombed))
						lastValidMissileTarget = targets[i];
				}
			}else {
				indicatorList[i].SetActive(false);
				indicatorList_off[i].SetActive(false);
			}
		}
		
		// This query refills the list that the forward query returned, which is why the forward
		// results are used up before this line.
		List<Game_Missile> targets_Ground = TargetLocator.checkConeOfInfluence(inObject, inVectorDown, 50f);
		_lastNumValidGroundTargets = 0;
		_closestValidGroundTarget = null;
		// -1 means no distance yet. It stays -1, and closestValidTargetDistance reports -1, when
		// no ground target is valid or no motorcycle controller exists.
		float closestDistance = -1f;
		for (int i = 0; i < maxIndicators; i++){
			if (i < targets_Ground.Count){

				
				bool newCheckBombed = targets_Ground[i].bombed;
				if (!newCheckBombed){
					// Ground markers sit in world space one unit above the target rather than on
					// the UI layer.
					indicatorList_Ground[i].transform.position = targets_Ground[i].transform.position + Vector3.up * 1.0f;
					indicatorList_Ground[i].SetActive(true);
					lastValidGroundTarget = targets_Ground[i];
					_lastNumValidGroundTargets ++;
					
					if (Motorcycle_Controller.self != null){
						float d = (targets_Ground[i].transform.position - Motorcycle_Controller.self.body.transform.position).magnitude;
						if (d < closestDistance || closestDistance == -1f){
							closestDistance = d;
							_closestValidGroundTarget = targets_Ground[i].gameObject;
						}
					}
					
				}else{
					indicatorList_Ground[i].SetActive(false);
				}
			}else {
				indicatorList_Ground[i].SetActive(false);
			}
		}
		
		_closestValidTargetDistance = closestDistance;
		
	}
}
