/*
 * Blinks a MeshRenderer during play. It is visible for the first modOver fixed steps of every
 * modulus steps and hidden otherwise, which is 5 of every 60 by default.
 */
using UnityEngine;

public class Blinky : MonoBehaviour
{
    int frameCount;
    public int modulus = 60;
    public int modOver = 5;

    MeshRenderer bubbles;
    bool didCheckLevel;
    // Use this for initialization
    public void Start()
    {
        bubbles = GetComponent<MeshRenderer>();

    }
    int lastLev = -1;
    bool lastBubbleFun;
    bool rEnabled = true;
    public void FixedUpdate()
    {

        if(LevelManager.playing == true)
        {
        if (DeleteTestStuff.current != null)
        {
            // The dayNight check runs whenever the level ID differs from the last one recorded.
            if(lastLev != LevelManager.currentLevelID)
            {
                // When the level's dayNight is exactly 1, the renderer is switched off and
                // blinking stays off.
                rEnabled = DeleteTestStuff.current.dayNight != 1f;
                if(rEnabled == false)
                {
                    bubbles.enabled = false;
                }
            }


            frameCount++;

            if (rEnabled)
            {


                bool renderMode = false;
                if ((frameCount % modulus) < modOver)
                {
                    renderMode = true;
                }

                // enabled is written only when the visible state changes.
                if (renderMode != lastBubbleFun)
                {
                    bubbles.enabled = renderMode;
                }

                lastBubbleFun = renderMode;
                lastLev = LevelManager.currentLevelID;
            }

        }
}

    }
}
