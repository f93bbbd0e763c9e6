/*
 * Turns the speed gauge needle each frame using the larger of the absolute forward and side
 * speeds, and skips the work on the back screen, before the plane is ready, or when no needle is
 * set.
 */
using UnityEngine;

public class MeshVelo : MonoBehaviour {
	public GameObject needleHolder;
	public static bool discharging;
	
	public static MeshVelo self = null;
	// Use this for initialization
	void Start () {
		self = this;
	}
	
	/// <summary>
	/// True for a screen point in the left fifth of the screen and between half and 0.8 of its
	/// height.
	/// </summary>
	private bool isPointOverTank(float inX, float inY) {
		float xPos = (inX / Screen.width);
		float yPos = (inY / Screen.height);
		return(xPos < 0.2f && yPos > 0.5f && yPos < 0.8f);
	}
	
	public void FixedUpdate() {
	}
	
	// Update is called once per frame
	void Update () {
		if(Persistent.inBackScreen) {return;}
		if(!Motorcycle_Controller.goodToGo) {return;}
		if(needleHolder == null) {return;}
		
		
		float forward = Motorcycle_Controller.forwardSpeed;
		forward = Mathf.Abs(forward);
		
		float side = Motorcycle_Controller.sideSpeed;
		side = Mathf.Abs(side);
	
		float speed = (forward > side) ? forward : side;
		
		// Works out to 40 degrees per unit of speed (100 / 700 · 140 · 2); a speed of 3 turns the
		// needle 120 degrees, applied negated.
		float rotVal = speed * 100 / 700;
		rotVal *= 140;
		rotVal *= 2;
		if(rotVal < 0) {
			rotVal = 0;
		}
		needleHolder.transform.localEulerAngles = new Vector3(0, 0, -rotVal);	
	}
}
