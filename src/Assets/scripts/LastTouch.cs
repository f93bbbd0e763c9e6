/*
 * Displays touch input on this object's GUIText each frame, for debugging. lastTouch counts frames
 * since the program started. lastScreen counts frames since the last touch, because any touch
 * resets it to 0.
 */
using UnityEngine;

public class LastTouch : MonoBehaviour {

	public static int lastTouch = 0;
	public static int lastScreen;
	
	// Update is called once per frame
	void Update () {
	
		if (Input.touches.Length > 0) {
			lastScreen = 0;
		}
		
		if (Input.touches.Length > 0) {
			string outString = "Control " + lastTouch;
			outString += "len: " + Input.touches.Length + "\n";
			for (int i = 0; i < Input.touches.Length; i++) {
				// One line per touch: index, finger id, position, time since its last change, and
				// phase.
				outString += i + ": " + Input.touches[i].fingerId + " " + Input.touches[i].position + " | " + Input.touches[i].deltaTime + " " + Input.touches[i].phase + "\n" ;
			}
			guiText.text = outString; 
		} else {
			guiText.text = "Control: " + lastTouch + "\nScreen: " + lastScreen;
		}
		
		lastScreen ++;
		lastTouch ++;
		
	}
}
