/*
 * Holds the scene's marker objects as static fields, which findPoints finds by name, along with a
 * selected aircraft id. In Start, an instance claims the static self, and any later duplicate only
 * logs an error.
 */
using UnityEngine;

public class AirportManager : MonoBehaviour {

    //make this class a singleton
    public static AirportManager self = null;

    public void Start()
    {
        if (self == null)
            self = this;
        else
            Debug.LogError("AirportManager: Duplicate instance");
    }


	//airspeed points
	public static GameObject currentStartPoint;
	public static GameObject currentEndPoint;
	public static GameObject currentMidPoint;
	public static GameObject currentWindPoint;
	public static GameObject currentDropPoint;




	public static int selectedAirplaneId;

    public static void findPoints()
	{

		currentStartPoint = GameObject.Find("area_start");
		currentEndPoint = GameObject.Find("area_end");
		currentMidPoint = GameObject.Find("area_midPoint");
        currentWindPoint = GameObject.Find("area_windPoint");

        currentDropPoint = GameObject.Find("area_dropPoint");

        // Whether the camera uses wind depends only on whether the scene has an object named
        // area_windPoint.
        if (currentWindPoint != null)
        {
            CameraFollow2D.enableWind(true);
        }
        else
        {
            CameraFollow2D.disableWind();
        }
    }
}
