/*
 * Bootstraps the game: the first instance stores itself in self, and its early fixed updates
 * switch on the child object that matches currentStore, then load level 1 additively in the
 * background. frameCount is a static count of FixedUpdate calls: store children are enabled at
 * count 2, and the load starts at count 4, only when level 0 is running. If getStore is read
 * before any instance exists, it logs an error, loads level 0 additively once and returns None.
 */
using UnityEngine;
using System.Collections;

public class RootLoader : MonoBehaviour {

	public enum StoreType {
		Google,
		Amazon,
		Apple,
		Testing,
		None
	}
	
	public StoreType currentStore;
	
	static public int frameCount = 0;
	
	public GameObject sub_safe;
	public GameObject sub_google;
	public GameObject sub_amazon;
	public GameObject sub_apple;
	public GameObject sub_testing;
	public GameObject sub_none;
	
	static public RootLoader self = null;
	
	static public StoreType getStore {
		get{
			if (self != null)
				return self.currentStore;
			else {
				Debug.LogError("RootLoader:: Attempt to getStore() from null instance.");
				if (!calledLoad){
					calledLoad = true;
					Application.LoadLevelAdditive(0);
				}
			}
			return StoreType.None;
		}
	}
	
	static private bool calledLoad = false;
	static private bool finished = false;
	

	void Start () {
		if (self == null){
			self = this;
			if (Application.loadedLevel != 0){
				Debug.Log("RootLoader:: Performed a late load.");
				DestroyImmediate(sub_safe);
			}
		}else
			Debug.LogError("RootLoader:: Attempt to create duplicate instance." + this);
	}
	
	static private bool enabledSubs = false;
	private AsyncOperation async;
	
	void FixedUpdate(){
		if (frameCount == 2){
			enabledSubs = true;
			if (getStore == StoreType.Google)
				sub_google.SetActive(true);
			if (getStore == StoreType.Amazon)
				sub_amazon.SetActive(true);
			if (getStore == StoreType.Apple)
				sub_apple.SetActive(true);
			if (getStore == StoreType.Testing)
				sub_testing.SetActive(true);
			if (getStore == StoreType.None)
				sub_none.SetActive(true);
		}
		
		
		if (Application.loadedLevel == 0 && frameCount == 4)
		{
			// calledLoad is shared with getStore, so only one of the two level loads can ever
			// start.
			if (!calledLoad){
				calledLoad = true;
				StartCoroutine(asyncLoad());
			}
		}
		
		frameCount++;
	}
	
	IEnumerator asyncLoad() {
        async = Application.LoadLevelAdditiveAsync(1);
        yield return async;
        Debug.Log("Async Progress: Complete.");
		finished = true;
    }
	
	
}
