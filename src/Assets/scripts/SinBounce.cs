/*
 * Moves the object up to one unit each way along its starting forward axis around its start
 * position, with one cycle every 2π seconds.
 */
using UnityEngine;

public class SinBounce : MonoBehaviour {
	
	private Vector3 initialPosition;
	private Vector3 initialAxis;
	
	void Start () {
		initialPosition = transform.position;
		initialAxis = transform.forward;
	}
	
	void Update () {
		transform.position = initialPosition + Mathf.Sin(Time.time) * initialAxis;
	}
}
