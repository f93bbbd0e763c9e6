/*
 * Registry of Game_Missile targets: targetList holds every registered target, and activeList holds
 * those made active, which are also registered with MeshRadar. checkConeOfInfluence filters active
 * targets by angle from a direction and picks the most central unbombed one. explosionAt applies
 * area damage to registered targets, then calls Game_Missile.preShowEnd when no active target is
 * left standing. cleanup calls cleanup_self on each registered target and clears both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetLocator : MonoBehaviour {
	static public Game_Missile most_central_target;

	/// <summary>
	/// While true, registering a target also activates it.
	/// </summary>
	static private bool autoAdd = true;
	static public List<Game_Missile> targetList = new List<Game_Missile>();
	static public List<Game_Missile> activeList = new List<Game_Missile>();
	static private List<Game_Missile> currentTargets = new List<Game_Missile>();
	
	static public int numMissilesExploded = 0;
	
	static public int numTargs(){
		return activeList.Count;
	}
	
	static public int numTargsExploded(){
		int numExploded = 0;
		foreach(Game_Missile target in activeList)
		{
			// A target counts as exploded if its health is 0 or less, or if it has been bombed.
			if ( (target.health <= 0) || (target.bombed)){
				numExploded++;
			}
		}
		return numExploded;
	}
	
	static public int numTargsLeft(){
		return (numTargs() - numTargsExploded());
	}
	
	static public void registerTarget(Game_Missile inTarget){
		if (inTarget != null){
			if (!targetList.Contains(inTarget)){
				targetList.Add(inTarget);
				if (autoAdd)
					setActive(inTarget);
			}else{
				Debug.Log("TargetLocator.registerTarget(): - duplicate target " + inTarget);
			}
		}else{
			Debug.Log("TargetLocator.registerTarget(): - null target");
		}
	}
	
	static public void addEverything(){
		foreach (Game_Missile g in targetList)
			setActive(g);
	}
	
	static public void setActive(Game_Missile inTarget){
		if (inTarget != null){
			if (!activeList.Contains(inTarget)){
				activeList.Add(inTarget);
				MeshRadar.registerTarget(inTarget.gameObject, false, false, false, false, false);
			}else{
				Debug.Log("TargetLocator.setActive(): - duplicate target " + inTarget);
			}
		}else{
			Debug.Log("TargetLocator.setActive(): - null target");
		}
	}
	
	static public void cleanup(){
		activeList.Clear();
		foreach (Game_Missile g in targetList)
			g.cleanup_self();
		numMissilesExploded = 0;
		targetList.Clear();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	static public List<Game_Missile> checkConeOfInfluence(GameObject inObject, Vector3 inForward, float inDegrees){		
		most_central_target = null;
		// Returns the same static list on every call, so each call clears and refills the result
		// of the previous one.
		currentTargets.Clear();
		// Starting at 0 means only a target with a positive dot product can be the most central;
		// any target inside a cone narrower than 90 degrees has one.
		float dotMax = 0f;
		// Threshold on the dot product; 20 degrees gives about 0.940. The test assumes inForward
		// has unit length.
		float check_dist = Mathf.Cos(inDegrees * Mathf.Deg2Rad);
		
		foreach (Game_Missile m in activeList){
			Vector3 dir = (m.transform.position - inObject.transform.position).normalized;
			float dotter = Vector3.Dot(inForward, dir);
			if (dotter > check_dist){
				if ((dotter > dotMax) && (!m.bombed)){
					most_central_target = m;
					dotMax = dotter;
				}
				
				currentTargets.Add(m);
			}
		}
		
		return currentTargets;
	}

	
	static public void explosionAt(GameObject sourceObject){
		if (sourceObject != null){
			int numHit = 0;
			int numDestroyed = 0;
			float radius = 3f;
			// Damage is full startHealth inside 3 units and half between 3 and 6. A target with 10
			// of 10 health hit at distance 4 drops to 5.
			float radius_r = radius * 2f;
			
			foreach (Game_Missile m in targetList){
				// Targets already at 0 health or below are skipped, but inactive registered
				// targets can still be damaged.
				if (m.health > 0)
				{
					bool checkActive = activeList.Contains(m);
					Vector3 firev = (sourceObject.transform.position - m.transform.position);
					float diff = firev.magnitude;
					
					bool hitUnit = false;
					if (diff < radius)
					{
						m.health -= m.startHealth;
						hitUnit = true;
					}else if (diff < radius_r)
					{
						m.health -= m.startHealth * 0.5f;
						hitUnit = true;
					}
					
					if (hitUnit)
					{
						if (m.health <= 0) {
							numDestroyed++;
							if (checkActive)
								numHit++;
						}
					}
				}
			}
			
			// Counts every explosion with a non-null source, whether or not it hit anything.
			numMissilesExploded++;
		}else{
			Debug.LogError("TargetLocator.explosionAt(): - null source object");
		}
		
		// Runs even when the source is null. With an empty activeList, numTargsLeft is 0, so
		// preShowEnd is called.
		if (numTargsLeft() == 0){
			Game_Missile.preShowEnd();
		}
		
	}
}
