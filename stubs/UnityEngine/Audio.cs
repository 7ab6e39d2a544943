// Stand-in for the Unity engine: audio clips, sources and the listener (what plays and for how long; no sound).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float clipLength = 1f;

		// Seconds; 1 unless the host sets it.
		public float length {
			get { return clipLength; }
			set { clipLength = value; }
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		// Seconds into the clip.
		public float time;

		// Turns false at the clip's end unless it loops.
		public bool isPlaying {
			get { Wake(); return playing; }
		}

		public void Play()
		{
			Wake();
			if (clip == null)
				return;
			time = 0f;
			playing = true;
		}

		public void Stop()
		{
			Wake();
			playing = false;
			time = 0f;
		}

		public void Pause()
		{
			Wake();
			playing = false;
		}

		// On activation or enabling the source is silent until played, or plays (playOnAwake).
		void Wake()
		{
			if (!EngineParts.Woke(this))
				return;
			playing = false;
			time = 0f;
			if (playOnAwake && clip != null)
				playing = true;
		}

		protected internal override void EngineTick(float deltaTime)
		{
			Wake();
			if (!playing)
				return;
			if (clip == null) {
				playing = false;
				return;
			}
			// Sound runs on the frame's unscaled time, as in Unity; AudioListener.pause holds it.
			if (AudioListener.pause)
				return;
			time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
			if (time < clip.length)
				return;
			if (loop && clip.length > 0f) {
				time = Mathf.Repeat(time, clip.length);
			} else {
				playing = false;
				time = 0f;
			}
		}
	}

	public class AudioListener : Behaviour
	{
		// Master volume and pause for every source.
		public static float volume = 1f;
		public static bool pause;
	}
}
