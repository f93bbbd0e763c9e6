using UnityEngine;

public class Poolable : MonoBehaviour
{
	//Override this function in subclasses
	public virtual void resetPoolable ()
	{
	}
}
