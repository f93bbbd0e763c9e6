/*
 * Central sound player: an instance follows the main camera and, on first use, adds one
 * AudioSource per assigned clip to its own GameObject. It keeps chatter sources and effect sources
 * in two static lists. playClip starts or stops each effect source whose clip matches, playChatter
 * plays a random chatter source, and pauseAll and unPauseAll set every source's pitch to 0 or 1.
 * Sources are created from Update once a main camera exists, or earlier from playClip if self is
 * already set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundHandler : MonoBehaviour {

	public AudioClip clip_crash;
	public AudioClip clip_crash_2;
	public AudioClip clip_button;
	public AudioClip clip_typewriter;
	public AudioClip clip_gear_up;
	public AudioClip clip_gear_down;
	public AudioClip clip_stall;
	public AudioClip clip_touch;
	public AudioClip clip_pop;
	public AudioClip clip_water_external;
	public AudioClip clip_spotlight;
	public AudioClip clip_thunder;
	
	public AudioClip[] chatterClips;
	
	/// <summary>
	/// Guards each instance against adding its sources twice; the lists are static, so sources from
	/// another instance would be appended to the same lists.
	/// </summary>
	private bool addedClips = false;
	
	public static SoundHandler self;
	
	static private List<AudioSource> sources;
	static private List<AudioSource> chatterSources;
	
	private void doAddClips()
	{
		if (!addedClips){
			addedClips = true;
		
			foreach (AudioClip a in chatterClips)
				addChatter(a);
		
			addSource(clip_crash);
			addSource(clip_crash_2);
			addSource(clip_button);
			addSource(clip_typewriter);
			addSource(clip_gear_up);
			addSource(clip_gear_down);
			addSource(clip_stall);
			addSource(clip_touch);
			addSource(clip_pop);
			addSource(clip_spotlight);
			addSource(clip_thunder);
		}
	}
	
	/// <summary>
	/// Pausing sets pitch to 0 instead of stopping, and unPauseAll sets pitch back to exactly 1.
	/// </summary>
	static public void pauseAll(){
		if (sources != null)
			foreach(AudioSource a in sources)
				a.pitch = 0f;
		if (chatterSources != null)
			foreach (AudioSource a in chatterSources)
				a.pitch = 0f;
	}
	
	static public void unPauseAll(){
		if (sources != null)
			foreach(AudioSource a in sources)
				a.pitch = 1f;
		if (chatterSources != null)
			foreach (AudioSource a in chatterSources)
				a.pitch = 1f;
	}
	
	void Update(){
		if (Camera.main != null){
			transform.position = Camera.main.transform.position;
			doAddClips();
		}
	}
	
	void Start () {
		self = this;
	}
	
	static public void playClip (AudioClip inClip, bool doPlay = true, float volumeOverride = 1.0f){
		if (sources == null && self != null)
			self.doAddClips();
		if (sources != null){
			foreach (AudioSource a in sources){
				// Every source holding the clip is affected, and a null clip matches nothing. The
				// volume is applied just after Play.
				if (a != null && inClip != null && a.clip == inClip){
					if (doPlay){
						a.Play();
						a.volume = volumeOverride;
					}else
						a.Stop();
				}
			}
		}	
	}
	
	static public void playChatter(){
		if (chatterSources != null){
			// The upper bound of the int Range is exclusive, so the index falls in 0 to Count-1.
			// The list exists only after a source has been added, so it is never empty here.
			int i = Random.Range(0, chatterSources.Count);
			if (chatterSources[i] != null)
				chatterSources[i].Play();
		}
	}
	
	private void addChatter(AudioClip inClip){
		AudioSource s = gameObject.AddComponent<AudioSource>();
		s.rolloffMode = AudioRolloffMode.Linear;
		s.playOnAwake = false;
		s.clip = inClip;
		if (chatterSources == null)
			chatterSources = new List<AudioSource>();
		chatterSources.Add(s);
	}
	
	private void addSource(AudioClip inClip){
		AudioSource s = gameObject.AddComponent<AudioSource>();
		s.rolloffMode = AudioRolloffMode.Linear;
		s.playOnAwake = false;
		s.clip = inClip;
		if (sources == null)
			sources = new List<AudioSource>();
		sources.Add(s);
	}
}
