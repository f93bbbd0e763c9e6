/*
 * Keeps its GameObject alive across scene loads; Update does nothing.
 */
using UnityEngine;

public class StayWithMeForever : MonoBehaviour {
	
	
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
	
	}
}
