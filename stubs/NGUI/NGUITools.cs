// Stand-in for the NGUI UI kit: NGUITools, helpers to show, add and remove UI objects.
using UnityEngine;

public static class NGUITools {
	// Sets the object and all its descendants active or inactive.
	public static void SetActive(GameObject go, bool state) {
		if (go == null)
			return;
		if (state) {
			SetChildren(go.transform, true);
			go.SetActive(true);
		} else {
			go.SetActive(false);
			SetChildren(go.transform, false);
		}
	}

	private static void SetChildren(Transform t, bool state) {
		for (int i = 0; i < t.childCount; i++) {
			Transform child = t.GetChild(i);
			child.gameObject.SetActive(state);
			SetChildren(child, state);
		}
	}

	// A copy of the prefab (an empty object if none) under the parent, on the parent's layer, with a reset local pose.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Destroys the object at the end of the frame; a GameObject leaves its parent at once.
	public static void Destroy(Object obj) {
		if (obj == null)
			return;
		GameObject go = obj as GameObject;
		if (go != null)
			go.transform.parent = null;
		Object.Destroy(obj);
	}
}
