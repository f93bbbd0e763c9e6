/*
 * Drives the altimeter gauge each frame while the plane is ready and the back screen is not shown:
 * setPos pins it to a point given in screen terms, and the needle turns altitude times -4 degrees.
 * Start stores the instance in self, which setPos needs.
 */
using UnityEngine;

public class MeshAltimeter : MonoBehaviour {
	public static MeshAltimeter self;
	public GameObject needleHolder;
	// Use this for initialization
	void Start () {
		self = this;
	}	
	
	public static void setPos() {
		if(self != null) {
			self.transform.position = MooCam.cam.ScreenToWorldPoint(new Vector3(-Screen.width, Screen.height * 0.666f, 0.666f));
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Persistent.inBackScreen) {return;}
		if(!Motorcycle_Controller.goodToGo) {return;}
		
		setPos();
		
		if(needleHolder != null) {
			float rotVal = Motorcycle_Controller.altitude * -4f;
			// Only altitudes below -75 reach this cap, because positive altitudes give negative
			// angles.
			if(rotVal > 300) {
				rotVal = 300;
			}
			needleHolder.transform.localEulerAngles = new Vector3(0, 0, rotVal);		
		}
	}
}
