// Stand-in for the audio manager plug-in: SoundManager (music with level connections, sound effects, volumes) and SoundConnection.
using System.Collections.Generic;
using UnityEngine;

// The music of one level (or of a named event such as "winer").
public class SoundConnection {
	public string level = "";
	public AudioClip[] soundsToPlay = new AudioClip[0];
}

// A sound effect that is playing.
public class PlayingSFX {
	public AudioClip clip;
	public float volume;
	public float pitch;
	public Vector3 position;
	public GameObject target;
	public string capName;
	public bool loop;
	public float timeLeft;
}

// One per game, kept across scene loads. Connections and stored effects are inspector data: a scene
// may carry a SoundManager whose lists are merged into the one already running.
public class SoundManager : MonoBehaviour {
	public delegate void SongCallBack();

	public List<SoundConnection> soundConnections = new List<SoundConnection>();
	public List<AudioClip> storedSFXs = new List<AudioClip>();
	// Capped effects sharing a cap name play at most this many at a time.
	public int capAmount = 3;

	// What plays, and the volumes.
	public AudioClip currentSong;
	public bool songLoops;
	public bool songPlaying;
	public float volume = 1f;
	public float volumeMusic = 1f;
	public float volumeSFX = 1f;
	public float crossDuration;
	public List<PlayingSFX> playingSFXs = new List<PlayingSFX>();

	private float songTime;
	private SongCallBack songEnded;

	private static SoundManager instance;

	public static SoundManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("SoundManager");
				instance = go.AddComponent<SoundManager>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	void Awake() {
		if (instance != null && instance != this) {
			// A second manager from a scene: keep its data in the running one.
			foreach (SoundConnection c in soundConnections)
				instance.AddConnection(c);
			foreach (AudioClip clip in storedSFXs) {
				if (!instance.storedSFXs.Contains(clip))
					instance.storedSFXs.Add(clip);
			}
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		if (instance == this)
			PlayLevelMusic();
	}

	// The music of the new level starts, looping, if it has a connection.
	void OnLevelWasLoaded(int level) {
		if (instance == this)
			PlayLevelMusic();
	}

	private void PlayLevelMusic() {
		SoundConnection c = FindConnection(Application.loadedLevelName);
		if (c != null && c.soundsToPlay.Length > 0 && c.soundsToPlay[0] != null)
			PlaySong(c.soundsToPlay[0], true, null);
	}

	void Update() {
		if (songEnded != null || (songPlaying && !songLoops)) {
			songTime += Time.deltaTime;
			float length = currentSong != null ? currentSong.length : 0f;
			if (songTime >= length) {
				songPlaying = false;
				SongCallBack callback = songEnded;
				songEnded = null;
				if (callback != null)
					callback();
			}
		}
		for (int i = playingSFXs.Count - 1; i >= 0; i--) {
			PlayingSFX s = playingSFXs[i];
			if (s.loop) {
				if (s.target == null)
					playingSFXs.RemoveAt(i);
				continue;
			}
			s.timeLeft -= Time.deltaTime;
			if (s.timeLeft <= 0f)
				playingSFXs.RemoveAt(i);
		}
	}

	private void PlaySong(AudioClip clip, bool loop, SongCallBack callback) {
		currentSong = clip;
		songLoops = loop;
		songPlaying = clip != null;
		songTime = 0f;
		songEnded = loop ? null : callback;
	}

	private void AddConnection(SoundConnection connection) {
		if (connection == null)
			return;
		soundConnections.RemoveAll(c => c.level == connection.level);
		soundConnections.Add(connection);
	}

	private SoundConnection FindConnection(string level) {
		return soundConnections.Find(c => c.level == level);
	}

	private void AddSFX(AudioClip clip, float vol, float pitch, Vector3 position, GameObject target, string capName, bool loop) {
		if (clip == null)
			return;
		PlayingSFX s = new PlayingSFX();
		s.clip = clip;
		s.volume = vol;
		s.pitch = pitch;
		s.position = position;
		s.target = target;
		s.capName = capName;
		s.loop = loop;
		s.timeLeft = pitch > 0f ? clip.length / pitch : clip.length;
		playingSFXs.Add(s);
	}

	// ---- the statics the game calls ----

	// Plays a song; without loop the callback runs when the clip's length has passed in game time.
	public static void Play(AudioClip clip, bool loop, SongCallBack callback) {
		Instance.PlaySong(clip, loop, callback);
	}

	public static void Play(AudioClip clip, bool loop) {
		Instance.PlaySong(clip, loop, null);
	}

	// Stops the music (a pending song callback is dropped).
	public static void Stop() {
		SoundManager m = Instance;
		m.currentSong = null;
		m.songPlaying = false;
		m.songEnded = null;
	}

	// The connection of the level now loaded, or null.
	public static SoundConnection GetCurrentSoundConnection() {
		return Instance.FindConnection(Application.loadedLevelName);
	}

	public static SoundConnection GetSoundConnectionForThisLevel(string levelName) {
		return Instance.FindConnection(levelName);
	}

	public static SoundConnection CreateSoundConnection(string levelName, AudioClip[] songs) {
		SoundConnection c = new SoundConnection();
		c.level = levelName;
		c.soundsToPlay = songs ?? new AudioClip[0];
		return c;
	}

	// Adds the connection, replacing one for the same level.
	public static void AddSoundConnection(SoundConnection connection) {
		Instance.AddConnection(connection);
	}

	public static void RemoveSoundConnectionForLevel(string levelName) {
		Instance.soundConnections.RemoveAll(c => c.level == levelName);
	}

	public static void SetVolume(float value) {
		Instance.volume = value;
	}

	public static void SetVolumeMusic(float value) {
		Instance.volumeMusic = value;
	}

	public static void SetVolumeSFX(float value) {
		Instance.volumeSFX = value;
	}

	public static void SetCrossDuration(float seconds) {
		Instance.crossDuration = seconds;
	}

	public static void PlaySFX(AudioClip clip, float volume, float pitch, Vector3 location) {
		Instance.AddSFX(clip, volume, pitch, location, null, null, false);
	}

	// Plays unless capAmount effects with the same cap name are still playing.
	public static void PlayCappedSFX(AudioClip clip, string capName, float volume) {
		SoundManager m = Instance;
		int playing = m.playingSFXs.FindAll(s => s.capName == capName).Count;
		if (playing >= m.capAmount)
			return;
		m.AddSFX(clip, volume, 1f, Vector3.zero, null, capName, false);
	}

	// Loops the clip on the object until the object is gone.
	public static void PlaySFXLoop(GameObject target, AudioClip clip) {
		if (target == null)
			return;
		Instance.AddSFX(clip, 1f, 1f, target.transform.position, target, null, true);
	}
}
