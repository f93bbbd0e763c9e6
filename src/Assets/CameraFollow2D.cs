/*
 * Drives the scene camera from a mix of static and instance state. In menumode, LateUpdate only
 * eases the camera toward camPosTarget and looks at camLookTarget. Otherwise it moves the camera
 * to an orbit point around camPosTarget, turns it toward camLookTarget, can snap it to a fixed
 * mount during flight, and places the wind particles relative to the current wind point. Start
 * registers the instance in self, which the static helpers rely on, and cleanup clears it.
 * orbitOffset and its countdowns carry mouse-drag orbit state between checkOrbit and doChase.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow2D : MonoBehaviour{

	public static bool doFixedCam;
	public Transform camPosFixed;

	public Transform camLookTarget;
	public Transform camPosTarget;

	public GameObject windEmitter;
	public GameObject rainEmitter;

	public ParticleAnimator m_particleAnimator;
	public ParticleEmitter m_particleEmitter;
	public ParticleRenderer m_particleRenderer;
	public float m_windDistance = 2f;

	public static CameraFollow2D self;
	[HideInInspector]
	public bool menumode = true;
	public static Vector3 startPos;
	public static Vector3 startAngle;
	private static float targX;
	private static float targY;
	private static float targZ;
	private static float followX;
	private static float followY;
	private static float followZ;

	/// <summary>
	/// Counted down once per doChase call after a drag; -1 means idle.
	/// </summary>
	public static int orbitAutoResetCountdown = -1;
	public static float orbitOffset = 0;
	public static float chaseDistance = 3f;//distance from motorbike
	public static bool autoResetCam = false;
	public static float camChaseHeight;

	public static void cleanup(){
		if(self != null){
			self = null;
		}
	}

	public bool isTracking(){
		if(camLookTarget != null && ((LevelManager.playing && Motorcycle_Controller.goodToGo) || Moo_VSelect.isShowing)){
			return true;
		}
		return false;
	}

	public bool isFollowing(){
		if(Motorcycle_Controller.goodToGo || Moo_VSelect.isShowing){
			return true;
		}
		return false;
	}

	/// <summary>
	/// startPos and startAngle are static, so they hold the pose of the last instance started, and
	/// gotoIntroPosition restores them. A second instance logs an error but still replaces self.
	/// </summary>
	void Start(){
		startPos = transform.position;
		startAngle = transform.localEulerAngles;
		if(CameraFollow2D.self != null){
			Debug.LogError("Don't dupe CameraFollow2D - " + this.name);
		}
		self = this;
	}

	/// <summary>
	/// In the non-menu branch the order matters: chase sets the position, tracking sets the
	/// rotation, then the fixed mount, when used, overwrites both.
	/// </summary>
	void LateUpdate(){
		if(menumode) oldUpdate();
		else{
			if(isFollowing()){
				doChase();
			}
			if(isTracking()){
				doTracking();
			}
			if(doFixedCam){
				if(camPosFixed != null && LevelManager.playing){
					if(this.camPosFixed.tag == "Motorcycle"){
						if(Game_Seaplane.gState == Game_Seaplane.gameState.start2 || Game_Seaplane.gState == Game_Seaplane.gameState.flight){
							this.transform.position = camPosFixed.transform.position;
							this.transform.rotation = camPosFixed.transform.rotation;
						}
					}
				}
			}
			if(AirportManager.currentWindPoint != null){
				doWindPoint();
			}
		}
	}

	public void doWindPoint(){
		if(camLookTarget != null && AirportManager.currentWindPoint != null){
			windEmitter.transform.forward = AirportManager.currentWindPoint.transform.forward;
			// offAngle grows as the wind faces the same way as the camera. A wrapped difference of
			// 0 gives 180 * .041222 - .4444 ≈ 6.98, while a difference of 180 gives -0.4444. This
			// value sets particle growth and, scaled by 1.248, how far upwind of the target the
			// emitter sits (about 8.7 units in the first case).
			float offAngle = Bezier.fixAngle(windEmitter.transform.eulerAngles.y - transform.eulerAngles.y);
			offAngle = (180f - Mathf.Abs(offAngle)) * .041222f;
			offAngle -= .4444f;
			m_particleAnimator.sizeGrow = offAngle;
			windEmitter.transform.position = camLookTarget.transform.position + ((windEmitter.transform.forward * offAngle) * 1.248f) * -1;
			// Wind strength comes from the wind point's x scale, capped at 1 but not floored. The
			// resulting velocity is forward * strength * 20.16.
			float windStrength = AirportManager.currentWindPoint.transform.localScale.x;
			if(windStrength > 1f){
				windStrength = 1f;
			}
			m_particleEmitter.worldVelocity = windEmitter.transform.forward * windStrength * 8.4f * 2.4f;
		}
	}
		
	public void oldUpdate(){
		if(camLookTarget != null){
			if(camPosTarget != null){
				if(LevelManager.playing){
					// Exponential easing: each frame closes deltaTime * 3.6 of the remaining gap,
					// about 6% at 60 fps. followY is then held at or above -7.
					float trackSpeed = Time.deltaTime * 3.6f;
					targX = this.camPosTarget.transform.position.x;
					targY = this.camPosTarget.transform.position.y;
					targZ = this.camPosTarget.transform.position.z;
					followX += (targX - followX) * trackSpeed;
					followY += (targY - followY) * trackSpeed;
					followZ += (targZ - followZ) * trackSpeed;
					if(followY < -7f){
						followY = -7f;
					}
					if(targY < -7f){
						targY = -7f;
					}
					transform.position = new Vector3(followX,followY,followZ);
					transform.transform.LookAt(this.camLookTarget);
				}
			}
		}
	}
	float lastX;
	bool mouseDown;
	bool lastMouseDown;
	int drag_lifted_countdown = -1;

	/// <summary>
	/// The mouse button only counts while the pointer is between 50% and 65% of screen height,
	/// measured from the bottom. A drag of more than 4 pixels in a frame turns orbitOffset by -0.5
	/// degrees per pixel and arms both countdowns. After release, drag_lifted_countdown runs down,
	/// so orbitOffset is zeroed only when a press ends while that countdown is already -1, such as
	/// a tap with no drag.
	/// </summary>
	public void checkOrbit(){
		this.mouseDown = Input.GetMouseButton(0);
		if(Input.mousePosition.y < Screen.height * .5f || Input.mousePosition.y > Screen.height * .65f){
			this.mouseDown = false;
		}
		if(!this.mouseDown && this.drag_lifted_countdown > -1){
			this.drag_lifted_countdown -= 1;
		}
		if(!this.mouseDown && this.lastMouseDown && this.drag_lifted_countdown == -1){
			//if the mouse has been let go, and the time after letting go has expired.
			orbitOffset = 0;
		}
		if(this.mouseDown && this.lastMouseDown){
			float mXdelta = Input.mousePosition.x - this.lastX;
			if(Mathf.Abs(mXdelta) > 4f){
				orbitOffset += mXdelta * -.5f;
				orbitAutoResetCountdown = 50;
				this.drag_lifted_countdown = 4;
			}
		}
		if(this.mouseDown){
			this.lastX = Input.mousePosition.x;
		}
		this.lastMouseDown = this.mouseDown;
	}

	private float lerpYaw = 0f;
	private float lerpPitch = 0f;
	public void doTracking(){
		if(! Instructor.isBusy){
			Vector3 camPos = transform.position;
			Vector3 subjPos = camLookTarget.position;
			Vector3 fromObjectToTarget = camPos - subjPos;

			// Yaw comes from the camera's horizontal offset from the target. An offset of (0,0,-1)
			// gives atan2 = -90, then 90 - 90 = 0, so the camera faces +z toward the target. Pitch
			// uses the full distance, so an offset of (0,1,-1) tilts about 35 degrees down.
			float xAngle = (Mathf.Atan2(fromObjectToTarget.z,fromObjectToTarget.x) * 180/Mathf.PI) * -1f - 90f;
			float yDistance = fromObjectToTarget.magnitude;
			float yAngle = Mathf.Atan2(fromObjectToTarget.y,yDistance) * 180 / Mathf.PI;

			// Wraps the target yaw to within 180 degrees of lerpYaw so easing turns the short way.
			if((xAngle - lerpYaw) > 180f){
				xAngle -= 360f;
			}

			if((xAngle - lerpYaw) < -180f){
				xAngle += 360f;
			}

			lerpYaw += ((xAngle - lerpYaw) * Time.deltaTime * .1248f);
			lerpPitch += ((yAngle - lerpPitch) * Time.deltaTime * 2f);

			lerpYaw = xAngle;

			this.transform.localEulerAngles = new Vector3(lerpPitch,lerpYaw,0);
		}
	}

	/// <summary>
	/// Returns 3 outside play. Otherwise it returns the controller's chaseOverride, doubled when
	/// orbitOffset is exactly 180, which views the target from the front.
	/// </summary>
	private float overrideChaseDistance(){
		if(!LevelManager.playing){
			return 3f;
		}
		if(orbitOffset==180){
			return Motorcycle_Controller.self.chaseOverride * 2f;
		}
		return Motorcycle_Controller.self.chaseOverride;
	}

	/// <summary>
	/// Expects camPosTarget to be set as well as camLookTarget.
	/// </summary>
	public void doChase(bool instant = false){
		if(camLookTarget != null){
			if(orbitAutoResetCountdown > -1){
				orbitAutoResetCountdown -= 1;
				if(orbitAutoResetCountdown == -1){
					if(autoResetCam){
						orbitOffset = 0f;
					}
					orbitAutoResetCountdown = -1;
				}
			}
			Vector3 fromPos = this.camPosTarget.transform.position;
			if(instant){
				transform.position = fromPos;
			}
			else{
				// Target yaw 0 with no orbitOffset gives -90, so the offset is (0, camChaseHeight,
				// -chaseDistance), which places the camera behind a target facing +z. The camera
				// eases 3.5 * deltaTime of the way there per frame; with vehicle select showing,
				// the offset is zero.
				float currentAngle = -camPosTarget.transform.eulerAngles.y - 90;
				currentAngle += orbitOffset;
				float toRadians = (Mathf.PI / 180);
				float zoomLevel = 1f;
				chaseDistance = overrideChaseDistance();
				Vector3 offsetCam = new Vector3(Mathf.Cos(currentAngle * toRadians) * chaseDistance * zoomLevel,camChaseHeight,Mathf.Sin(currentAngle * toRadians) * chaseDistance * zoomLevel);
				if(Moo_VSelect.isShowing){
					offsetCam = Vector3.zero;
				}
				Vector3 newFollow = fromPos + offsetCam;
				transform.position += (newFollow - transform.position) * 3.5f * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Snaps without easing; each target is optional.
	/// </summary>
	public static void instantUpdate(){
		if(self != null){
			if(self.camPosTarget != null){
				self.transform.position = self.camPosTarget.transform.position;
			}
			if(self.camLookTarget != null){
				self.transform.LookAt(self.camLookTarget.transform);
			}
		}
	}

	/// <summary>
	/// These helpers do nothing without a registered instance, and the emitters themselves must be
	/// assigned.
	/// </summary>
	public static void enableWind(bool inVal = true){
		if(self != null){
			self.windEmitter.gameObject.SetActive(inVal);
		}
	}
	public static void disableWind(){
		if(self != null){
			enableWind(false);
		}
	}
	public static void enableRain(bool inVal = true){
		if(self != null){
			self.rainEmitter.gameObject.SetActive(inVal);
		}
	}
	public static void disableRain(){
		if(self != null){
			enableRain(false);
		}
	}

	/// <summary>
	/// Only acts in menumode. It restores the start pose, hides wind and rain, and seeds the follow
	/// values so oldUpdate resumes from the start position instead of easing in from stale ones.
	/// </summary>
	public static void gotoIntroPosition(){
		if(self != null){
			if(self.menumode){
				self.gameObject.transform.position = new Vector3(startPos.x,startPos.y,startPos.z);
				self.gameObject.transform.localEulerAngles = startAngle;
				enableWind(false);
				enableRain(false);
				targX = startPos.x;
				targY = startPos.y;
				targZ = startPos.z;
				followX = targX;
				followY = targY;
				followZ = targZ;
			}
		}
	}
}
