/*
 * Drives rescue-level passengers through a state machine: idle waving, running to the bike,
 * grabbing a rope, being hauled up and finally being collected. It also keeps level state in
 * statics that all passengers share. Each instance adds itself to cleanupList in Start, so
 * maxPassengers and the static counters all come from that list. Update checks the states in
 * order, so a state change can carry into the next block within the same frame. When numLifted
 * reaches maxPassengers the player is sent to the drop zone. fixedTick counts down triggerShowExit
 * to reveal the exit, and cleanUp destroys every passenger and resets the statics.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Passenger : MonoBehaviour {
	public Game_Passenger()
	{
	}

	/// <summary>
	/// Listed in the order a passenger passes through them; donesies is final.
	/// </summary>
	public enum charState : int
	{
		idle,
		waving,
		running,
		gettingRope,
		doingRope,
		donesies
	}

	public bool waterBound;
	public float willingDistance = 1.5f;
	bool hasRegisteredSelf;

	float ropeAnimTime = -1;

	bool animDirty;
	charState _myState;
	public charState myState
	{
		get
		{
			return this._myState;
		}
		// Any assignment, even of the same value, marks animDirty so that the next state block
		// runs its one-time animation setup.
		set
		{
			animDirty = true;
			this._myState = value;
		}
	}

	bool lastWalking;
	/// <summary>
	/// Countdown in fixed steps, paused while the Instructor is busy; the exit is revealed on the
	/// step it reaches -1.
	/// </summary>
	public static float triggerShowExit = -1;
	static bool doneEnding = false;
	public static int numLifted = 0;
	/// <summary>
	/// Equals the number of passengers that registered in Start since the last cleanUp.
	/// </summary>
	public static int maxPassengers{
		get{
			return cleanupList.Count;
		}
	}

	public static List<Game_Passenger> cleanupList = new List<Game_Passenger>();
	public static bool firstFrame = true;

	/// <summary>
	/// Counts passengers grabbing or riding the rope; it is zero outside rescue levels.
	/// </summary>
	static public int numHangersOn{
		get{
			int rval = 0;
			if(DeleteTestStuff.current != null && DeleteTestStuff.current.isRescue){
				foreach(Game_Passenger it in cleanupList){
					if(it != null){
						if(it.myState == charState.gettingRope || it.myState == charState.doingRope){
							rval ++;
						}
					}
				}
			}
			return rval;
		}
	}
	
	static public int numHangersOnOrWalkers{
		get{
			int rval = 0;
			if(DeleteTestStuff.current != null && DeleteTestStuff.current.isRescue){
				foreach(Game_Passenger it in cleanupList){
					if(it != null){
						if(it.myState == charState.gettingRope || it.myState == charState.doingRope || it.myState == charState.running){
							rval ++;
						}
					}
				}
			}
			return rval;
		}
	}

	static public int numCollected{
		get{
			int rval = 0;
			if(DeleteTestStuff.current != null && DeleteTestStuff.current.isRescue){
				foreach(Game_Passenger it in cleanupList){
					if(it != null){
						if(it.myState == charState.donesies){
							rval ++;
						}
					}
				}
			}
			return rval;
		}
	}

	/// <summary>
	/// Spawns one parachuter per registered passenger on a ring of radius 1 around the bike, each
	/// 0.05 lower than the one before. With 4 passengers the angles are 0, 90, 180 and 270 degrees,
	/// and the last sits 0.15 below.
	/// </summary>
	static public void createParachuters(int timeoutTime){
		if(Motorcycle_Controller.self != null){
		for (int i=0; i<Game_Passenger.maxPassengers; ++i){
			GameObject Obj = (GameObject)Instantiate(Resources.Load("parachuter", typeof(GameObject))) ;
			Obj.GetComponent<Parachuter>().timeoutTime = timeoutTime;
			float radius = 1;
			float rads = ((float)i/(float)Game_Passenger.maxPassengers) * Mathf.PI *2;
			float xPos = Mathf.Sin(rads) * radius;
			float zPos = Mathf.Cos(rads) * radius;
			float yPos = i *  -0.05f;
			Obj.transform.position = new Vector3(xPos,yPos,zPos) + Motorcycle_Controller.self.transform.position;
		}
		}
	}

	static public void fixedTick(){
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isRescue || Motorcycle_Controller.self == null){
			return;
		}

		if(firstFrame){
			firstFrame = false;
		}

		// Counts down only while the Instructor is idle; reaching -1 enables landing and marks the
		// exit on the radar.
		if(!Instructor.isBusy && triggerShowExit > -1){
			triggerShowExit --;
			if(triggerShowExit == -1){
				LevelScript.canLand = true;
				if(DeleteTestStuff.showTutorial){
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
					CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_exit_targpos.transform;
					CameraFollow2D.instantUpdate();
					Instructor.flashTimed("Make your way to the exit landing zone!", 104);
				}else{
					Persistent.Toast("Get to the landing zone!");
				}
				MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true);
			}
		}

	}


	/// <summary>
	/// Emptying the list drops maxPassengers to zero until new passengers start.
	/// </summary>
	public static void cleanUp(){
		firstFrame = true;
		for(int i=0; i<cleanupList.Count; ++i){
			if(cleanupList[i] != null){
				Destroy(cleanupList[i].gameObject);
			}
		}
		cleanupList.Clear();
		numLifted = 0;
		triggerShowExit = -1;
		doneEnding = false;
	}

	// Use this for initialization
	public void Start () {
		// Prevents double registration, which would inflate maxPassengers.
		if(cleanupList.IndexOf(this) == -1){
			cleanupList.Add(this);
		}
		animDirty = true;
		MeshRadar.registerTarget(gameObject);
	}
	
	// Update is called once per frame
	public void Update () {


		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isRescue || Motorcycle_Controller.self == null){
			return;
		}
		
		if(LevelManager.playing)
		{

			if(Motorcycle_Controller.self != null){

				if(!hasRegisteredSelf){
					hasRegisteredSelf = true;
				}



				if(myState == charState.idle) // ------------------- idle
				{
					if(animDirty){
						// Waving speed is random between 0.74 and 1.14, so passengers wave out of
						// step.
						animation["WavingHelp"].speed = 0.74f + 0.4f * Random.value;
						animDirty = false;
					}
					// Aims at the bike at the passenger's own height, so it turns only about the
					// vertical axis.
					Vector3 noY = new Vector3(Motorcycle_Controller.self.transform.position.x, this.transform.position.y, Motorcycle_Controller.self.transform.position.z);

					transform.LookAt(noY);
					Vector3 flatMyPos = Motorcycle_Controller.self.transform.position - this.transform.position;
					flatMyPos.Scale(new Vector3(1,0,1));
					float dist = flatMyPos.magnitude;
					float ydist = Mathf.Abs(Motorcycle_Controller.self.transform.position.y - this.transform.position.y);
					if(DeleteTestStuff.current.isRescue){
						// Starts running when within willingDistance horizontally and 1.7444
						// vertically. Between one and five times that distance it stops waving
						// once and plays idle.
						if(dist < willingDistance && ydist < 1.7444f)
						{
							myState = charState.running;
						}else if(dist < willingDistance * 5 && !didStopWaving){
							didStopWaving = true;
							animation.Play("idle");
						}
					}
				}
				
				if(myState == charState.running) // -------------- running
				{
					if(animDirty){
						animDirty = false;
						animation.Play("walk");
					}
					Vector3 flatMyPos = Motorcycle_Controller.self.transform.position - this.transform.position;
					flatMyPos.Scale(new Vector3(1,0,1));
					float dist = flatMyPos.magnitude;
					float ydist = Mathf.Abs(Motorcycle_Controller.self.transform.position.y - this.transform.position.y);
					bool walking = false;
					// Within 0.2 units horizontally the passenger grabs the rope; otherwise,
					// within willingDistance, it walks toward the bike.
					if(dist < 0.2f && ydist < 1.7444f)
					{
						myState = charState.gettingRope;
					}else if(dist < willingDistance){
						float ypos = this.transform.position.y;

						if(!waterBound)
						{

							// Only layers 10 and 12 are hit (mask 1024 + 4096 = 5120).
							int layerMask = (1 << 10) | (1 << 12);
							RaycastHit hit;
							// Casts down up to 14 units from 2 units above a point just ahead. The
							// passenger steps only if the ground there is within 0.1 of its
							// current height, so a larger drop or rise stops the walk for that
							// frame.
							if(Physics.Raycast (transform.position + Vector3.up * 2.0f + transform.forward * Time.deltaTime*0.4f, Vector3.up * -1, out hit, 14, layerMask)){
								ypos = hit.point.y;
								if(Mathf.Abs(ypos - transform.position.y) < 0.1f){
									
									transform.position = new Vector3(transform.position.x, ypos, transform.position.z);
									transform.position += transform.forward * Time.deltaTime*0.4f;
									walking = true;
								}
							}else{
							}
						}

						// Keeps facing the bike even when no step was taken, e.g. when waterBound.
						Vector3 n2Y = Motorcycle_Controller.self.transform.position;
						transform.LookAt(new Vector3(n2Y.x, transform.position.y, n2Y.z));
					}

					// Switches animation only when the walking state changes, so the clip is not
					// restarted every frame.
					if(walking && !lastWalking){
						animation.Play("walk");
					}else if(!walking && lastWalking){
						animation.Play("idle");
					}

					lastWalking = walking;
				}
				
				if(myState == charState.gettingRope) // ---------- gettingRope
				{
					if(animDirty){
						animDirty = false;
						// The grab plays for 0.4 seconds before hauling starts; the passenger is
						// removed from the radar at this point.
						ropeAnimTime = Time.time + 0.40f;
						animation.Play("RopeGrab");
						unRegister();
					}
					if(ropeAnimTime > -1){
						if(Time.time > ropeAnimTime)
						{
							animation.Stop();
							myState = charState.doingRope;
							// Records how far below the bike body the passenger stands, so hauling
							// starts from its current height.
							ropeHeightOffset = Motorcycle_Controller.self.body.transform.position.y - transform.position.y;
						}
					}
				}
				
				if(myState == charState.doingRope) // ------------ doingRope
				{
					animDirty = false;
					// Hangs below the bike by an offset that shrinks by one unit per second; e.g.
					// an offset of 1.5 finishes after 1.4 seconds, once it falls below 0.1.
					transform.position = (Motorcycle_Controller.self.transform.position - new Vector3(0,ropeHeightOffset,0));
					ropeHeightOffset -= Time.deltaTime;
					if(ropeHeightOffset < 0.1f)
					{
						// The passenger is hidden and counted; when the count equals maxPassengers
						// the drop zone is shown to the player.
						myState = charState.donesies;
						gameObject.SetActive(false);
						numLifted ++;
						if(numLifted == maxPassengers)
						{
							if(DeleteTestStuff.showTutorial){
								CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropzone_looktarg.transform;
								CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropzone_targpos.transform;
								CameraFollow2D.instantUpdate();
								Instructor.flashTimed("Get to the drop zone!", 104);
							}else{
								Persistent.Toast("Get to the drop zone!");
							}
						}
					}
				}
			}
		}

	}

	float ropeHeightOffset;

    bool didStopWaving;

    bool unregistered;
    /// <summary>
    /// The unregistered flag makes radar removal happen only once.
    /// </summary>
    void unRegister()
    {
        if (!unregistered)
        {
            unregistered = true;
            MeshRadar.removeTarget(gameObject);
        }
    }
}
