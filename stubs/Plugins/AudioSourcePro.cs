// Stand-in for the audio manager plug-in: AudioSourcePro, a sound source on an object (weapon shots).
using UnityEngine;

public class AudioSourcePro : MonoBehaviour {
	public AudioClip clip;
	public float volume = 1f;
	public float pitch = 1f;

	private bool playing;
	private float time;

	public bool isPlaying {
		get { return playing; }
	}

	// Plays the clip from the start (nothing without a clip).
	public void Play() {
		playing = clip != null;
		time = 0f;
	}

	// A clip ends after its length at its pitch, in game time.
	void Update() {
		if (!playing)
			return;
		time += Time.deltaTime * (pitch > 0f ? pitch : 1f);
		if (time >= clip.length)
			playing = false;
	}
}
