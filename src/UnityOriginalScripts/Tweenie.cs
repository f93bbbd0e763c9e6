/*
 * Animates one float toward a target and passes it to a callback each frame. It first eases from
 * start to end along a quarter cosine over 90 degrees of counter, then wobbles around the end with
 * a decaying cosine until counter reaches 450, after which the object destroys itself. makeTweenie
 * creates the host object and tween sets the animation going. setPos can serve as the callback to
 * move or scale tweenable.
 */
using System.Xml.Serialization;
using UnityEngine;

public class Tweenie : MonoBehaviour
{
	public delegate void callBackMethod(float outParam);
	private float speed = 4.0f;
	private float startPos;
	private float endPos;
	public callBackMethod callBack;
	public float initialDistance;
	public string mTag = string.Empty;
	public float counter;
	public float velo;
	public bool ticked;
	public bool finished;
	public float outPos;

	public bool disabled;
	public bool spriteMode;
	public GameObject tweenable;
	public bool scaleMode;
	public bool playSound;


	bool instant;

	public static Tweenie makeTweenie(){
		GameObject tweenerObject = new GameObject();
		tweenerObject.AddComponent<Tweenie>();
		Tweenie tweenie = tweenerObject.GetComponent <Tweenie>();


		tweenerObject.name = "Tweener";
		return tweenie;
	}

	void Start()
	{

	}

	public int sign = 1;

	public bool xMode = true;

	 void Update()
	{

		if(callBack == null&&tweenable==null)
		{
			disable();
		}
		if(spriteMode && tweenable==null)
		{
			disable();
		}
		if(!finished)
		{
			if(!ticked)
			{
				counter += speed;
				if(counter > 90.0f)
				{
					ticked = true;
					counter = 90.0f;
					// The wobble starts with an amplitude of ten times the speed, for example 40
					// for speed 4, and shrinks by 6% each frame.
					velo = 10 * speed;
				}


				// With start 0, end 10 and speed 4, a counter of 45 gives 10 - cos45° * 10 ≈ 2.93.
				outPos = endPos-Mathf.Cos( counter * Mathf.PI /180) * initialDistance;

				if(instant)
				{
					outPos = endPos;
				}
			}
			else
			{
				counter += 2 * speed;

				velo *= 0.94f;
				outPos = endPos + Mathf.Cos(counter*Mathf.PI/180)*velo * sign;
				if(instant)
				{
					outPos = endPos;
				}

				// At speed 4 the wobble adds 8 per frame, so it takes 45 frames to go from 90 to
				// 450.
				if(counter >= 90 *5)
				{
					counter = 90*5;
					finished=true;
				}
			}

			if(callBack != null)
			{
				callBack(outPos);
			
			}
			else
			{
				disable();
			}
		}else
		{
			disable();
		}
	}

	public void disable()
	{
		if(this!=null){		
			enabled = false;
			Destroy(gameObject,0.2f);
		}
	}


	public void setPos(float inVal)
	{
		if(tweenable!=null)
		{

		if(scaleMode==false){
		if(xMode)
		{
			tweenable.transform.localPosition  = new Vector3(inVal,tweenable.transform.localPosition.y,tweenable.transform.localPosition.z);
		}else{
					tweenable.transform.localPosition  = new Vector3(Mathf.Floor(tweenable.transform.localPosition.x),Mathf.Floor(inVal),tweenable.transform.localPosition.z);
				}
		}else
		{
			// Scale is the value divided by sf, so with the default sf a value of 10 gives a scale
			// of 1.
			tweenable.transform.localScale  = new Vector3(inVal/sf,inVal/sf,inVal/sf);
		}
	}else
		{
			disable();
		}
	}

	public void tween(
		float _startPos,
		float _endPos,
		callBackMethod _callBack,
		bool _rough=true,
		float _speed=4,
		string _tag="",
		 bool _enabled = true)
	{

		startPos = _startPos;
		endPos = _endPos;
		speed = _speed;
		callBack = _callBack;
		mTag = _tag;
		
		initialDistance = endPos - startPos;
		
		velo = 0;
		
		counter = 0;
		
		if(initialDistance<0)
		{
			sign = -1;
		}
		else
		{
			sign = 1;
		}
		
		// Flipping sign makes the wobble swing past the end first instead of back toward the
		// start.
		if(_rough==false)
		{
			sign *= -1;
		}
		
		ticked = false;
		finished = false;
		
		if(_enabled==false)
		{
			disable();
		}
	}

	public float sf = 10.0f;
}
