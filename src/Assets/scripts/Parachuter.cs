/*
 * Makes an object sway while it sinks, then destroys it after timeoutTime fixed steps. Start
 * randomises the sway so each instance moves differently, and Update applies the sway every frame.
 */
using UnityEngine;

public class Parachuter : MonoBehaviour
{
	[HideInInspector]
	public int timeoutTime = 120;
	private int fixedFrameCount = 0;

	float sinFactor = 4f;
	float cosFactor = 4f;
	float wiggleFactor = 6f;
	
	// Use this for initialization
	void Start ()
	{
	    // Gives sway speeds of 4–5 and 3–4. Each sign is then flipped with even odds.
	    sinFactor = 4f + Random.value;
		cosFactor = 3f + Random.value;
		
		if(Random.value > 0.5f){
			sinFactor *= -1f;
		}
		if(Random.value > 0.5f){
			cosFactor *= -1f;
		}
		
		// Sets the tilt amplitude to between 6 and 12 degrees.
		wiggleFactor = 6f + Random.value * 6f;
	}
	
	void FixedUpdate(){
		fixedFrameCount ++;
		// At Unity's default 0.02 s fixed step, the default of 120 steps is 2.4 seconds.
		if(fixedFrameCount == timeoutTime){
			Destroy (gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.localEulerAngles = new Vector3( Mathf.Sin(Time.time * sinFactor) * wiggleFactor, transform.localEulerAngles.y,Mathf.Cos(Time.time * cosFactor) * wiggleFactor);
		// Sinks 1 unit per second, independent of frame rate.
		transform.position += Vector3.up * -Time.deltaTime;
	}
}
