/*
 * Each frame, Update asks the attached MooClick whether a click has finished and, if so, runs
 * performClick, which plays a pop and routes the button's string. Strings starting with global_ go
 * to ControlHandler.buttonPressed. Other strings climb the parent chain to the first object with a
 * MooMenu, which receives a SendMessage call named by functionString.
 */
using UnityEngine;

/// <summary>
/// Resonsible for reacting to clicks (using MooClick)
/// functionString is corresponding object that will be passed up containing the string
/// supplied in myString
/// </summary>

[RequireComponent(typeof(MooClick))]
public class MooButton : MonoBehaviour {
	
	public bool hideIngamePanel = false;
	public bool isDebug = false;
	
	[HideInInspector]
	public string functionString = "buttonPressed";
	
	
	public MooClick myClick;
	
	public string myString;
	
	public virtual void Start () {
		
		
		// Debug buttons remove themselves unless Persistent.debugButtons is set, which leaves
		// myClick null so Update does nothing.
		if(isDebug && !Persistent.debugButtons)	{
			GameObject.Destroy(gameObject);
		}
		else
		{
			myClick = GetComponent<MooClick>();
		}
	}
	

	
	public virtual void Update () {
	
		if(myClick != null)
		{
			if(myClick.clicked())
			{
				performClick();
			}
		}
		
		
	}
	
	public virtual void performClick()
	
	{
			
			Debug.Log(" it is this ");
		
			if(myString.IndexOf("global_") == 0)
			{
				
				SoundHandler.playClip(SoundHandler.self.clip_pop,true,1);
				
				ControlHandler.buttonPressed(myString);
				
			}else
			{
				
				
				SoundHandler.playClip(SoundHandler.self.clip_pop,true,1);
		
				sendUpwards(gameObject,myString);
				
			}
			
	}
	
	void sendUpwards(GameObject go,string buttonString, int intVal = -666)
	{
		if(go != null)
		{
			if(go.GetComponent<MooMenu>())
			{
				// -666 means no integer was given; the recursive call never passes one, so
				// ancestors always receive the string.
				if(intVal == -666)
				{
					go.SendMessage(functionString,buttonString,SendMessageOptions.DontRequireReceiver);
				} else {
					
					
					
					go.SendMessage(functionString,intVal,SendMessageOptions.DontRequireReceiver);
					
				}
			}else
			{
				
				if(go.transform.parent != null)
				{
					sendUpwards(go.transform.parent.gameObject, buttonString);
				}else{
					
					Debug.Log("message went nowhere: " + buttonString);
				}
			}
			
			
		}
		
	}
	
	
	
}
