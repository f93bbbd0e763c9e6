/*
 * Moves every registered boat forward and turns it by a fixed step each time staticUpdate is
 * called. Start records the starting pose and registers the boat. cleanup drops destroyed entries
 * and puts the remaining boats back at their recorded poses.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoatScript : MonoBehaviour
{

    Transform tt;
    public float speed = 1f;
    public float angle = 1f;


   public static List<BoatScript> boats = new List<BoatScript>();

    public static void staticUpdate()
    {
        for (int i = 0; i < boats.Count; i++)
        {
            if (boats[i] != null)
            {
                boats[i].tick();
            }
        }
    }

    public static void cleanup()
    {
        boats.RemoveAll(boat => boat == null);
        foreach (BoatScript boat in boats)
        {
            boat.resetMe();
        }
    }
    Vector3 startPos;
    Vector3 startAng;
    public void resetMe()
    {
        transform.position = startPos;
        transform.localEulerAngles = startAng;

    }

    public void Start()
    {

        startPos = transform.position;
        startAng = transform.localEulerAngles;


        
        tt = transform;

        boats.Add(this);
    }


    public void tick()
    {
        // On each call, a boat with speed 1 and angle 1 moves 0.04 units forward and turns 0.04
        // degrees about Y.
        tt.position += transform.forward * speed * 0.04f;
        tt.localEulerAngles += Vector3.up * angle * 0.04f;
    }
}
