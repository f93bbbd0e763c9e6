/*
 * Turns each registered object to face the main camera when some other code calls StaticUpdate,
 * rather than in a per-object update. Start adds each instance once to a shared static list and
 * shrinks it to 80% scale.
 */
using UnityEngine;
using System.Collections.Generic;


public class Billboarder : MonoBehaviour
{

    public static List<Billboarder> billboarderList = new List<Billboarder>();
    public static void StaticUpdate()
    {
        if (Motorcycle_Controller.goodToGo)
        {
            if (Motorcycle_Controller.self != null)
            {
                if (CameraFollow2D.self != null)
                {
                    float listX = Motorcycle_Controller.self.body.transform.position.x;
                    float listZ = Motorcycle_Controller.self.body.transform.position.z;

                    // Only billboards within 100 units of the player body on both X and Z are
                    // turned; one at an X offset of 150 is skipped. Height is not checked.
                    float maximumRange = 100f;

                    var camTransform = Camera.main.transform;
                    for (int i = 0; i < billboarderList.Count; i++)
                    {
                        var b = billboarderList[i];
                        // Entries for destroyed objects stay in the list and are skipped here.
                        if (b != null)
                        {
                            float diffX = listX - b.transform.position.x;
                            float diffZ = listZ - b.transform.position.z;

                            if (diffX > -maximumRange && diffX < maximumRange)
                            {
                                if (diffZ > -maximumRange && diffZ < maximumRange)
                                {
                                    b.tick(camTransform);
                                }
                            }
                        }
                    }

                }
            }
        }
    }

    void Start()
    {




        if (billboarderList.IndexOf(this) == -1)
        {
            billboarderList.Add(this);
        }


        transform.localScale = transform.localScale * 0.8f;
    }

    void tick(Transform inTransform)
    {
        transform.LookAt(inTransform,Vector3.up);
    }
}
