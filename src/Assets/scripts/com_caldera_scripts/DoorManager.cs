/*
 * Keeps one scene-wide instance that holds the door objects and two water objects, and offers
 * static methods that swing doors open or shut and show or hide the water. Every static method
 * reaches those objects through the static self field, so Start must have run on an instance
 * before any of them is called. resetDoors and openAll check for that first, while the single-door
 * methods do not. Opening sets a fixed yaw for each door, closing sets yaw zero, and water is
 * toggled by activating or deactivating its objects.
 */
using UnityEngine;

public class DoorManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Start runs; any later instance logs an error and leaves it
    /// pointing at the first.
    /// </summary>
    public static DoorManager	self;

	public GameObject door_bedroom;
	public GameObject door_bathroom;
	public GameObject door_cupboard;
	public GameObject door_downstairs;
	public GameObject door_cupboards_topfront_left;
	public GameObject door_cupboards_topfront_right;
	public GameObject door_cupboards_topback_left;
	public GameObject door_cupboards_topback_right;
	public GameObject door_cupboards_bottomfront_left;
	public GameObject door_cupboards_bottomfront_middle;
	public GameObject door_cupboards_bottomfront_right;
	public GameObject door_cupboards_bottomback_left;
	public GameObject door_cupboards_bottomback_middle;
	public GameObject door_cupboards_bottomback_right;
	public GameObject water_top;
	public GameObject water_bottom;

	public void Start() 
	{
		Debug.Log("doormanager starting...");
		// Only the first instance claims self, so static calls keep acting on that instance's door
		// references even when another instance exists.
		if (self == null) 
		{
			self = this;
		} 
		else 
		{
			Debug.LogError("DoorManager.Start(): Attempt to start more than one instance!");
		}
	}

	// ==========================
    //	STATICS

	public static void resetDoors()
	{
		// Without a started instance nothing is moved and only a log line is written.
		if (self != null)
		{
			openDoor_Bathroom(false);
			openDoor_BottomBack(false);
			openDoor_BottomBack(false);
			openDoor_BottomFront(false);
			openDoor_Cupboard(false);
			openDoor_Downstairs(false);
			openDoor_Bedroom(false);
			openDoor_TopBack(false);
			openDoor_TopFront(false);
			enableWater(false);
		}
		else
		{
			Debug.Log("Doormanager.resetDoors(): self var is null!");
		}
	}

	/// <summary>
	/// Does the same as resetDoors, but opens every group and shows the water.
	/// </summary>
	public static void openAll()
	{
		if (self != null)
		{
			openDoor_Bathroom(true);
			openDoor_BottomBack(true);
			openDoor_BottomBack(true);
			openDoor_BottomFront(true);
			openDoor_Cupboard(true);
			openDoor_Bedroom(true);
			openDoor_Downstairs(true);
			openDoor_TopBack(true);
			openDoor_TopFront(true);
			enableWater(true);
		}
		else
		{
			Debug.Log("Doormanager.openAll(): self var is null!");
		}
	}

	/// <summary>
	/// Each open method sets fixed per-door angles when inVal is true and zero otherwise. The signs
	/// differ so that each door swings its own way: here the left door goes to 129 degrees and the
	/// right door to -100.
	/// </summary>
	public static void openDoor_BottomFront(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_cupboards_bottomfront_left, 129.0f);
			setAngle(self.door_cupboards_bottomfront_middle, -64.0f);
			setAngle(self.door_cupboards_bottomfront_right, -100.0f);
		}
		else
		{
			setAngle(self.door_cupboards_bottomfront_left, 0.0f);
			setAngle(self.door_cupboards_bottomfront_middle, 0.0f);
			setAngle(self.door_cupboards_bottomfront_right, 0.0f);
		}
	}

	public static void openDoor_BottomBack(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_cupboards_bottomback_left, 12.0f);
			setAngle(self.door_cupboards_bottomback_middle, 12.0f);
			setAngle(self.door_cupboards_bottomback_right, -11.0f);
		}
		else
		{
			setAngle(self.door_cupboards_bottomback_left, 0.0f);
			setAngle(self.door_cupboards_bottomback_middle, 0.0f);
			setAngle(self.door_cupboards_bottomback_right, 0.0f);
		}
	}

	public static void openDoor_TopFront(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_cupboards_topfront_left, 123.0f);
			setAngle(self.door_cupboards_topfront_right, -106.0f);
		}
		else
		{
			setAngle(self.door_cupboards_topfront_left, 0.0f);
			setAngle(self.door_cupboards_topfront_right, 0.0f);
		}
	}

	public static void openDoor_TopBack(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_cupboards_topback_left, 106.0f);
			setAngle(self.door_cupboards_topback_right, -123.0f);
		}
		else
		{
			setAngle(self.door_cupboards_topback_left, 0.0f);
			setAngle(self.door_cupboards_topback_right, 0.0f);
		}
	}

	public static void openDoor_Bedroom(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_bedroom, 90.0f);
		}
		else
		{
			setAngle(self.door_bedroom, 0.0f);
		}
	}

	public static void openDoor_Bathroom(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_bathroom, 288.0f);
		}
		else
		{
			setAngle(self.door_bathroom, 0.0f);
		}
	}

	public static void openDoor_Cupboard(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_cupboard, 240.0f);
		}
		else
		{
			setAngle(self.door_cupboard, 0.0f);
		}
	}

	public static void openDoor_Downstairs(bool inVal)
	{
		if (inVal)
		{
			setAngle(self.door_downstairs, 84.0f);
		}
		else
		{
			setAngle(self.door_downstairs, 0.0f);
		}
	}

	/// <summary>
	/// The water objects are active exactly when inVal is true.
	/// </summary>
	public static void enableWater(bool inVal)
	{
		if (inVal)
		{
			setEnabled(self.water_top, true);
			setEnabled(self.water_bottom, true);
		}	
		else
		{
			setEnabled(self.water_top, false);
			setEnabled(self.water_bottom, false);
		}
	}

	/// <summary>
	/// Replaces the whole local rotation with a turn of inAngle degrees about local Y, so any X or
	/// Z tilt set in the editor is dropped. A null object throws here.
	/// </summary>
	public static void setAngle(GameObject inObject, float inAngle)
	{
        inObject.transform.localEulerAngles = new Vector3(0.0f, inAngle, 0.0f);
	}

	/// <summary>
	/// Deactivating the object also hides its children and stops their update callbacks.
	/// </summary>
	public static void setEnabled(GameObject inObject, bool inEnabled)
	{
		inObject.gameObject.SetActive(inEnabled);
	}
}
