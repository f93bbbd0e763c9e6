/*
 * Alternates between sub1 and sub2 by update count. After the first swap, sub1 stays on for 31
 * updates (from -9 up to 21) and sub2 for 21.
 */
using UnityEngine;

public class TwoFrameAnimation : MonoBehaviour {

	private int frameCount = 0;
	private bool state = false;
	
	public GameObject sub1;
	public GameObject sub2;
	
	void Update () {
	
		if (frameCount > 20){
			state = !state;
			sub1.SetActive(state);
			sub2.SetActive(!state);
			frameCount = 0;
			if (state)
				frameCount = -10;
		}
		
		frameCount++;
	}
}
