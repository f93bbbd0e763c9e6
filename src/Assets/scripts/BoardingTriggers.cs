/*
 * Marks pickup and exit zones for boarding. Each pickup or exit instance stores itself in a static
 * slot and hides its child walkway_cube when the current level asks; the pickup instance also
 * registers with MeshRadar. Instances flagged isLocation set the static inPickupArea and
 * inExitArea flags as objects tagged Boarding_1 or Boarding_2 enter and leave. cleanup resets both
 * flags and destroys the stored pickup and exit objects.
 */
using UnityEngine;

public class BoardingTriggers : MonoBehaviour
{

    public bool isLocation;
    public bool isPickupTrigger;
    public bool isExitTrigger;
    public static bool inPickupArea = false;
    public static bool inExitArea = false;

    public GameObject[] beacons;

    //level elements have beacons
    public static BoardingTriggers pickupTrigger;
    public static BoardingTriggers exitTrigger;

    public GameObject myWalkway;

    // Use this for initialization
    void Start()
    {

        // If several children are named walkway_cube, the last one found is kept.
        foreach (Transform child in transform)
        {
            if (child.name == "walkway_cube")
            {
                myWalkway = child.gameObject;
            }
        }
        if (isPickupTrigger)
        {
            if (DeleteTestStuff.current != null)
            {
                if (DeleteTestStuff.current.doHideWalkway)
                {
                    if (myWalkway != null)
                    {
                        myWalkway.gameObject.SetActive(false);
                    }
                }

            }
            // A later pickup trigger replaces an earlier one here, and cleanup destroys only the
            // one held in this slot.
            pickupTrigger = this;
            MeshRadar.registerTarget(gameObject);
        }

        if (isExitTrigger)
        {
            if (DeleteTestStuff.current != null)
            {
                if (DeleteTestStuff.current.doHideOtherWalkway)
                {
                    if (myWalkway != null)
                    {
                        myWalkway.gameObject.SetActive(false);
                    }
                }

            }
            exitTrigger = this;
        }
    }


    /// <summary>
    /// Hides every beacon and removes this object from the radar. showBeacons re-shows the beacons
    /// but does not register with the radar again.
    /// </summary>
    public void clearBeacons()
    {
        for (int i = 0; i < beacons.Length; i++)
        {
            beacons[i].SetActive(false);
        }

        MeshRadar.removeTarget(gameObject);
    }

    public void showBeacons()
    {
        for (int i = 0; i < beacons.Length; i++)
        {
            beacons[i].SetActive(true);
        }
    }

    /// <summary>
    /// The flags are plain booleans rather than counts, so leaving any one tagged collider clears
    /// them.
    /// </summary>
    void OnTriggerExit(Collider obj)
    {
        if (isLocation)
        {
            if (obj.gameObject.tag == "Boarding_1")
            {
                inPickupArea = false;

            }
            if (obj.gameObject.tag == "Boarding_2")
            {
                inExitArea = false;
            }
        }
    }

    void OnTriggerEnter(Collider obj)
    {
        if (isLocation)
        {
            if (obj.gameObject.tag == "Boarding_1")
            {
                inPickupArea = true;
            }
            if (obj.gameObject.tag == "Boarding_2")
            {
                inExitArea = true;
            }
        }
    }

    public static void cleanup()
    {
        inExitArea = false;
        inPickupArea = false;
        if (pickupTrigger != null)
        {
            DestroyImmediate(pickupTrigger.gameObject);
        }
        if (exitTrigger != null)
        {
            DestroyImmediate(exitTrigger.gameObject);
        }
    }
}
