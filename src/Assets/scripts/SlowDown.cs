using UnityEngine;

public class SlowDown : MonoBehaviour {
	
	WheelCollider myColl;
	
	// Use this for initialization
	void Start () {
		myColl = GetComponent<WheelCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		// Set every frame, keeping the wheel braked with no drive torque.
		myColl.brakeTorque = 2000000.0f;
		myColl.motorTorque = 0.0f;
	}
}
