/*
 * Copies the store address set on this component into StaticBits.moreGamesURL when the object
 * starts.
 */
using UnityEngine;

public class MoreGamesLink : MonoBehaviour {
	public string moreGamesURL = "https://play.google.com/store/apps/developer?id=veldevan+Games";
	
	// Use this for initialization
	void Start () {
		StaticBits.moreGamesURL = moreGamesURL;
	}
}
