// Stand-in for the Unity engine: Object (fake null, Instantiate, deferred Destroy), Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			// Two distinct destroyed objects are unequal here, although == calls them equal.
			// Unity's Equals treats both as null, as its == does, and returns true.
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public int GetInstanceID()
		{
			// Returns the runtime identity hash in this stub, which two live objects may share.
			// Unity's instance IDs are unique among loaded objects.
			return GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Cloner.Instantiate(original, null);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : (copy is Component ? ((Component)copy).transform : null);
			if (t != null) {
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		/// Asset objects (materials, clips...) are copied field by field.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.name = name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float delay)
		{
			Engine.Destroy(obj, delay);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name {
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string t) { return owner.CompareTag(t); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { owner.BroadcastMessage(methodName, value); }

		// Unity 4 shortcut properties
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public Camera camera { get { return owner.camera; } }
		public AudioSource audio { get { return owner.audio; } }
		public Light light { get { return owner.light; } }

		/// Once a frame, after Update, for the engine's own parts (animation, audio, particles...).
		protected internal virtual void EngineTick(float deltaTime) {}

		/// Once a fixed step, before FixedUpdate (rigid bodies, character controllers).
		protected internal virtual void EngineFixedStep(float fixedDeltaTime) {}

		/// True when the frame loop sends this component its messages.
		internal virtual bool isRunning {
			get { return !destroyed && owner != null && owner.activeInHierarchy; }
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled {
			get { return enabledField; }
			set {
				if (enabledField == value)
					return;
				bool wasRunning = isRunning && awoken;
				enabledField = value;
				if (!awoken || !(this is MonoBehaviour) || !owner.inScene)
					return;
				if (value && isRunning)
					Engine.Send(this, "OnEnable", null);
				else if (wasRunning)
					Engine.Send(this, "OnDisable", null);
			}
		}

		/// <summary>
		/// The same enabled-and-active test that Unity exposes publicly as isActiveAndEnabled, with
		/// a not-destroyed check added; this stub has no such public property.
		/// </summary>
		internal override bool isRunning {
			get { return enabledField && base.isRunning; }
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
		internal string methodName;
		internal object waitingOn;
		internal int waitFrame;
		internal float waitUntil;
		internal bool done;
	}
}
