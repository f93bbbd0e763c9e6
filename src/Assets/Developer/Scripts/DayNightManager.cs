/*
 * Feeds one lighting value into three material lists, each with its own formula, swaps the skybox
 * between day and night materials, and plays lightning flashes. In demo mode, Update sweeps the
 * value along a sine wave; setTime and setNormalised set it directly and turn demo mode off. While
 * goodToGo is set and the level allows lightning, a strike is scheduled 20–40 seconds ahead. A
 * strike steps the brightness through a fixed sequence over 0.38 seconds, then restores the
 * earlier value. The static entry points act through self and do nothing while it is null.
 */
using UnityEngine;

public class DayNightManager : MonoBehaviour {

	public Renderer skyboxCam;
	public Material dayMaterial;
	public Material nightMaterial;

	public bool demo;

	public static DayNightManager self = null;
	// Use this for initialization
	void Start () {
		// A second instance is only logged; it still replaces self.
		if (self != null){
			Debug.LogError ("Duplicate DayNightManager instance...");
		}
		self = this;
	}

	public bool enabled = true;
	public float dayNight = 0.5f;
    public float dayMin = 0.25f;
    public float dayMax = 1f;

	public float dayNightThreshold = 0.7f;
	float nextStrikeTime = -1;
	
	public Material[] halfList;
	public Material[] fullList;
	public Material[] inverseList;
	
	// Update is called once per frame
	void Update () {
		if (enabled && demo) {

			if (demo) {
				// sin gives -1..1, and +1 then *0.5 brings it to 0..1. The result is then scaled
				// into dayMin..dayMax. Example: sin 0 gives 0.5, then 0.25 + 0.5*0.75 = 0.625.
				dayNight = Mathf.Sin (Time.time * 0.5f);
				dayNight += 1;
				dayNight *= 0.5f;

                float diff = dayMax - dayMin;
                dayNight *= diff;
                dayNight += dayMin;
			}

			updateValues ();
		}
		
		
		if (enabled && Motorcycle_Controller.goodToGo) {

            if (DeleteTestStuff.current != null && DeleteTestStuff.current.enableLightning) {

                // -1 means no strike is scheduled; a strike is only scheduled while none is
                // playing.
                if (!lightningInProgress &&
              nextStrikeTime == -1){

                    // The wait is 20 plus up to 20 more seconds, so a strike comes 20–40 seconds
                    // later.
                    float shortest = 20;
                    shortest += 20 * Random.value;
                    nextStrikeTime = Time.time + shortest;
                }
                if (!lightningInProgress && Time.time > nextStrikeTime && nextStrikeTime != -1) {
                    nextStrikeTime = -1;
                    doLightning();
                }
            }
			
			
			// Each step fires once, then is set back to -1. The offsets from the saved value are
			// +0.25, back to 0, +0.5, +0.4, +0.28, then restore. The last step also ends the
			// strike.
			if (LB1Time > -1 && Time.time > LB1Time){
				LB1Time = -1;
				setTime(originalDayNight + 0.25f);
			}
			if (LB2Time > -1 && Time.time > LB2Time){
				LB2Time = -1;
				setTime(originalDayNight);
			}
			if (LB3Time > -1 && Time.time > LB3Time){
				LB3Time = -1;
				setTime(originalDayNight + 0.5f);
			}
			
			if (LB4Time > -1 && Time.time > LB4Time){
				LB4Time = -1;
				setTime(originalDayNight + 0.4f);
			}
			if (LB5Time > -1 && Time.time > LB5Time){
				LB5Time = -1;
				setTime(originalDayNight + 0.28f);
			}
			if (LB6Time > -1 && Time.time > LB6Time){
				LB6Time = -1;
				setTime(originalDayNight);
				lightningInProgress = false;
			}
			
			
		}
	}
	
	private float originalDayNight;
	private bool lightningInProgress;
	
	/// <summary>
	/// Stops any pending or running strike and sets the day sky. The lighting value itself is left
	/// where it was.
	/// </summary>
	public static void cleanup(){
		if (self != null) {
			self.LB1Time = -1;
			self.LB2Time = -1;
			self.LB3Time = -1;
			self.LB4Time = -1;
			self.LB5Time = -1;
			self.LB6Time = -1;
			self.nextStrikeTime = -1;
			self.lightningInProgress = false;
			setDay ();
		}
	}
	
	public static void doLightning(){
		if (self != null) {
			self.doLightingBolt();
		}
	}
	
	float LB1Time = -1;
	float LB2Time = -1;
	float LB3Time = -1;
	float LB4Time = -1;
	float LB5Time = -1;
	float LB6Time = -1;
	
	void doLightingBolt(){
		SoundHandler.playClip (SoundHandler.self.clip_thunder);
		lightningInProgress = true;
		// Saved so the last step can restore the brightness from before the flash.
		originalDayNight = dayNight;
		LB1Time = Time.time;
		LB2Time = Time.time + 0.05f;
		LB3Time = Time.time + 0.2f;
		LB4Time = Time.time + 0.28f;
		LB5Time = Time.time + 0.34f;
		LB6Time = Time.time + 0.38f;
		
		nextStrikeTime = -1;
		
	}
	
	public static void setNormalised(float inVal){
		if (self != null) {

            // Maps 0..1 into dayMin..dayMax. With the defaults, 0.5 gives 0.25 + 0.5*0.75 = 0.625.
            float diff = self.dayMax - self.dayMin;
            float val = inVal * diff + self.dayMin;
			setTime(val);
		}
	}

	public static void setTime(float inVal){
		if (self != null) {
			self.demo = false;
			self.dayNight = inVal;
			self.updateValues();
		}
	}

	/// <summary>
	/// Example with dayNight 0.625: half materials get 0.3125, full get 0.625 and inverse get
	/// 0.375. Setting the value on a shared Material changes every renderer that uses it.
	/// </summary>
	public void updateValues(){
		foreach(Material mat in halfList){
			mat.SetFloat("_Lighting", dayNight * 0.5f);
		}
		foreach(Material mat in fullList){
			mat.SetFloat("_Lighting", dayNight * 1f);
		}
		foreach(Material mat in inverseList){
			mat.SetFloat("_Lighting", 1-dayNight);
		}
	}
	
	public static void setNight(){
		if (self != null) {
            // On level 1 the first strike comes 5 seconds after this call, not after a random
            // wait. It still only fires if the level allows lightning.
            if (LevelManager.currentLevelID == 1) {
                self.nextStrikeTime = Time.time + 5;
            }
			self.skyboxCam.material = self.nightMaterial;
		}
	}
	
	public static void setDay(){
		if (self != null) {
			self.skyboxCam.material = self.dayMaterial;
		}
	}
}
