using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that owns the one music source and a name-keyed cache of every clip under
/// Resources/Audio/SFX, with volumes persisted in PlayerPrefs.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager> {

	/// <summary>
	/// The default volume for sound fx
	/// </summary>
	static public float sfxVolume = SFX_DEFAULT_VOLUME;

	/// The base volume for the sound effects
	public const float SFX_DEFAULT_VOLUME = 0.5f;

	/// <summary>
	/// The current volume for music
	/// </summary>
	static public float musicVolume = MUSIC_DEFAULT_VOLUME;

	/// The base volume for the music
	public const float MUSIC_DEFAULT_VOLUME = 1f;

    public AudioSource3DSettings global3DAudioSettings;

	private AudioSource musicSource;
	private Dictionary<string, ExtendedAudioClip> sfxDict = new Dictionary<string, ExtendedAudioClip>();

    [System.Serializable]
    public class AudioSource3DSettings
    {

        public AudioRolloffMode rolloffMode;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float panLevel = 1f;
        public float spread;
    }
	
    /// <summary>
    /// Copies the inspector 3D settings onto a source; it reads Instance, so it needs the singleton
    /// to exist and global3DAudioSettings to be assigned.
    /// </summary>
    public static void ApplyGlobal3DAudioSettings(AudioSource audioSource)
    {
        audioSource.dopplerLevel = Instance.global3DAudioSettings.dopplerLevel;
        audioSource.rolloffMode = Instance.global3DAudioSettings.rolloffMode;
        audioSource.minDistance = Instance.global3DAudioSettings.minDistance;
        audioSource.maxDistance = Instance.global3DAudioSettings.maxDistance;
        audioSource.panLevel = Instance.global3DAudioSettings.panLevel;
        audioSource.spread = Instance.global3DAudioSettings.spread;
    }
    
	#region Methods
	
	#region Init

    public override void Init()
    {
		// Musica
		AudioListener.volume = 1;
		// Saved levels override the static defaults; keys "SfxVolume" and "MusicVolume" must match
		// the setters below.
		sfxVolume = PlayerPrefs.GetFloat("SfxVolume", SFX_DEFAULT_VOLUME);
		musicVolume = PlayerPrefs.GetFloat("MusicVolume", MUSIC_DEFAULT_VOLUME);
		LoadSoundEffects();
		
		// The music source is created at runtime and parented to the manager, so it lives and dies
		// with the singleton.
		GameObject musicGO = new GameObject("Music Source");
		musicSource = musicGO.AddComponent<AudioSource>();
		musicSource.transform.parent = transform;
    }

	// Load all sfx files from recources folder and add SFX keys to dictionary
	// Call automatically
	void LoadSoundEffects()
	{
		AudioClip[] audioClips = Resources.LoadAll<AudioClip>("Audio/SFX/");

		foreach(AudioClip clip in audioClips)
		{
			// play clip a zero volume to force unity to treat the audio file as a sfx file
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, 0);
			// Dictionary.Add throws on a repeated key, so two clips with the same file name in the
			// SFX folder would stop loading at the second.
			sfxDict.Add(clip.name, new ExtendedAudioClip(clip));
        }
	}

	#endregion

	#region Music methods

	/// <summary>
	/// Plays the music loaded at path. Loads from Resources folder
	/// </summary>
	/// <param name='path'>
	/// Path: Path to the file to load.
	/// </param>
	public static void PlayMusic(string path, bool loop = true)
    {
        // Path is relative to a Resources folder and has no file extension; a missing clip only
        // logs, and the music already playing carries on.
        AudioClip musicClip = Resources.Load<AudioClip>(path);
        if (musicClip != null)
        {
            Instance.musicSource.clip = musicClip;
            Instance.musicSource.loop = loop;
            // Starts at the saved music volume, not at zero, so a fade-in has to be started after
            // this call.
            Instance.musicSource.volume = musicVolume;
            Instance.musicSource.Play();
        }
        else 
		{
			Debug.LogError("Can't play: " + path + " File not found!");
		}
    }
    public static void StopMusic()
    {
        Instance.musicSource.Stop();
    }
    public static void PauseMusic()
    {
        Instance.musicSource.Pause();
    }
    public static void ResumeMusic()
    {
        // Play rather than UnPause, which continues from the pause point but also restarts a
        // stopped clip from the beginning.
        Instance.musicSource.Play();
    }
	
	#endregion
	
	
	#region SFX methods
	
	public static bool IsAudioPlaying(GameObject go)
	{
		if (go.GetComponent<AudioSource>() == null)
			return false;
		
		// Reaches the same component through the audio shortcut property that the null check above
		// used.
		return go.audio.isPlaying;
	}	

	/// <summary>
	/// Reproduces a SFX
	/// </summary>
	/// <param name='sfxName'>
	/// SFX Name: the name of the SFX to be played. The name corresponds to the file name.
	/// </param>
	public static void PlaySFX(string sfxName, GameObject go, float volume, float pitch, float delay, bool loop = false)
	{
        // A zero or negative delay plays in this frame; anything larger waits in a coroutine on
        // the manager.
        if (delay > 0)
            Instance.StartCoroutine(Instance.PlaySFXWithDelayCoroutine(sfxName, go, volume, pitch, delay, loop));
        else
        {
            PlaySFXImmediate(sfxName, go, volume, pitch, delay, loop);
        }
	}

    public static void PlaySFXImmediate(string sfxName, GameObject go, float volume, float pitch, float delay, bool loop = false)
    {
        AudioSource audioSource = go.GetComponent<AudioSource>();

        if (audioSource == null)
        {
            // The first sound effect on an object adds an AudioSource, and that source is reused,
            // and its clip replaced, by every later call on that object.
            audioSource = go.AddComponent<AudioSource>();
        }

        if (Instance.sfxDict.ContainsKey(sfxName))
        {
            ExtendedAudioClip audioClip = Instance.sfxDict[sfxName];
            ApplyGlobal3DAudioSettings(audioSource);
            audioClip.PlayOnAudioSource(audioSource, volume, pitch, loop);
        }
        else
        {
            Debug.LogError("AudioManager Error: The sfx: " + sfxName + " does not exists.");
        }
    }

    private IEnumerator PlaySFXWithDelayCoroutine(string sfxName, GameObject go, float volume, float pitch, float delay, bool loop = false)
    {
        yield return new WaitForSeconds(delay);
        PlaySFXImmediate(sfxName, go, volume, pitch, delay, loop);
    }

	/// <summary>
	/// Plays the sFX at point.
	/// </summary>
	/// <param name='sfxName'>
	/// SFX Name: the name of the SFX to be played. The name corresponds to the file name.
	/// </param>
	/// <param name='point'>
	/// Point: the position in world space
	/// </param>
	public static void PlaySFXAtPoint(string sfxName, Vector3 point, float volume = 1f, float pitch = 1f, float delay = 0f)
    {
        // Always goes through a coroutine, so even a zero delay plays no earlier than the next
        // frame.
        Instance.StartCoroutine(Instance.PlaySFXAtPointWithDelayCoroutine(sfxName, point, volume, pitch, delay));
    }

    private IEnumerator PlaySFXAtPointWithDelayCoroutine(string sfxName, Vector3 point, float volume, float pitch, float delay)
    {
        yield return new WaitForSeconds(delay);
		ExtendedAudioClip audioClip = Instance.sfxDict.ContainsKey(sfxName) ? Instance.sfxDict[sfxName] : null;

		if (audioClip != null)
        {
			GameObject go = new GameObject("Audio SFX");
			go.transform.position = point;
			// The delay has been waited above, so the sound starts now.
			PlaySFX(sfxName, go, volume, pitch, 0);

			// The temporary object is destroyed when the sound ends: the clip length, counted from
			// now, stretched by a lower pitch.
			Destroy(go, Instance.sfxDict[sfxName].audioClip.length / pitch);
		}
        else
        {
			Debug.LogError("AudioManager Error: The sfx: " + sfxName + " does not exists.");
		}
    }

	/// <summary>
	/// Plays a series of SFX. Plays the start sfx once at the object's position and loops the second sfx on the object until ReleaseSustainedSFX is called.
	/// </summary>
	/// <param name='startSfxName'>
	/// Start SFX Name.
	/// </param>
	/// <param name='loopSFXName'>
	/// Loop SFX Name.
	/// </param>
	public static void PlaySustainedSFX(string startSfxName, string loopSFXName, GameObject go, float volume, float pitch, float delay)
	{
		// The start sound plays from a temporary object left at the object's position at call
		// time, so it does not follow the object.
		PlaySFXAtPoint(startSfxName, go.transform.position, volume, pitch, delay);
		PlaySFX(loopSFXName, go, volume, pitch, delay, true);
	}
	
	public static void ReleaseSustainedSFX(string endSfxName, GameObject go, float volume, float pitch, float fade)
	{
		// The looping source is stopped at the end of the fade and its volume stays low; the next
		// PlaySFX resets the volume.
		FadeOutAudioSource(go.audio, fade);
		PlaySFXAtPoint(endSfxName, go.transform.position, volume, pitch, 0);
    }

    /// <summary>
    /// Fades an audio source by stopping it and setting it's volume back to normal. This enables the audio source to be used for another audio again.
    /// </summary>
    /// <param name="audioSource">Audio source.</param>
    /// <param name="duration">Duration.</param>
    public static void FadeOutAudioSource(AudioSource audioSource, float duration = 1f)
    {
        Instance.StartCoroutine(Instance.FadeAudioSourceCoroutine(audioSource, 0, duration));
    }

    IEnumerator FadeAudioSourceCoroutine(AudioSource audioSource, float endVolume, float duration)
    {
        if(audioSource == null) yield break;

        var startVolume = audioSource.volume;
        var t = 0f;
        
        while(t < duration)
        {
            // With duration 1 and a 30 fps frame rate the volume steps down over about 30 frames;
            // a zero duration skips the loop and stops at once.
            audioSource.volume = Mathf.Lerp(startVolume, endVolume, t / duration);
            yield return null;
            t += Time.deltaTime;
        }

		audioSource.Stop();
	}
	
	#endregion

	#region Fade Methods

	public static void FadeOutMusic(float duration)
	{
		// Fades from the saved level, or 0.75 when none is saved, regardless of the source's
		// current volume.
		Instance.StartCoroutine(Instance.FadeMusicCoroutine(PlayerPrefs.GetFloat("MusicVolume", 0.75f), 0, duration));
	}

	public static void FadeInMusic(float duration)
    {
		Instance.StartCoroutine(Instance.FadeMusicCoroutine(0, PlayerPrefs.GetFloat("MusicVolume", 0.75f), duration));
    }

	IEnumerator FadeMusicCoroutine(float startVolume, float endVolume, float duration)
    {
		var t = 0f;

        while(t < duration)
        {
			musicSource.volume = Mathf.Lerp(startVolume, endVolume, t / duration);
            yield return null;
            t += Time.deltaTime;
        }

		// Pins the exact end volume, since the loop stops before t/duration reaches 1.
		musicSource.volume = endVolume;
	}
	
	#endregion
	
	#region Volume methods
	
	public void SetMusicVolume(float newVolume)
	{
		Debug.Log("Setting volume to: " + newVolume);
		PlayerPrefs.SetFloat("MusicVolume", newVolume);
		// Read back from PlayerPrefs, giving the same value just stored.
		musicVolume = PlayerPrefs.GetFloat("MusicVolume", newVolume);
		musicSource.volume = newVolume;
	}
	
	public void SetSFXVolume(float newVolume)
	{
		PlayerPrefs.SetFloat("SfxVolume", newVolume);
		// Only later plays use the new level; sources already playing keep their volume.
		sfxVolume = PlayerPrefs.GetFloat("SfxVolume", newVolume);
	}
	
	#endregion
	
	#endregion

	#region Inner classes

	/// <summary>
	/// A utility class to store additional data about a sound effect such as the last time it played
	/// </summary>
	private class ExtendedAudioClip
	{
        /// <summary>
        /// Compared against Time.time in seconds, so repeat plays of one clip are dropped within
        /// 1.5 ms of each other.
        /// </summary>
        private const float MIN_PLAYBACK_TIME_THRESHOLD = 0.0015f;

        public AudioClip audioClip;
		public float lastPlaybackTime = 0;

		public ExtendedAudioClip(AudioClip audioClip)
		{
			this.audioClip = audioClip;
		}

		public void PlayOnAudioSource(AudioSource audioSource, float volume, float pitch, bool loop)
		{
            // only allow a sfx to be played if it hasn't been played in the last 
            // x milliseconds (too many sfx playing at once create a big distorted sound)
            if (Time.time - lastPlaybackTime > MIN_PLAYBACK_TIME_THRESHOLD && audioSource.gameObject.activeSelf)
            {
                ApplyGlobal3DAudioSettings(audioSource);
                audioSource.clip = audioClip;
                audioSource.pitch = pitch;
                // The per-call volume is scaled by the global level: 0.8 with sfxVolume 0.5 gives
                // 0.4.
                audioSource.volume = volume * AudioManager.sfxVolume;
                audioSource.loop = loop;

                // Force playing on the AudioSource or it will not play until the next time the scene is loaded.
                if (audioSource.gameObject.activeSelf && audioSource.enabled)
                {
                    audioSource.Play();
                }
                
                lastPlaybackTime = Time.time;
            }
		}
	}
	
	#endregion
}
