// Stand-in for the NGUI UI kit: NGUITools, helpers to show, add and remove UI objects.
using UnityEngine;

public static class NGUITools {
	// Shows the object; when none of its children is active, they are shown too, and so on down
	// (a child the scripts turned on keeps its siblings off). Hiding hides the object only: the
	// children keep their own state for the next time it shows.
	public static void SetActive(GameObject go, bool state) {
		if (go == null)
			return;
		if (state)
			Activate(go.transform);
		else
			go.SetActive(false);
	}

	private static void Activate(Transform t) {
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild(i).gameObject.activeSelf)
				return;
		}
		for (int i = 0; i < t.childCount; i++)
			Activate(t.GetChild(i));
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
