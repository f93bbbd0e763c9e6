/*
 * A homing projectile. Start registers non-dummy missiles with MissileHandler, and launch stores
 * the target and moves the missile from ready to flying. Update works only while flying, steering
 * toward the target and setting the velocity each frame. Touching anything not tagged Motorcycle,
 * or flying for more than 20 s, calls asplode, which spawns an explosion only from the flying
 * state, marks the missile finished and reports it to MissileHandler, which destroys it.
 */
using UnityEngine;

public class Missile : MonoBehaviour {
	enum stateType {ready = 0, flying=1, exploding=2, finished=3};
	public bool dummy = false;
	public bool isFalling = false;
	
	public bool startedDud = false;
	
	public float startTime = 0;
	
	public float flightSpeed = 1;
	
	public bool slow = false;
	
	static public void fixedTick() {
		if(DeleteTestStuff.current == null) {return;}
		if(!DeleteTestStuff.current.isMissile) {return;}
		if(Motorcycle_Controller.self == null) {return;}
	}
	
	public static void cleanup() {
		if(DeleteTestStuff.current == null) {return;}
		if(!DeleteTestStuff.current.isMissile) {return;}
		if(Motorcycle_Controller.self == null) {return;}
	}
	
	
	stateType currentState = stateType.ready;
	
	Game_Missile currentTarget = null;
	public Game_Missile target {
		get {return(currentTarget);}
	}
	
	void Start () {
		if(!dummy) {
			MissileHandler.registerMissile(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(dummy) {
			return;
		}
		if(currentState != stateType.flying) {
			return;
		}
		
		float difference = Time.time - startTime;
		if(isFalling) {
		}
		else {
			
			// After the first 0.04 s, each frame turns the missile toward the target by a fraction
			// of 1.2 times the frame time, so the turn is gradual.
			if((difference > 0.04f && !slow) || (difference > 0.04f && slow)) {
				if(currentTarget != null) {
					Quaternion targRot = Quaternion.LookRotation(currentTarget.transform.position - transform.position);
					transform.rotation = Quaternion.Lerp(transform.rotation, targRot, 1.2f * Time.deltaTime);
				}
			}
	
			// Slow missiles move at 7 along their heading while they have a target, and at 7 along
			// their local down axis otherwise.
			if(slow) {
				if(currentTarget != null) {
					rigidbody.velocity = transform.forward * 7;
				}
				else {
					rigidbody.velocity = transform.up * -7;
				}
			}
			else {
				// Normal missiles match the plane's speed for the first 0.04 s and then fly at
				// flightSpeed.
				if(difference < 0.04f) {
					rigidbody.velocity = transform.forward * Motorcycle_Controller.self.body.velocity.magnitude;
				}
				else {
					rigidbody.velocity = transform.forward * flightSpeed;
				}	
				rigidbody.AddForce(Vector3.up, ForceMode.Acceleration);
			}
		}
		
		
		if(difference > 20) {
			Debug.Log("Missile timeout");
			asplode();
		}
	}
	
	/// <summary>
	/// A null target still launches; startedDud records that case.
	/// </summary>
	public void launch(Game_Missile inTarget) {
		dummy = false;
		currentTarget = inTarget;
		
		currentState = stateType.flying;
		startTime = Time.time;
		startedDud = (inTarget == null);
	}
	
	/// <summary>
	/// Once finished, further calls return at once, so asplode reports each missile to the handler
	/// at most once.
	/// </summary>
	public void asplode() {
		if(currentState == stateType.finished) {
			return;
		}
		if(currentState == stateType.flying) {
			currentState = stateType.exploding;
			TargetLocator.explosionAt(gameObject);
		}
		currentState = stateType.finished;
		removeThreat();
	}
	
	public void removeThreat() {
		MissileHandler.missileFinished(this);
	}
	
	
	/// <summary>
	/// Dummies ignore contacts, and colliders tagged Motorcycle do not set the missile off.
	/// </summary>
	void OnTriggerEnter(Collider obj) {
		if(dummy) {
			return;
		}
		
		string tag = obj.tag;
		
		if(tag == "Motorcycle") {
		}
		else {
			asplode();
		}
		
	}
}
