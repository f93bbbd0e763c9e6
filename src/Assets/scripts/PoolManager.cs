/*
 * Keeps inactive copies of a fixed set of Resources prefabs under one holder object and hands them
 * out by name. pooledNames and pooledObjects are parallel lists: pooledObjects[i] holds the
 * instances for pooledNames[i]. make takes a spare instance or clones the first one. unMake queues
 * objects, and Update later passes them to killGameObject, which repools them up to poolMax per
 * name or destroys them. Names are matched after stripping the _POOL, (Clone) and _REPOOL
 * suffixes. Until init builds the pools, make falls back to plain instantiation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
	
	
	public static bool disableMe = false;

	
	public static GameObject lastPooled;

	/// <summary>
	/// Per-name cap on stored instances. At 1, each pool holds only its first, template instance.
	/// </summary>
	public static int poolMax = 1;
	
	/// <summary>
	/// Release is deferred: the object is queued once, ignoring duplicates, and handled in the next
	/// Update.
	/// </summary>
	public static void unMake (GameObject inObject)
	{
		if (waitingList.Contains (inObject) == false) {
			waitingList.Add (inObject);
		}
	}
	
	private static List<GameObject> waitingList = new List<GameObject> ();
	
	void Start ()
	{
	}
	
	
	void Update ()
	{
	
		// Releases each queued object that still exists; destroyed entries compare as null and are
		// skipped.
		foreach (GameObject temp in waitingList) {
			if (temp != null) {
				killGameObject (temp);	
			}
		}
		
		for (int a = waitingList.Count - 1; a > -1; a--) {
			waitingList.RemoveAt (a);	
		}
	}

	public static GameObject poolHolder;

	public static bool useCache = true;

	public static void init ()
	{
		if (!disableMe) {
			
			if (poolHolder == null) {//a hack to prevent the pool holder to be created if its already been created, there might be multiple scenes loaded between levels
				poolHolder = new GameObject ();
				poolHolder.transform.localPosition = new Vector3 (0, 0, 0);
				poolHolder.name = "OUTILS_1POOL_HOLDER";
				makePools ();
			}
		
		
		} else {
			Debug.Log ("Pool Manager is disabled");
		}
	}
	
	
	
	public static void cleanup ()
	{
		clearPools ();  
	}
	
	public static void clearPools ()
	{
		
		if (!disableMe) {
			// Empties the pools front to back and destroys each instance at once. pooledNames is
			// then set to null, so make and killGameObject fall back to plain create and destroy
			// until makePools runs.
			while (pooledObjects.Count > 0) {
				if(pooledObjects[0]!=null){
				while (pooledObjects[0].Count > 0) {
					if (pooledObjects[0][0] != null) {
						DestroyImmediate (pooledObjects [0] [0]);
							
					}	
					pooledObjects [0].RemoveAt (0);
				}
				}
				pooledObjects.RemoveAt (0);
			}
			pooledNames = null;
		}
	}

	public static List<List<GameObject>> pooledObjects = new List<List<GameObject>> ();
	public static List<string> pooledNames;

	public static void makePools ()
	{
		if (!disableMe) {
			clearPools ();
			if (useCache) {
				List<string> names = new List<string> ();
				
				names.Add ("radarsphere");
				names.Add ("planehoop");
				names.Add ("puff_wide");
				names.Add ("puff_cone");
				names.Add ("puff_sphere");
				
				
				pooledNames = names;	
				
				
				for (int a = 0; a < pooledNames.Count; a++) {
					pooledObjects.Add (new List<GameObject> ());
				}
				
				for (int a = 0; a < pooledNames.Count; a++) {
					for (int b = 0; b < poolMax; b++) {
						// inst loads the prefab by name from Resources. With poolMax 1 there is
						// one instance per name.
						pooledObjects[a].Add(lastPooled = inst (pooledNames[a]));
						 

						lastPooled.transform.parent = poolHolder.transform;
						// For example, "puff_wide(Clone)" becomes "puff_wide_POOL".
						lastPooled.name = lastPooled.name.Replace("_POOL","").Replace("(Clone)","").Replace("_REPOOL","");
						lastPooled.name+="_POOL";
						lastPooled.SetActive(false);

					}
				}
			}
		}
	}
	
	public static GameObject make (string inString)
	{
		GameObject temp = null;
		
		if (!disableMe) {
			// Names outside the pool list go straight to inst. When pooledNames is null, the next
			// check sends the request to inst as well.
			if (pooledNames == null || pooledNames.IndexOf (inString) > -1) {
				if (useCache && pooledNames != null && pooledNames.Count > 0 && pooledObjects != null && pooledObjects.Count > 0) {
					//given the name of the class, get the index in pooledNames of the pool for our objects
					int indID = pooledNames.IndexOf (inString);
					// Slot 0 stays as the template. With two or more entries, slot 1 is handed
					// out; with only the template, it is cloned, so slot 0 never leaves the pool.
					if (pooledObjects[indID].Count > 0 && pooledObjects [indID] [0] != null) {
						
						//take out an instance of the object from the pool (or create a new one, if there's none avaliable in the pool)
						GameObject subject; 
						if (pooledObjects [indID].Count > 1) {
							
							subject = pooledObjects [indID] [1];	
							pooledObjects [indID].Remove (subject);
						} else {
							
							GameObject copy = pooledObjects [indID] [0].gameObject;
							subject = (GameObject) Instantiate(copy);
						}
						
						if (subject != null) {
						// Strips the markers so killGameObject can find the pool later;
						// "puff_cone_REPOOL" becomes "puff_cone".
						subject.name = subject.name.Replace("_POOL","").Replace("(Clone)","").Replace("_REPOOL","");
						
						subject.SetActive(true);
						subject.transform.parent = null;
						
						if (subject.GetComponent<Poolable>()) {
							subject.GetComponent<Poolable>().resetPoolable();
						}
						temp = subject;
						} else {
							temp = inst(inString);
							Debug.Log("handled a null reference due to fast restart");
						}
						
						
					} else {
						
						temp = inst (inString); 
					}
				
				} else {
					temp = inst (inString); 
				}
			} else {
				temp = inst (inString); 
			}
		} else {
			// While the pool is disabled, inst ignores the name and returns an empty placeholder
			// GameObject.
			temp = inst ("null");
		}
		
		
		
		if (temp != null) {
			temp.SetActive(true);			
			// Lets components on both new and reused objects reinitialise. There is no error if no
			// component handles PoolStart.
			temp.SendMessage ("PoolStart", true, SendMessageOptions.DontRequireReceiver);
		}
	
		return temp;
		
		
	}

	public static GameObject inst (string inString)
	{
		if (!disableMe) {
			return (GameObject)GameObject.Instantiate (	Resources.Load (inString, typeof(GameObject))	);
		} else {
			return new GameObject ("PoolManager is Disabled");
		}
	}


	public static void killGameObject (GameObject inObj, bool childrenOnly = false)
	{
		if (inObj != null) {
			string subName = inObj.name.Replace ("_POOL", "").Replace ("(Clone)", "").Replace ("_REPOOL", "");
			
			// Objects whose name is not pooled, or any object once the pools are cleared, get -1
			// and are destroyed at once.
			int targetID = pooledNames == null ? -1 : pooledNames.IndexOf (subName);
			//if the cap of waiting objects per class is reached, delete now!
			
			if (targetID > -1) {
				// Instances already in the pool, such as the template, are left alone.
				if (pooledObjects[targetID].IndexOf(inObj) == -1) {
					int currentCount = pooledObjects [targetID].Count; 
					// With poolMax 1 the template fills the pool (count 1 is not below 1), so a
					// returned copy is destroyed.
					if (currentCount < poolMax) {
						if (pooledObjects [targetID].Contains (inObj) == false) {
							pooledObjects [targetID].Add (inObj);
							inObj.SetActive(false);
							inObj.transform.parent = poolHolder.transform;
							// Marks the object as returned; make strips the suffix again when it
							// is handed out.
							inObj.name += "_REPOOL";
						}
					} else {
						DestroyImmediate (inObj);
					}
				}
			} else {
				DestroyImmediate (inObj);
			}
		} else {
			Debug.Log ("PoolManager::KillGameObject - passed a null object");	
		}
	}

}
