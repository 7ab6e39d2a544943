// Stand-in for the Unity engine: legacy Animation, Animator and their clips (the playing clip and its time; nothing is posed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/// Calls functionName on the object's scripts when the clip's time passes time.
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public float floatParameter;
		public int intParameter;
		public string stringParameter = "";
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		float clipLength = 1f;
		List<AnimationEvent> clipEvents = new List<AnimationEvent>();

		public WrapMode wrapMode;
		public float frameRate = 30f;

		// Seconds; 1 unless the host sets it.
		public float length {
			get { return clipLength; }
			set { clipLength = value; }
		}

		public AnimationEvent[] events {
			get { return clipEvents.ToArray(); }
			set { clipEvents = value == null ? new List<AnimationEvent>() : new List<AnimationEvent>(value); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			clipEvents.Add(evt);
		}

		// Sends the events timed in [from, to), and at to itself when atEnd, to go's scripts.
		internal void Fire(GameObject go, float from, float to, bool atEnd)
		{
			if (to <= from || clipEvents.Count == 0 || go == null)
				return;
			foreach (AnimationEvent e in clipEvents.ToArray()) {
				if (e.time < from || e.time > to || (e.time == to && !atEnd))
					continue;
				object arg = e.objectReferenceParameter != null ? e.objectReferenceParameter
					: !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
					: e.intParameter != 0 ? (object)e.intParameter : e.floatParameter;
				go.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		internal override Object CloneAsset()
		{
			AnimationClip copy = (AnimationClip)base.CloneAsset();
			copy.clipEvents = new List<AnimationEvent>(clipEvents);
			return copy;
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		internal string baseName;

		AnimationState()
		{
		}

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			baseName = name;
		}

		public float length {
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	/// Engine parts that react to being (re)enabled or activated: they notice it when they did not
	/// run in the previous frame (the frame loop sends OnEnable to scripts only).
	internal static class EngineParts
	{
		static readonly ConditionalWeakTable<Component, int[]> lastRun = new ConditionalWeakTable<Component, int[]>();

		internal static bool Woke(Component c)
		{
			if (!c.isRunning)
				return false;
			int[] last = lastRun.GetValue(c, k => new int[] { int.MinValue });
			int f = Time.frameCount;
			bool woke = last[0] != f && last[0] != f - 1;
			last[0] = f;
			return woke;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		AnimationClip defaultClip;
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> queue = new List<AnimationState>();
		AnimationState playing;

		public bool playAutomatically = true;
		public WrapMode wrapMode;

		// The default clip; Play() plays it, and it plays by itself on activation (playAutomatically).
		public AnimationClip clip {
			get { return defaultClip; }
			set {
				defaultClip = value;
				if (value != null)
					AddClip(value, value.name);
			}
		}

		// Created on demand with a 1 s clip of that name, so [name].clip is never null.
		public AnimationState this[string name] {
			// An unknown name gets a new state here. Unity's indexer returns null for a name with
			// no clip.
			get { return State(name); }
		}

		public bool isPlaying {
			get { Wake(); return playing != null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s == null)
				states.Add(new AnimationState(clip, newName));
			else
				s.clip = clip;
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public bool IsPlaying(string name)
		{
			Wake();
			return playing != null && (playing.name == name || playing.baseName == name);
		}

		public bool Play()
		{
			Wake();
			if (defaultClip == null)
				return false;
			return Play(defaultClip.name);
		}

		// Plays at once, stopping the others; a state already playing is not rewound.
		public bool Play(string animation)
		{
			Wake();
			queue.Clear();
			Start(State(animation));
			// This is always true, because State creates any missing state. Unity returns false
			// when the animation cannot be played.
			return true;
		}

		// No blending here: the state takes over at once.
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			// fadeLength is ignored. Unity blends the state in over that many seconds.
			Play(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		// A copy of the state that plays once the others are done (PlayNow: at once).
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			Wake();
			AnimationState b = State(animation);
			AnimationState q = new AnimationState(b.clip, animation + " - Queued Clone");
			q.baseName = animation;
			q.speed = b.speed;
			q.wrapMode = b.wrapMode;
			if (queue == QueueMode.PlayNow || playing == null)
				Start(q);
			else
				this.queue.Add(q);
			return q;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			// fadeLength is ignored, and only the queue mode takes effect. Unity cross-fades the
			// queued state in.
			return PlayQueued(animation, queue);
		}

		public void Stop()
		{
			Wake();
			StopAll();
		}

		public void Stop(string name)
		{
			Wake();
			queue.RemoveAll(q => q.baseName == name);
			if (playing != null && playing.baseName == name) {
				Halt(playing);
				playing = null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return states.GetEnumerator();
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
				if (s.name == name)
					return s;
			return null;
		}

		AnimationState State(string name)
		{
			AnimationState s = Find(name);
			if (s == null) {
				AnimationClip c = defaultClip;
				if (c == null || c.name != name) {
					c = new AnimationClip();
					c.name = name;
				}
				s = new AnimationState(c, name);
				states.Add(s);
			}
			return s;
		}

		void Start(AnimationState s)
		{
			if (playing != null && playing != s)
				Halt(playing);
			if (!s.enabled)
				s.time = s.speed < 0f ? s.length : 0f;
			s.enabled = true;
			s.weight = 1f;
			playing = s;
		}

		// Stopping rewinds, as in Unity.
		static void Halt(AnimationState s)
		{
			s.enabled = false;
			s.weight = 0f;
			s.time = 0f;
		}

		void StopAll()
		{
			foreach (AnimationState s in states)
				Halt(s);
			if (playing != null)
				Halt(playing);
			playing = null;
			queue.Clear();
		}

		void Wake()
		{
			if (EngineParts.Woke(this) && playAutomatically && defaultClip != null) {
				StopAll();
				Start(State(defaultClip.name));
			}
		}

		WrapMode ModeOf(AnimationState s)
		{
			if (s.wrapMode != WrapMode.Default)
				return s.wrapMode;
			if (s.clip != null && s.clip.wrapMode != WrapMode.Default)
				return s.clip.wrapMode;
			return wrapMode;
		}

		// Advances the playing state; a clip that does not loop stops at its end and the next
		// queued one starts.
		protected internal override void EngineTick(float deltaTime)
		{
			Wake();
			if (playing == null) {
				StartNext();
				return;
			}
			AnimationState s = playing;
			float len = s.length, from = s.time;
			s.time += deltaTime * s.speed;
			WrapMode mode = ModeOf(s);
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong) {
				if (len <= 0f)
					return;
				if (s.time >= len || s.time < 0f) {
					if (s.speed > 0f)
						s.clip.Fire(gameObject, from, len, false);
					s.time = Mathf.Repeat(s.time, len);
					if (s.speed > 0f)
						s.clip.Fire(gameObject, 0f, s.time, false);
				} else if (s.speed > 0f) {
					s.clip.Fire(gameObject, from, s.time, false);
				}
				return;
			}
			bool ended = s.speed >= 0f ? s.time >= len : s.time <= 0f;
			if (s.speed > 0f)
				s.clip.Fire(gameObject, from, Math.Min(s.time, len), ended);
			if (mode == WrapMode.ClampForever) {
				s.time = Mathf.Clamp(s.time, 0f, len);
				return;
			}
			if (ended && playing == s) {
				Halt(s);
				playing = null;
				StartNext();
			}
		}

		void StartNext()
		{
			if (queue.Count == 0)
				return;
			AnimationState next = queue[0];
			queue.RemoveAt(0);
			Start(next);
		}
	}

	/// Holds the clips of an Animator; the first is the default state.
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float stateLength;
		internal float time;
		internal bool looping;

		// Keeps growing past 1 (2 after two lengths, ...).
		public float normalizedTime {
			get { return stateLength > 0f ? time / stateLength : 0f; }
		}

		public float length {
			get { return stateLength; }
		}

		public bool loop {
			get { return looping; }
		}

		public int nameHash {
			get { return hash; }
		}

		public int shortNameHash {
			get { return hash; }
		}

		/// <summary>
		/// This is the same value as shortNameHash here. In Unity the full path includes the layer
		/// name, so the two differ.
		/// </summary>
		public int fullPathHash {
			get { return hash; }
		}

		public bool IsName(string name)
		{
			return Animator.StringToHash(name) == hash;
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		AnimationClip current;
		int stateHash;
		float time;

		// FNV-1a: stable across runs.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") {
				h ^= c;
				h *= 16777619;
			}
			return (int)h;
		}

		public void Play(string stateName)
		{
			Play(StringToHash(stateName), -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(StringToHash(stateName), layer, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash)
		{
			Play(stateNameHash, -1, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer)
		{
			Play(stateNameHash, layer, float.NegativeInfinity);
		}

		// Starts the state with that name hash (a clip of the controller; otherwise the current
		// one) from normalizedTime, or from its start.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			Wake();
			if (runtimeAnimatorController != null)
				foreach (AnimationClip c in runtimeAnimatorController.animationClips)
					if (c != null && StringToHash(c.name) == stateNameHash)
						current = c;
			// layer is ignored, because this stub keeps one state for the whole Animator. Unity
			// plays the state on the given layer.
			stateHash = stateNameHash;
			time = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * Length;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// layerIndex is ignored, and every index reports the one state.
			Wake();
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.hash = stateHash;
			info.stateLength = Length;
			info.time = time;
			info.looping = current != null && current.wrapMode == WrapMode.Loop;
			return info;
		}

		float Length {
			get { return current != null && current.length > 0f ? current.length : 1f; }
		}

		// Enabling or activating restarts the default state (the controller's first clip).
		void Wake()
		{
			if (!EngineParts.Woke(this))
				return;
			current = runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0
				? runtimeAnimatorController.animationClips[0] : null;
			stateHash = current != null ? StringToHash(current.name) : 0;
			time = 0f;
		}

		protected internal override void EngineTick(float deltaTime)
		{
			Wake();
			float len = Length, from = time;
			time += deltaTime * speed;
			if (current == null || speed <= 0f)
				return;
			int p0 = (int)Math.Floor(from / len), p1 = (int)Math.Floor(time / len);
			bool loop = current.wrapMode == WrapMode.Loop;
			if (p0 == p1) {
				if (loop || p0 == 0)
					current.Fire(gameObject, from - p0 * len, time - p0 * len, false);
			} else if (loop || p0 == 0) {
				current.Fire(gameObject, from - p0 * len, len, true);
				if (loop)
					current.Fire(gameObject, 0f, time - p1 * len, false);
			}
		}
	}
}
