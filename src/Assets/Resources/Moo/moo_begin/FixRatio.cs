using UnityEngine;

/// <summary>
/// This is a quick script set on the background image so it stays full-screen no matter
/// what the window length.
/// </summary>

public class FixRatio : MonoBehaviour {
	
	float originalRatio = 0;
	float originalY;
	int frameCount = 0;
	
	void Start () {
		originalRatio = transform.localScale.y/transform.localScale.x;
		originalY = transform.localScale.y;
	}
	
	void Update () {
		
		if(frameCount%5==0)
		{
			// newY is the original x scale times width/height. Example: an original 4x3 scale on a
			// 16:9 screen gives y = 4 * 1.778 = 7.11. The x scale is unchanged.
			float newRatio = (float)Screen.width/(float)Screen.height;
			float newY = (originalY/(originalRatio)) * newRatio;
			transform.localScale = new Vector3(transform.localScale.x,newY,1);	
		}
	}
}
