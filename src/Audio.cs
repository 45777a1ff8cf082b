/*
 * Audio settings and playback for the game. Start loads the music and sound volumes and their
 * on/off flags from prefs, writing defaults on first run, and OnDisable writes them back. Music
 * goes through one shared AudioSource added in Awake, and Update keeps that source's volume equal
 * to musicVolume. Each sound effect gets a fresh AudioSource, which is destroyed after the clip's
 * length unless it loops. The static fields are shared by every caller, and the static PlaySound
 * depends on Manager, which Main sets.
 */
using UnityEngine;

[System.Serializable]
public class Audio : MonoBehaviour {

    [System.NonSerialized]
	public static Audio Manager;
    [System.NonSerialized]
    public static float musicVolume = 0;
    [System.NonSerialized]
    public static float soundVolume = 0;
    [System.NonSerialized]
    public static bool musicEnabled = false;
    [System.NonSerialized]
    public static bool soundEnabled = false;
    [System.NonSerialized]
	public static AudioSource defaultEmitter;

    //Awake()
    public virtual void Awake() {
        // The emitter is static, so a later Audio instance's Awake replaces the source that
        // PlayMusic, Mute and Update use.
        defaultEmitter = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
	}

    public virtual void Mute(bool muted) {
		defaultEmitter.mute = muted;
    }

    // # Start()
    public virtual void Start() {

		// On first run 0.5 is stored, so the read below returns 0.5 and not its 1.0 fallback.
		if (!SecurePrefs.HasKey("MusicVolume")) {
			SecurePrefs.SetFloat("MusicVolume", .5f);
		}
		musicVolume = SecurePrefs.GetFloat("MusicVolume", 1.0f);

		if (!SecurePrefs.HasKey("MusicEnabled")) { 
			ArrayPrefs.SetBool("MusicEnabled", true);
		}
		musicEnabled = ArrayPrefs.GetBool("MusicEnabled", true);

		if (!SecurePrefs.HasKey("SoundVolume")) {
			SecurePrefs.SetFloat("SoundVolume", 1.0f);
		}
		soundVolume = SecurePrefs.GetFloat("SoundVolume", 1.0f);

		if (!SecurePrefs.HasKey("SoundEnabled")) {
			ArrayPrefs.SetBool("SoundEnabled", true);
		}
		soundEnabled = ArrayPrefs.GetBool("SoundEnabled", true);

	}//End of Start

    //# Update()
    public virtual void Update() {
        // Runs every frame, so a change made through OnMusicUpdate reaches the playing music on
        // the next frame without touching the source directly.
        if (musicVolume != defaultEmitter.volume)
            defaultEmitter.volume = musicVolume;
    }

    //Musics are assigned to "DefaultEmitter" for now.
    public static void PlayMusic(AudioClip sVal, bool bLoop) {
        defaultEmitter.clip = sVal;
        defaultEmitter.loop = bLoop;
        defaultEmitter.volume = musicVolume;

        // When music is off, the clip, loop and volume are still assigned, so the emitter is set
        // up but silent.
        if (musicEnabled == true)
            defaultEmitter.Play();
    }

    //This 'plays' a sound locally over a specific AudioSource/gameObject
	public virtual AudioSource PlayAudioClip(AudioClip clip, bool loop) {
		// Each call adds a new AudioSource to this object, and the caller receives it.
		var Source = gameObject.AddComponent<AudioSource>();
		Source.minDistance = 10;  
		Source.clip = clip;
		Source.volume = soundVolume;
		if (soundEnabled == true)
			Source.Play();
		
		// Do you want to loop it?
		if(loop) {
			// A looping source is kept and handed back to the caller. The other branch schedules
			// its removal after clip.length seconds, even when sound is disabled and nothing
			// played.
			Source.loop = true;
			return Source;
		}
		else {
			// Destroy it...
			Destroy(Source, Source.clip.length);
			return Source;
		}
	}

	//This method plays a sound clip over the audio manager's instance.
	public static void PlaySound(AudioClip sVal, bool bLoop) {
		// Being static, it reaches the scene object through Manager and adds the source there
		// instead of on this object. It follows the same loop and destroy rule as PlayAudioClip
		// but returns nothing.
		var audioSource = Manager.gameObject.AddComponent(typeof(AudioSource));
		(audioSource as AudioSource).minDistance = 10; //so it doesn't fade off too fast
		(audioSource as AudioSource).clip = sVal;
		(audioSource as AudioSource).volume = soundVolume;
		if (soundEnabled == true)
			(audioSource as AudioSource).Play();
		if (bLoop)
			(audioSource as AudioSource).loop = true;
		else
			Destroy(audioSource, (audioSource as AudioSource).clip.length);
	}

	//Prefs Actions
	public virtual void OnMusicUpdate(float fVal) {
		// Only the static field changes here; Update applies it to the emitter and OnDisable saves
		// it.
		musicVolume = fVal;
	}

	public virtual void OnSoundUpdate(float fVal) {
		// Applies only to sources created afterwards; sources already playing keep the volume they
		// were given.
		soundVolume = fVal;
	}

	//OnDestroy()
	public virtual void OnDestroy() {
		Manager = null;
	}

	/// <summary>
	/// Persists all four settings, so the next Start reads these values instead of writing
	/// defaults.
	/// </summary>
	public virtual void OnDisable() {
		SecurePrefs.SetFloat("MusicVolume", musicVolume);
		SecurePrefs.SetFloat("SoundVolume", soundVolume);
		ArrayPrefs.SetBool("MusicEnabled", musicEnabled);
		ArrayPrefs.SetBool("SoundEnabled", soundEnabled);
	}

	//Main
	public virtual void Main(){
		// Finds the scene's Audio component and stores it in the static Manager that PlaySound and
		// the effect scripts call through.
		Manager = FindObjectOfType(typeof(Audio)) as Audio;

        //Just to remind to set "Manager" object.
        if (Manager == null) {
            Debug.Log("Could not locate the Audio Manager.");
        }
	}//Main()
}
