/*
 * Deactivates its GameObject once a counter of fixed steps passes a set limit.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
    public Fire()
    {
    }

    int fixedFrameCount;
    void FixedUpdate()
    {
        fixedFrameCount++;
        if (fixedFrameCount > 124.816)
            gameObject.SetActive(false);
    }
}
