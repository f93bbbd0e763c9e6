/*
 * Trigger on the player's body that routes contacts by tag. No-fly zones are counted so the
 * controller gets inNoFlyZone on the first entry and outNoFlyZone when the last one is left. Hoops
 * are notified, drop zones drive the tutorial and listed tags are ignored. Any other contact
 * crashes the level once the controller is goodToGo.
 */
using UnityEngine;

public class BodyTrigger : MonoBehaviour
{
    //this is global. There should only be one at a time. 
    public static BodyTrigger currentTrigger;
    int inTriggerCount;

    void Start()
    {
        currentTrigger = this;

        // Needs a parent transform; this stops the body trigger from reporting its own parent's
        // collider.
        if (transform.parent.collider != null)
        {
            Physics.IgnoreCollision(this.collider, transform.parent.collider);
        }
    }
    void OnTriggerExit(Collider obj)
    {
      
        if (obj.gameObject.tag == "OOBTrigger" && inTriggerCount > 0)
        {
            inTriggerCount--;
            if (inTriggerCount == 0)
            {
                Motorcycle_Controller.self.outNoFlyZone();
            }
        }


    }
    void OnTriggerEnter(Collider obj)
    {
        if(LevelManager.playing==false)
            return;
        string _tagstr = obj.gameObject.tag;
        if (_tagstr == "DropZone")
        {
            if(DeleteTestStuff.current.isTutorial)
            Game_Tutorial.attemptDrop();
        }
        else if (_tagstr == "PhysObj")
        { }
        else if (_tagstr == "Boarding_1" || _tagstr == "Boarding_2" || _tagstr == "Passenger")
        { }
        else if (obj.gameObject.tag == "OOBTrigger")
        {
            // Entering two overlapping zones counts 1 then 2, and only the exit that brings the
            // count back to 0 calls outNoFlyZone.
            if (inTriggerCount <= 0)
            {
                Motorcycle_Controller.self.inNoFlyZone();
            }
            inTriggerCount++;
        }
        else if (obj.gameObject.tag == "IgnorePlane")
        { }
        else if (obj.gameObject.tag == "HoopTrigger")
        {
            if (Motorcycle_Controller.goodToGo)
            {
                obj.GetComponent<LoopScript>().planeContact();
            }
        }
        else if (obj.gameObject.tag == "Finish" && Motorcycle_Controller.goodToGo) 
        {  }
        else
        {
            Debug.Log("hit object:" + obj);
            if (Motorcycle_Controller.goodToGo)
            {
                LevelManager.LevelCrash();
            }


        }
    }

}
