/*
 * Destroys its own GameObject at Start once LevelManager.numPlays is above 2. At 0, 1 or 2 plays
 * the object is kept.
 */
using UnityEngine;

public class NumPlaysConditional : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		if (LevelManager.numPlays > 2) {
			Debug.Log("NumPlaysConditional - Consider removing - Num plays: " + LevelManager.numPlays);
			Destroy(this.transform.gameObject);
		}
	}
}
