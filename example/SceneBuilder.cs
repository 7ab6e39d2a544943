// The host's part: small helpers that build scene objects from compact path lists (no Unity scene files).
using System;
using UnityEngine;

public static class SceneBuilder
{
	/// Finds or creates the object at "a/b/c" (the first part is a root object); missing parts are created active.
	public static GameObject At(string path)
	{
		string[] parts = path.Split('/');
		GameObject root = null;
		foreach (GameObject go in Roots())
			if (go.name == parts[0]) {
				root = go;
				break;
			}
		if (root == null) {
			root = new GameObject(parts[0]);
			roots.Add(root);
		}
		return parts.Length == 1 ? root : Under(root, string.Join("/", parts, 1, parts.Length - 1));
	}

	/// Finds or creates "a/b" under parent.
	public static GameObject Under(GameObject parent, string path)
	{
		Transform t = parent.transform;
		foreach (string part in path.Split('/')) {
			Transform child = t.Find(part);
			if (child == null) {
				GameObject go = new GameObject(part);
				go.layer = t.gameObject.layer;
				go.transform.parent = t;
				go.transform.localPosition = Vector3.zero;
				child = go.transform;
			}
			t = child;
		}
		return t.gameObject;
	}

	static System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();

	/// Root objects made by this builder that still exist (the scene's own and the prefabs').
	static GameObject[] Roots()
	{
		roots.RemoveAll(go => go == null);
		return roots.ToArray();
	}

	public static T Add<T>(string path) where T : Component
	{
		return Add<T>(At(path));
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		T found = go.GetComponent<T>();
		return found != null ? found : go.AddComponent<T>();
	}

	/// Adds each listed path (created when missing) with the given components.
	public static void Many(string prefix, string[] paths, params Type[] components)
	{
		foreach (string p in paths) {
			GameObject go = At(prefix + p);
			foreach (Type t in components)
				if (go.GetComponent(t) == null)
					go.AddComponent(t);
		}
	}

	/// A label with its text.
	public static UILabel Label(string path, string text)
	{
		UILabel label = Add<UILabel>(path);
		label.text = text;
		return label;
	}

	/// A tappable button: a collider (NGUI taps hit colliders) and a sprite.
	public static GameObject Button(string path)
	{
		GameObject go = At(path);
		Add<BoxCollider>(go);
		Add<UISprite>(go);
		return go;
	}
}
