/*
 * Turns touches on a MooClick collider into a stick position and moves the knob innerBit to match.
 * By default the stick is measured from where the finger landed and recentres on release unless
 * tilt is on. With verticalOnly it follows the absolute vertical position and holds it after
 * release. The default mode also watches the accelerometer for shakes, which wasShaken reports
 * once.
 */
using UnityEngine;

/// <summary>
/// This deals with the input for the joystick menu.
/// unfortunately at the moment verticalOnly should be false for
/// roll only and true for pitch only
/// </summary>



public class MooJoystick : MonoBehaviour {
	
	public MooClick myClick;
	
	public GameObject innerBit;
	
	public bool fingerDown = false;
	bool last_FingerDown = false;
	
	private float xPos = 0;
	private float yPos = 0;
	
	public float offsetX = 0;
	public float offsetY = 0;
	
	bool lastTiltEnabled = false;
	
	//-----
	float inputAccelX = 0;
	float inputAccelY = 0;
	float inputAccelZ = 0;
	
	
	
	/// <summary>
	/// About 0.0167 with the static values, so each reading moves the low-pass average a sixtieth
	/// of the way toward the latest acceleration.
	/// </summary>
	float lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
	Vector3 lowPassValue = Vector3.zero;
	Vector3 acceleration = Vector3.zero;
	Vector3 deltaAcceleration = Vector3.zero;
	
	static float accelerometerUpdateInterval = (1.0f/ 60.0f);
	
	static float lowPassKernelWidthInSeconds = 1;
	
	
	bool shakeDetected = false;
	
	//all values in units^2
	static float shakeDetectionThreshold = 1.0983039f;
	
	void Start () {
		
	
	
		myClick = GetComponent<MooClick>();
		
	}
	
	public bool verticalOnly = false;
	
	public Vector2 pos{
		
		
		get{
			// Stored as -0.5 to 0.5 and exposed as -1 to 1.
			return new Vector2(xPos*2f,yPos*2f); 
			
			
		}
		
		set{
			xPos = value.x * 0.5f;
			yPos = value.y * 0.5f;
		}
	}
	
	
	public void pushup(bool halfway = false)
	{
		if(halfway)
		{
			yPos = 0;	
		}else
		{
			yPos = 0.5f;
		}
	}
	
	
	/// <summary>
	/// A vertical-only stick rests at the bottom, -0.5, rather than at the centre.
	/// </summary>
	public void reset()
	{
		if(verticalOnly)
		{
			yPos = -0.5f;
		}else
		{
			yPos = 0;
		}
		
		
		xPos = 0;
		
	}
	
	void FixedUpdate()
	{
		
	}
	
	void Update () {
		
		
		
		if(!verticalOnly)
			checkShake();
		
		
		
		if(myClick!=null && innerBit!=null)
		{
			
			fingerDown = myClick.anyFingersOver();
			
			if(fingerDown && last_FingerDown == false && verticalOnly==false)
			{
				// Offsets are not taken for vertical-only sticks, which keep offsets of 0 unless
				// they are set from outside.
				offsetX = myClick.lastXPos;
				offsetY = myClick.lastYPos;
			}
			
			if(fingerDown)
			{
			
				if(last_FingerDown || (last_FingerDown == false && verticalOnly))
				{
					
					float multiplier = 1;
					
					if(verticalOnly == false)
					multiplier = 2;
					
					// MooClick positions run from -0.5 to 0.5 across the collider. With multiplier
					// 2, landing at 0.1 and dragging to 0.3 gives 0.4, and a quarter-width drag
					// reaches the 0.5 limit.
					xPos = (myClick.lastXPos - offsetX) * multiplier;
					yPos = (myClick.lastYPos - offsetY) * multiplier;
					
					xPos = Mathf.Clamp(xPos,-0.5f,0.5f);
					yPos = Mathf.Clamp(yPos,-0.5f,0.5f);
					
					
					if(verticalOnly)
					{
						xPos = 0;
					}
					
				}
				
			}
			
			
			
			float xInput = 0;
			float yInput = 0;
			
			if(!ControlHandler.tilt_enabled && fingerDown==false && verticalOnly==false)
			{
				if(xInput == 0)
				{
					xPos += (0 - xPos) / 10f;
				}
				xPos = 0;
				
				
				if(yInput == 0)
				{
					yPos += (0 - yPos) / 10f;
				}
				yPos = 0;
			}
			
			
			
			if(verticalOnly){
				yPos = Mathf.Clamp(yPos,-0.5f,0.5f);
				
			}
			
			
			if(verticalOnly)
			{
				// The vertical knob is drawn at 90% of its travel.
				innerBit.transform.localPosition = new Vector3(xPos*0.9f,yPos*0.9f, innerBit.transform.localPosition.z);
			}else
			{
				innerBit.transform.localPosition = new Vector3(xPos,yPos, innerBit.transform.localPosition.z);
			}
			
			
			
			
			
			// Acts only when tilt changes: tilt mode hides the knob and turns off the collider, so
			// touches no longer hit the stick.
			if(lastTiltEnabled != ControlHandler.tilt_enabled && verticalOnly == false)
			{
				innerBit.renderer.enabled = !ControlHandler.tilt_enabled;
				collider.enabled = !ControlHandler.tilt_enabled;
			}
			
			
			lastTiltEnabled = ControlHandler.tilt_enabled;
			
			last_FingerDown = fingerDown;
			
			
			
		}
	}
	
	
	void checkShake()
	{
		acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);				
		deltaAcceleration = acceleration - lowPassValue;
		 
		if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold ) 
		{  
			Debug.Log("Shake event!");
			shakeDetected = true;
		}
	}
	
	
	public bool wasShaken{
		get{
			if(shakeDetected)
			{
				shakeDetected = false;
				return true;	
			}else{
				return false;	
			}
		}
	
	}
}
