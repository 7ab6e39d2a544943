// Stand-in for the Unity engine: MonoBehaviour with coroutines, Invoke and InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();
		internal List<PendingInvoke> invokes = new List<PendingInvoke>();

		internal class PendingInvoke
		{
			public string method;
			public float time;
			public float repeat = -1f;
		}

		public MonoBehaviour()
		{
		}

		/// <summary>
		/// Starts false in this stub, while Unity's useGUILayout starts true.
		/// </summary>
		public bool useGUILayout { get; set; }

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = (IEnumerator)Messages.Call(m, this, args);
			return StartRoutine(routine, methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner == null || !owner.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = this;
			c.methodName = methodName;
			c.stack.Push(routine);
			routines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.methodName == methodName)
					Engine.Finish(c);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.stack.Contains(routine))
					Engine.Finish(c);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				Engine.Finish(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
				Engine.Finish(c);
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new PendingInvoke { method = methodName, time = Time.time + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// This stub stores any repeat rate without a check, whereas Unity throws a
			// UnityException for a nonzero rate of 0.00001 or less.
			invokes.Add(new PendingInvoke { method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			invokes.RemoveAll(i => i.method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return invokes.Exists(i => i.method == methodName);
		}
	}

	/// Finds and calls Unity messages by name, at any access level, most-derived first.
	internal static class Messages
	{
		static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		public static MethodInfo Find(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				MethodInfo fallback = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethod)
						continue;
					int n = m.GetParameters().Length;
					if (n == argCount)
						found = m;
					else if (n <= 1 && fallback == null)
						fallback = m;
				}
				if (found == null)
					found = fallback;
			}
			cache[key] = found;
			return found;
		}

		public static object Call(MethodInfo m, object target, object[] args)
		{
			try {
				return m.Invoke(m.IsStatic ? null : target, args);
			} catch (TargetInvocationException e) {
				Engine.Report(e.InnerException);
				return null;
			}
		}

		/// Calls the message if the component has it; returns whether it had it.
		public static bool Send(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo m = Find(c.GetType(), name, hasArg ? 1 : 0);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				object value = arg;
				if (value != null && !ps[0].ParameterType.IsInstanceOfType(value))
					value = Convert.ChangeType(value, ps[0].ParameterType);
				else if (value == null && ps[0].ParameterType.IsValueType)
					value = Activator.CreateInstance(ps[0].ParameterType);
				args = new object[] { value };
			} else if (ps.Length > 1) {
				return false;
			}
			Call(m, c, args);
			return true;
		}
	}
}
