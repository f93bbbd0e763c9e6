/*
 * Turns device acceleration into two stick values in -1..1, measured against the first nonzero
 * reading as the rest pose; a zero reading zeroes both.
 */
using UnityEngine;

public class TiltQuat : MonoBehaviour
{
	public static TiltQuat self;
	
	public float xPos = 0;
	public float yPos = 0;
	
	//how far the device tilts (in g) for a full stick
	public float fullTilt = 0.5f;
	
	private bool hasRest = false;
	private Vector3 restAcceleration;
	
	void Start ()
	{
		self = this;
	}
	
	void Update ()
	{
		Vector3 acc = Input.acceleration;
		
		if(acc == Vector3.zero)
		{
			xPos = 0;
			yPos = 0;
			return;
		}
		
		if(!hasRest)
		{
			hasRest = true;
			restAcceleration = acc;
		}
		
		// For example, rest x 0.1, now 0.35 and fullTilt 0.5 give (0.35 - 0.1) / 0.5 = 0.5.
		xPos = Mathf.Clamp((acc.x - restAcceleration.x) / fullTilt, -1.0f, 1.0f);
		yPos = Mathf.Clamp((acc.y - restAcceleration.y) / fullTilt, -1.0f, 1.0f);
	}
}
