// Stand-in for the SoundManagerPro plug-in (namespace antilunchbox, SoundManager, AudioSourcePro).
// It keeps what plays (the music connection and its current song, the sound effects' sources), the music volume
// and the paused state; no sound is output, and every clip lasts the placeholder length of the engine stand-in.
using System.Collections.Generic;
using UnityEngine;
using antilunchbox;

namespace antilunchbox {
	/// <summary>A list of songs played one after the other, repeating.</summary>
	[System.Serializable]
	public class SoundConnection {
		public List<AudioClip> soundsToPlay = new List<AudioClip>();
	}
}

public class SoundManager : MonoBehaviour {
	static SoundManager instance;

	/// <summary>The sound effects known by name (the prefab's list, and those added by SaveSFX).</summary>
	[SerializeField] List<AudioClip> storedSFXs = new List<AudioClip>();
	public bool isPaused;
	float volumeMusic = 1f;
	SoundConnection currentConnection;
	int songIndex;
	float songTime;
	bool musicPlaying;
	readonly Dictionary<string, AudioSource> cappedSources = new Dictionary<string, AudioSource>();

	/// <summary>The one SoundManager; one is made when none exists.</summary>
	public static SoundManager Instance {
		get {
			if (!exists()) instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			return instance;
		}
	}
	public static bool exists() {
		if (!instance) instance = FindObjectOfType<SoundManager>();
		return instance;
	}

	void Awake() {
		if (instance && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>The music moves on to the next song of the connection when a song ends, except while paused.</summary>
	void Update() {
		if (!musicPlaying || isPaused || currentConnection == null || currentConnection.soundsToPlay.Count == 0) return;
		songTime += Time.deltaTime;
		if (songTime >= AudioClip.PlaceholderLength) {
			songTime = 0f;
			songIndex = (songIndex + 1) % currentConnection.soundsToPlay.Count;
		}
	}

	public static SoundConnection CreateSoundConnection(string lvl, params AudioClip[] songsToPlay) {
		return new SoundConnection { soundsToPlay = new List<AudioClip>(songsToPlay) };
	}
	public static void PlayConnection(SoundConnection sc) {
		SoundManager m = Instance;
		m.currentConnection = sc;
		m.songIndex = 0;
		m.songTime = 0f;
		m.musicPlaying = sc != null && sc.soundsToPlay.Count > 0;
	}
	public static SoundConnection GetCurrentSoundConnection() { return Instance.currentConnection; }
	/// <summary>The song playing now, or null when no music plays.</summary>
	public static AudioClip GetCurrentSong() {
		SoundManager m = Instance;
		if (!m.musicPlaying || m.currentConnection == null || m.currentConnection.soundsToPlay.Count == 0) return null;
		return m.currentConnection.soundsToPlay[m.songIndex % m.currentConnection.soundsToPlay.Count];
	}
	public static void StopMusic() { Instance.musicPlaying = false; }
	public static void StopMusicImmediately() { Instance.musicPlaying = false; }
	/// <summary>Stops the music and every sound effect.</summary>
	public static void Stop() {
		Instance.musicPlaying = false;
		foreach (AudioSource source in FindObjectsOfType<AudioSource>()) source.Stop();
	}
	public static void Pause() { Instance.isPaused = true; }
	public static void UnPause() { Instance.isPaused = false; }
	public static bool IsPaused() { return Instance.isPaused; }
	public static void SetVolumeMusic(float setVolume) { Instance.volumeMusic = setVolume; }

	public static void SaveSFX(AudioClip clip, string grpName) {
		if (clip && Instance.Find(clip.name) == null) Instance.storedSFXs.Add(clip);
	}
	AudioClip Find(string clipName) {
		foreach (AudioClip clip in storedSFXs) if (clip && clip.name == clipName) return clip;
		return null;
	}

	/// <summary>Plays the named effect on a new source at location (removed when it ends); null when the name is unknown.</summary>
	public static AudioSource PlaySFX(string clipName, bool looping, float delay, float volume, float pitch, Vector3 location) {
		AudioClip clip = Instance.Find(clipName);
		return clip ? PlayAt(clip, looping, volume, location) : null;
	}
	/// <summary>Plays the named effect on the given source at that volume.</summary>
	public static AudioSource PlaySFX(AudioSource aS, string clipName, bool looping, float delay, float volume, float pitch) {
		AudioClip clip = Instance.Find(clipName);
		if (!clip || !aS) return null;
		aS.clip = clip;
		aS.loop = looping;
		aS.volume = volume;
		aS.Play();
		return aS;
	}
	public static bool PlaySFXLoop(AudioSource aS, string clipName, bool tillDestroy, float volume) {
		return PlaySFX(aS, clipName, true, 0f, volume, 1f) != null;
	}
	/// <summary>Plays the clip unless the one last played under the same cap ID still plays.</summary>
	public static AudioSource PlayCappedSFX(AudioClip clip, string cappedID, float volume, float pitch) {
		SoundManager m = Instance;
		AudioSource last;
		if (!clip || (m.cappedSources.TryGetValue(cappedID, out last) && last && last.isPlaying)) return null;
		return m.cappedSources[cappedID] = PlayAt(clip, false, volume, m.transform.position);
	}
	/// <summary>Ends the source's sound (the fade is not heard, so it stops at once).</summary>
	public static void CrossOut(float duration, AudioSource source) {
		if (source) source.Stop();
	}

	static AudioSource PlayAt(AudioClip clip, bool looping, float volume, Vector3 location) {
		GameObject go = new GameObject("SFX-[" + clip.name + "]");
		go.transform.position = location;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = looping;
		source.volume = volume;
		source.Play();
		if (!looping) Destroy(go, AudioClip.PlaceholderLength);
		return source;
	}
}

/// <summary>SoundManagerPro's wrapper around an AudioSource on the same object.</summary>
public class AudioSourcePro : MonoBehaviour {
	AudioSource source;
	public float pitch = 1f;
	public bool playOnAwake = true;

	public AudioSource audioSource {
		get {
			if (!source) source = GetComponent<AudioSource>();
			if (!source) source = gameObject.AddComponent<AudioSource>();
			return source;
		}
	}
	public bool isPlaying { get { return audioSource.isPlaying; } }
	public void Stop() { audioSource.Stop(); }
	public float panLevel { get { return audioSource.panLevel; } set { audioSource.panLevel = value; } }
	public float dopplerLevel { get { return audioSource.dopplerLevel; } set { audioSource.dopplerLevel = value; } }
	public float spread { get { return audioSource.spread; } set { audioSource.spread = value; } }
	public float minDistance { get { return audioSource.minDistance; } set { audioSource.minDistance = value; } }
	public float maxDistance { get { return audioSource.maxDistance; } set { audioSource.maxDistance = value; } }
	public AudioRolloffMode rolloffMode { get { return audioSource.rolloffMode; } set { audioSource.rolloffMode = value; } }
}
