// Stand-in for the Unity engine: Instantiate's copy of a hierarchy, re-pointing inner references as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// The parent argument is never used, so the clone always starts at the root of the scene;
		/// Unity's Instantiate with a parent makes the clone a child of that transform.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
				return original.CloneAsset();
			GameObject source = go ?? comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.SuspendAwake();
			GameObject root;
			try {
				root = CopyTree(source, null, map);
				root.name = source.name + "(Clone)";
				root.transform.localPos = source.transform.position;
				root.transform.localRot = source.transform.rotation;
				root.transform.localScl = source.transform.localScale;
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
			} finally {
				Engine.ResumeAwake();
			}
			return go != null ? (Object)root : (Object)map[comp];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.selfActive = src.selfActive;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPos = src.transform.localPos;
			go.transform.localRot = src.transform.localRot;
			go.transform.localScl = src.transform.localScl;
			if (parent != null) {
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in src.components.ToArray()) {
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = go;
				if (c is Behaviour)
					((Behaviour)copy).enabledField = ((Behaviour)c).enabledField;
				go.components.Add(copy);
				map[c] = copy;
				Engine.Added(copy);
			}
			foreach (Transform child in src.transform.children.ToArray())
				if (!child.destroyed)
					CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (!engine && !IsSerialized(f))
						continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, engine));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
				return false;
			if (!f.IsPublic && !HasAttribute(f, "SerializeField"))
				return false;
			return IsSerializable(f.FieldType);
		}

		static bool HasAttribute(MemberInfo m, string name)
		{
			foreach (object a in m.GetCustomAttributes(true))
				if (a.GetType().Name == name || a.GetType().Name == name + "Attribute")
					return true;
			return false;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType)
				return IsEngineType(t) || t.IsSerializable;
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable && !IsEngineType(t) && t.Assembly != typeof(object).Assembly;
		}

		/// Copies a field's value: objects of the copied hierarchy are re-pointed, collections and plain data copied.
		static object Copy(object value, Dictionary<object, object> map, bool engine)
		{
			// A null field stays null here; Unity's serializer gives a null field of a
			// serializable class type a new instance in the clone.
			if (value == null || value is string || value is Type || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			Type t = value.GetType();
			if (t.IsValueType)
				return value;
			if (value is Array) {
				Array a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[value] = copy;
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(Copy(a.GetValue(i), map, engine), i);
				return copy;
			}
			if (value is IList && t.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in (IList)value)
					copy.Add(Copy(item, map, engine));
				return copy;
			}
			if (value is IDictionary && t.IsGenericType) {
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (DictionaryEntry e in (IDictionary)value)
					copy[Copy(e.Key, map, engine)] = Copy(e.Value, map, engine);
				return copy;
			}
			if (value is Delegate || t.Assembly == typeof(object).Assembly)
				return value;
			// A plain serializable object reached twice is copied once, and that copy is shared
			// through map. Unity's serializer writes such objects inline, so each field of the
			// clone gets its own copy.
			object clone = Activator.CreateInstance(t, true);
			map[value] = clone;
			for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
				foreach (FieldInfo f in c.GetFields(Fields))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && (engine || IsEngineType(c) || IsSerialized(f)))
						f.SetValue(clone, Copy(f.GetValue(value), map, engine));
			return clone;
		}
	}
}
