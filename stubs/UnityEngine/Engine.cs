// Stand-in for the Unity engine: the player loop the host drives (scenes, lifecycle messages, coroutines, destroys).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		static List<GameObject> objects = new List<GameObject>();
		static List<Component> components = new List<Component>();
		static List<Component> pendingAwake = new List<Component>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<Object> pendingDestroy = new List<Object>();
		static List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
		static Dictionary<string, int> sceneIndex = new Dictionary<string, int>();
		static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static object pendingLoad;
		static AsyncOperation pendingOperation;
		static int suspendAwake;

		/// Exceptions thrown by the scripts' messages and coroutines (logged and skipped, as Unity does).
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static string loadedName = "";
		internal static int loadedIndex = -1;
		internal static float levelLoadTime;

		/// The host registers a builder for each scene, with its build index (0 = the first scene).
		public static void RegisterScene(string name, int index, Action build)
		{
			sceneIndex[name] = index;
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		/// Creates a prefab: an asset outside the scene, copied into it by Instantiate.
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true);
		}

		/// Loads a scene at once (the host's start); scripts use Application.LoadLevel.
		public static void LoadLevelNow(object level)
		{
			Load(level);
		}

		/// Destroys every object and forgets what is pending; scenes stay registered.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go, false);
			objects.Clear();
			components.Clear();
			pendingAwake.Clear();
			routines.Clear();
			pendingDestroy.Clear();
			timedDestroy.Clear();
			pendingLoad = null;
			pendingOperation = null;
			suspendAwake = 0;
			Errors.Clear();
			loadedName = "";
			loadedIndex = -1;
			Time.Reset();
		}

		/// One frame of the player loop: fixed steps, Start, Update, coroutines, LateUpdate, OnGUI, rendering callbacks, destroys.
		public static void Frame(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			float frameDelta = Time.deltaTime;
			// Start comes before the first FixedUpdate and physics step, as in Unity.
			StartPending();
			int steps = 0;
			Time.fixedAccumulator += frameDelta;
			while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && steps < 20) {
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				steps++;
				foreach (Component c in Running())
					c.EngineFixedStep(Time.fixedDeltaTime);
				Physics.Step(Time.fixedDeltaTime);
				foreach (Component c in Running())
					if (c is MonoBehaviour && ((MonoBehaviour)c).started)
						Send(c, "FixedUpdate", null);
				ResumeRoutines(typeof(WaitForFixedUpdate));
			}
			Time.deltaTime = frameDelta;
			StartPending();
			foreach (Component c in Running())
				if (c is MonoBehaviour && ((MonoBehaviour)c).started)
					Send(c, "Update", null);
			RunInvokes();
			ResumeRoutines(null);
			foreach (Component c in Running())
				c.EngineTick(frameDelta);
			foreach (Component c in Running())
				if (c is MonoBehaviour && ((MonoBehaviour)c).started)
					Send(c, "LateUpdate", null);
			// OnGUI is sent once per frame here. Unity calls it at least twice per frame, for a
			// layout and a repaint event, and again for each input event.
			foreach (Component c in Running())
				if (c is MonoBehaviour && ((MonoBehaviour)c).started)
					Send(c, "OnGUI", null);
			bool anyCamera = false;
			foreach (Camera cam in FindComponents<Camera>())
				anyCamera |= cam.enabled;
			// OnWillRenderObject goes once per frame to the object of every enabled renderer
			// whenever any camera is enabled, with no visibility test. Unity calls it for each
			// camera that will render the object, and only when the object is visible.
			if (anyCamera)
				foreach (Renderer r in FindComponents<Renderer>())
					if (r.enabled)
						r.gameObject.SendMessage("OnWillRenderObject", null, SendMessageOptions.DontRequireReceiver);
			ResumeRoutines(typeof(WaitForEndOfFrame));
			EndOfFrame();
		}

		static void StartPending()
		{
			foreach (Component c in Running())
				if (c is MonoBehaviour && !((MonoBehaviour)c).started && c.awoken) {
					((MonoBehaviour)c).started = true;
					Send(c, "Start", null);
				}
		}

		static void EndOfFrame()
		{
			for (int i = timedDestroy.Count - 1; i >= 0; i--)
				if (timedDestroy[i].Key <= Time.time) {
					pendingDestroy.Add(timedDestroy[i].Value);
					timedDestroy.RemoveAt(i);
				}
			// Pending destroys run here, after the end-of-frame coroutines. Unity documents
			// destruction as done after the current Update loop and before rendering.
			while (pendingDestroy.Count > 0) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
			Input.EndFrame();
			Screen.EndFrame();
			if (pendingLoad != null) {
				object level = pendingLoad;
				pendingLoad = null;
				Load(level);
			}
		}

		internal static IEnumerable<Component> Running()
		{
			foreach (Component c in components.ToArray())
				if (c.isRunning && c.owner.inScene)
					yield return c;
		}

		/// All live components of type T on objects active in the scene, in creation order.
		internal static IEnumerable<T> FindComponents<T>()
		{
			foreach (Component c in components.ToArray())
				if (c is T && !c.destroyed && c.owner.inScene && c.owner.activeInHierarchy)
					yield return (T)(object)c;
		}

		internal static IEnumerable<GameObject> AllGameObjects {
			get { return objects.ToArray(); }
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			components.Add(go.transform);
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static bool Send(Component c, string message, object arg)
		{
			return Messages.Send(c, message, arg, arg != null);
		}

		// ---- lifecycle ----

		internal static void Added(Component c)
		{
			components.Add(c);
			if (suspendAwake > 0)
				pendingAwake.Add(c);
			else if (c.owner.inScene && c.owner.activeInHierarchy)
				Awaken(c);
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken)
				return;
			c.awoken = true;
			if (!(c is MonoBehaviour))
				return;
			Send(c, "Awake", null);
			if (c.isRunning)
				Send(c, "OnEnable", null);
		}

		static void FlushAwake()
		{
			if (suspendAwake > 0)
				return;
			Component[] batch = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (Component c in batch)
				if (!c.destroyed && c.owner.inScene && c.owner.activeInHierarchy)
					Awaken(c);
		}

		internal static void Activated(GameObject go)
		{
			if (!go.activeInHierarchy || suspendAwake > 0)
				return;
			foreach (Component c in go.components.ToArray()) {
				if (c.destroyed)
					continue;
				if (!c.awoken)
					Awaken(c);
				else if (c is MonoBehaviour && c.isRunning)
					Send(c, "OnEnable", null);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Activated(child.gameObject);
		}

		internal static void Deactivated(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Transform child in go.transform.children.ToArray())
				Deactivated(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) {
					if (c.awoken && c.isRunning)
						Send(c, "OnDisable", null);
					StopRoutines((MonoBehaviour)c);
				}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			if (delay > 0f)
				timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
			else if (!pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			DestroyNow(obj, true);
		}

		static void DestroyNow(Object obj, bool messages)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null) {
				if (messages && go.inScene)
					Deactivated(go);
				DestroyTree(go, messages && go.inScene);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				// Destroying a Transform is silently ignored here; Unity logs an error telling the
				// caller to destroy the GameObject instead.
				if (c is Transform)
					return;
				if (messages && c is MonoBehaviour && c.owner.inScene) {
					if (c.awoken && c.isRunning)
						Send(c, "OnDisable", null);
					if (c.awoken)
						Send(c, "OnDestroy", null);
				}
				Forget(c);
				c.owner.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject go, bool messages)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject, messages);
			if (messages)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && c.awoken)
						Send(c, "OnDestroy", null);
			foreach (Component c in go.components.ToArray())
				Forget(c);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			components.Remove(c);
			if (c is MonoBehaviour)
				StopRoutines((MonoBehaviour)c);
		}

		// ---- coroutines and invokes ----

		internal static void Step(Coroutine c)
		{
			while (!c.done) {
				if (c.stack.Count == 0) {
					Finish(c);
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Report(e);
					Finish(c);
					return;
				}
				if (!more) {
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitingOn = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds)
					c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				if (!routines.Contains(c))
					routines.Add(c);
				return;
			}
		}

		internal static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			if (c.owner != null)
				c.owner.routines.Remove(c);
		}

		static void StopRoutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in mb.routines.ToArray())
				Finish(c);
		}

		static bool Ready(Coroutine c, Type phase)
		{
			object w = c.waitingOn;
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame)
				return phase == w.GetType();
			if (phase != null)
				return false;
			if (Time.frameCount <= c.waitFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= c.waitUntil;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			return true;
		}

		static void ResumeRoutines(Type phase)
		{
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && Ready(c, phase))
					Step(c);
		}

		static void RunInvokes()
		{
			foreach (Component comp in components.ToArray()) {
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb == null || mb.destroyed || mb.invokes.Count == 0)
					continue;
				foreach (MonoBehaviour.PendingInvoke inv in mb.invokes.ToArray()) {
					if (inv.time > Time.time || !mb.invokes.Contains(inv))
						continue;
					if (inv.repeat > 0f)
						inv.time += inv.repeat;
					else
						mb.invokes.Remove(inv);
					Send(mb, inv.method, null);
				}
			}
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(object level)
		{
			pendingLoad = level;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		static void Load(object level)
		{
			int index = level is int ? (int)level : (sceneIndex.ContainsKey((string)level) ? sceneIndex[(string)level] : -1);
			if (!scenes.ContainsKey(index)) {
				Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && go.inScene && !go.keepOnLoad)
					DestroyNow(go, true);
			pendingDestroy.Clear();
			timedDestroy.Clear();
			loadedName = scenes[index].Key;
			loadedIndex = index;
			levelLoadTime = Time.time;
			suspendAwake++;
			try {
				scenes[index].Value();
			} finally {
				suspendAwake--;
			}
			FlushAwake();
			foreach (Component c in Running())
				if (c is MonoBehaviour)
					Messages.Send(c, "OnLevelWasLoaded", index, true);
			if (pendingOperation != null) {
				pendingOperation.progress = 1f;
				pendingOperation.isDone = true;
				pendingOperation = null;
			}
		}

		// ---- Find ----

		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.inScene || !go.activeInHierarchy)
					continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--) {
					t = t.parentTransform;
					match = t != null && t.name == parts[i];
				}
				if (match && (!rooted || t.parentTransform == null))
					return go;
			}
			return null;
		}

		// ---- Instantiate ----

		internal static void SuspendAwake()
		{
			suspendAwake++;
		}

		internal static void ResumeAwake()
		{
			suspendAwake--;
			FlushAwake();
		}
	}
}
