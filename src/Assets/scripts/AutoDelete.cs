/*
 * Remembers the first DeleteTestStuff.current that appears. When that level object is later
 * destroyed, this object destroys itself at once, so it lives only as long as that level.
 */
using UnityEngine;

public class AutoDelete : MonoBehaviour {
    DeleteTestStuff myLevel;
    bool hadLevel;

    void FixedUpdate()
    {
        if (hadLevel == false)
        {
            if (DeleteTestStuff.current != null)
            {
                hadLevel = true;
                myLevel = DeleteTestStuff.current;
                Debug.Log("I found mah level!" + gameObject);
            }
        }
        else
        {
            if (myLevel == null)
            {
                Debug.Log("Autodelete: " + gameObject);
                DestroyImmediate(gameObject);
            }
        }
    }
}
