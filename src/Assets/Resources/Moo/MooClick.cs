using UnityEngine;

/// <summary>
/// This script goes on a game object with a collider on it - it checks for a touch
/// or mouse click inside that collider by casting a ray from the camera through
/// the touch position.
/// </summary>



public class MooClick : MonoBehaviour {
	
	
	
	Collider myCollider;
	bool initialised;
	/// <summary>
	/// Starts at 0, so clicked() stays false until Update has counted it down to -1. After a click
	/// it blocks for 20 frames.
	/// </summary>
	int clickTimer;
	RaycastHit hitInfo;
	
	
	int clickTimerMax = 20;
	float castDist = 100;
	
	
	public float lastXPos = 0;
	public float lastYPos = 0;
	
	bool wasDownInside = false;
	
	//for multitouch
	int lastNumTouches = 0;
	
	bool had_period_where_no_fingers_down = false;
	
	//the fingerId of the user's thumbs.
	System.Collections.Generic.List<int> validFingers = new System.Collections.Generic.List<int>();
	
	
	public bool runOnGui = false;
	
	/// <summary>
	/// Without a collider here, initialise must be called before any click is detected.
	/// </summary>
	void Start () {
		if(!initialised)
		{
			Collider col = gameObject.GetComponent<Collider>();
				
			if(col != null)
			{
				initialise(col);
			}
		}
	}
	
	//must be run before the script will work
	public void initialise(Collider inCollider)
	{
		myCollider = inCollider;
		initialised = true;
	}
	
	
	
	void Update () {
		
		if( initialised && clickTimer > -1)
		{
			clickTimer--;	
		}
	}
	
	
	//returns true while a finger or the mouse is held over the collider
	public bool anyFingersOver()
	{
		if( Application.platform == RuntimePlatform.Android  ||
			Application.platform == RuntimePlatform.IPhonePlayer ||
			Input.touchCount > 0)
		{				
			foreach(Touch item in Input.touches)
			{
				
				if( item.phase != TouchPhase.Ended &&
					item.phase != TouchPhase.Canceled)
				{
					Ray r = MooCam.cam.ScreenPointToRay(item.position);
				
					if(Physics.Raycast(r, out hitInfo, castDist) && hitInfo.collider == myCollider)
					{
						LastTouch.lastTouch = 0;
						
						calculateHitInfo(hitInfo);
						
						//valid to release
						if(!validFingers.Contains(item.fingerId))
						{
							validFingers.Add(item.fingerId);	
						}
						
						return true;
						
					}else
					{
						//if its a valid finger it may have moved out of the area
						//but we need to wait until it lifts up
						if(validFingers.Contains(item.fingerId))
						{
							return true;
						}
					}
				}else
				{
					if(validFingers.Contains(item.fingerId))
					{
						validFingers.Remove(item.fingerId);	
					}
				}
				
			}
			
		} else
		{
			
			if(validFingers.Count > 0)	{
				validFingers.RemoveRange(0,validFingers.Count);
			}
			
			
			if (Input.GetMouseButton (0))
			{
				Ray r = MooCam.cam.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(r, out hitInfo, castDist) && hitInfo.collider == myCollider)
				{
					
					calculateHitInfo(hitInfo);
					
					return true;
				}
			}
			
		}
		
		return false;
	}
	
	public bool clicked()
	{
		
		if(myCollider == null)	{
			return false;
		}
		
		// Nothing registers until one call finds nothing held over the button. A press already in
		// progress when the button appears is ignored.
		if(had_period_where_no_fingers_down == false)
		{
			had_period_where_no_fingers_down = (anyFingersOver() == false) ;
			return false;
		}
		
		if(clickTimer > -1)	
		{
			wasDownInside = false;
			return false;	//wait for 2nd click to happen to avoid double clicking
		}
	
	
		if( Application.platform == RuntimePlatform.Android  ||
			Application.platform == RuntimePlatform.IPhonePlayer )
		{
			
	
			//fix for android 'fast click' (sometimes called 'fast touch')
			bool touchEnded = true;
			
			int numTouches = Input.touches.Length;
			
			
			foreach(Touch t in Input.touches)
			{
				Ray r = MooCam.cam.ScreenPointToRay(t.position);
				
				
				
				if(Physics.Raycast(r, out hitInfo, castDist) && hitInfo.collider == myCollider)
				{
					touchEnded = false;
				}
				
				
				
			}
			
			
			
			if(touchEnded==false)
			{
				wasDownInside = true;
			}
			
			// A click fires when a touch was inside and the touch count dropped. The finger that
			// lifted need not be the one over the button.
			if(wasDownInside && lastNumTouches > numTouches )
			{
				wasDownInside = false;
				// Set here because the return skips the update further down.
				lastNumTouches = numTouches;
				
				clickTimer = clickTimerMax;
				
				
				return true;
			}
			
			
			if(touchEnded == true)
			{
				wasDownInside = false;
			}
			
			lastNumTouches = numTouches;
			
		}else{	//mousing around
			
			// Both the press and the release must be over the collider. Moving off it in between
			// cancels the click.
			Ray r = MooCam.cam.ScreenPointToRay(Input.mousePosition);
				
			if(Physics.Raycast(r, out hitInfo, castDist))
			{
				if(hitInfo.collider == myCollider)
				{
					
					if(Input.GetMouseButtonDown(0))
					{
						wasDownInside = true;
					}
					
					if(Input.GetMouseButtonUp(0))
					{
						//Mouse Up
						if(wasDownInside)
						{
							wasDownInside = false;
							
							clickTimer = clickTimerMax;
							return true;
						}
						
						wasDownInside = false;
					}
					
				}else{
					wasDownInside = false;
				}
			}else{
				wasDownInside = false;
			}
						
			
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Maps the hit to -0.5..0.5 across the collider bounds. Example: bounds x 2..6 with a hit at 5
	/// gives 0.75-0.5 = 0.25. Zero-width or zero-height bounds give infinity or NaN.
	/// </summary>
	void calculateHitInfo(RaycastHit hitInfo)
	{
			
			float minX = hitInfo.collider.bounds.min.x;
			float maxX = hitInfo.collider.bounds.max.x;
			
			float minY = hitInfo.collider.bounds.min.y;
			float maxY = hitInfo.collider.bounds.max.y;
			
			
			float x = hitInfo.point.x;
			float y = hitInfo.point.y;
			
			float totalWidth = maxX - minX;
			float totalHeight = maxY - minY;
			
			x -= minX;
			y -= minY;
			
			
			float xPos = x / totalWidth;
			float yPos = y / totalHeight;
			
			
			xPos -= 0.5f;
			yPos -=0.5f;
			
			
			
			lastXPos = xPos;
			lastYPos = yPos;
			
	}
	
	
	
	
	
	
}
