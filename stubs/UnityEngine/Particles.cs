// Stand-in for the Unity engine: the legacy ParticleSystem (its time, playing state and live particle count; nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;
		float emitted, age, cycle;
		List<float> lives = new List<float>();

		public bool loop = true;
		// Off unless the host sets it (Unity's default is on): a placeholder effect plays only
		// when a script asks, so pooled effects die and are freed.
		public bool playOnAwake;
		public float duration = 1f;
		public float startLifetime = 1f;
		public float startSize = 1f;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public int maxParticles = 1000;

		// Seconds into the cycle: wraps at duration while looping, else stays there.
		public float time {
			get { return cycle; }
			set { cycle = age = value; }
		}

		public bool isPlaying {
			get { Wake(); return playing; }
		}

		public int particleCount {
			get { return lives.Count; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ps.Wake();
				if (!ps.playing)
					ps.cycle = ps.age = 0f;
				ps.playing = true;
			}
		}

		// Emission stops; the live particles stay until their lifetime ends.
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ps.Wake();
				ps.playing = false;
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.lives.Clear();
		}

		public void Emit(int count)
		{
			Wake();
			for (int i = 0; i < count && lives.Count < maxParticles; i++)
				lives.Add(startLifetime);
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		// Playing, or particles still live (children too).
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ps.Wake();
				if (ps.playing || ps.lives.Count > 0)
					return true;
			}
			return false;
		}

		// This system and, when asked, those on the objects below it.
		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> all = new List<ParticleSystem>();
			all.Add(this);
			if (withChildren && gameObject != null)
				for (int i = 0; i < transform.childCount; i++)
					foreach (ParticleSystem ps in transform.GetChild(i).GetComponentsInChildren<ParticleSystem>(true))
						all.Add(ps);
			return all;
		}

		// On activation a playOnAwake system starts again.
		void Wake()
		{
			if (EngineParts.Woke(this) && playOnAwake) {
				lives.Clear();
				cycle = age = 0f;
				playing = true;
			}
		}

		// Ages the particles and emits at emissionRate; a system that does not loop stops after
		// duration + startLifetime.
		protected internal override void EngineTick(float deltaTime)
		{
			Wake();
			float dt = deltaTime;
			for (int i = lives.Count - 1; i >= 0; i--) {
				lives[i] -= dt;
				if (lives[i] <= 0f)
					lives.RemoveAt(i);
			}
			if (!playing)
				return;
			float before = age;
			age += dt;
			if (enableEmission && (loop || before < duration)) {
				emitted += emissionRate * dt;
				int n = (int)emitted;
				emitted -= n;
				for (int i = 0; i < n && lives.Count < maxParticles; i++)
					lives.Add(startLifetime);
			}
			if (loop) {
				cycle = duration > 0f ? Mathf.Repeat(age, duration) : age;
			} else {
				cycle = Mathf.Min(age, duration);
				if (age >= duration + startLifetime)
					playing = false;
			}
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
