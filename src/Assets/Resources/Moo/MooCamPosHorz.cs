/*
 * Pins an object's x to a fraction of the screen width through MooCam.cam, re-applied every 20
 * fixed frames, while y and z keep their start values.
 */
using UnityEngine;

public class MooCamPosHorz : MonoBehaviour {

	public float m_horzVal = 0.5f;
	
	public bool m_disableAfterStart = false;

	
	float _startY;
	float _startZ;
	
	public bool m_otherSide = false;
	
	public bool tempDisable = false;
	
	void Start () {
		
		_startY = gameObject.transform.position.y;
		_startZ = gameObject.transform.position.z;
	}
	
	int frameCount = 0;
	
	
	void FixedUpdate () {
		
		if(tempDisable == false && frameCount > -1 && frameCount%20 == 0)
		{
			
		float myVal = m_horzVal;
		
		if(m_otherSide)
		{
			// Mirrors the fraction, so 0.3 becomes 0.7.
			myVal = 1f - m_horzVal;
		}
			
			Vector3 newPos = new Vector3(MooCam.cam.ScreenToWorldPoint(new Vector3(Screen.width * myVal,0,0)).x,_startY,_startZ);
			
			gameObject.transform.position = newPos;
			
			if(m_disableAfterStart)
			{
				gameObject.SetActive(false);
				
			}
		}
		
		// While tempDisable is set, positioning stops and m_horzVal instead records where the
		// object currently sits on screen.
		if(tempDisable)
		{
			Vector3 screenPos = MooCam.cam.WorldToScreenPoint(transform.position);
			
			float newValue = screenPos.x / Screen.width;
			
			m_horzVal = newValue;
		}
		
		frameCount++;
	}
}
