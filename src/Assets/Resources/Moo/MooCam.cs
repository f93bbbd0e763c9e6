/*
 * Exposes the scene camera statically as MooCam.cam; a second instance logs an error and replaces
 * it.
 */
using UnityEngine;

public class MooCam : MonoBehaviour {

	
	
	
	public static MooCam self;	
	public static Camera cam;
	
	void Start () {
		
		if(self != null)
		{
			Debug.LogError("More than one MooCam in scene");
		}
		
		self = this;
		cam = GetComponent<Camera>();
		
	}
	
	void Update () {
		
		
		
	}
}
