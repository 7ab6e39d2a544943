using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helpers over a whole hierarchy: each Set method covers the given Transform and all of its
/// descendants, and the angle helpers turn stick directions into yaw angles.
/// </summary>
public static class Tools {

	/// <summary>
	/// Activates or deactivates the object and every descendant.
	/// </summary>
	public static void SetActive(Transform root, bool value) {
		root.gameObject.SetActive(value);
		for (int i = 0; i < root.childCount; i++) {
			SetActive(root.GetChild(i), value);
		}
	}

	/// <summary>
	/// Destroys every descendant; the caller destroys the root itself.
	/// </summary>
	public static void DestroyThis(Transform root) {
		for (int i = 0; i < root.childCount; i++) {
			Transform child = root.GetChild(i);
			DestroyThis(child);
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Restarts every TweenScale in the tree, inactive objects included.
	/// </summary>
	public static void ResetTweenScales(Transform root) {
		foreach (TweenScale tween in Find<TweenScale>(root, false)) {
			tween.ResetToBeginning();
			tween.enabled = true;
		}
	}

	/// <summary>
	/// Inactive descendants are skipped, so a hidden part (e.g. a wreck) keeps its renderers
	/// on for when it is shown.
	/// </summary>
	public static void SetRendering(Transform root, bool value) {
		foreach (Renderer r in Find<Renderer>(root, true)) {
			r.enabled = value;
		}
	}

	public static void SetColliders(Transform root, bool value) {
		foreach (Collider c in Find<Collider>(root, false)) {
			c.enabled = value;
		}
	}

	public static void SetLights(Transform root, bool value) {
		foreach (Light l in Find<Light>(root, false)) {
			l.enabled = value;
		}
	}

	/// <summary>
	/// True when the tree holds at least one Light.
	/// </summary>
	public static bool FindLights(Transform root) {
		return Find<Light>(root, false).Count > 0;
	}

	public static void SetAudioSource(Transform root, bool value) {
		foreach (AudioSource a in Find<AudioSource>(root, false)) {
			a.enabled = value;
		}
	}

	/// <summary>
	/// Plays (true) or stops (false) every particle system in the tree.
	/// </summary>
	public static void SetParticle(Transform root, bool value) {
		foreach (ParticleSystem p in Find<ParticleSystem>(root, false)) {
			if (value) {
				p.Play();
			} else {
				p.Stop();
			}
		}
	}

	/// <summary>
	/// true enables and plays every Animation in the tree, false stops and disables them.
	/// </summary>
	public static void ForceAnimations(Transform root, bool value) {
		foreach (Animation a in Find<Animation>(root, false)) {
			if (value) {
				a.enabled = true;
				a.Play();
			} else {
				a.Stop();
				a.enabled = false;
			}
		}
	}

	/// <summary>
	/// A still of the game screen. There is no frame buffer to read here, so it is a blank
	/// texture of the screen size.
	/// </summary>
	public static Texture createGameScreenSave() {
		return new Texture2D(Screen.width, Screen.height);
	}

	/// <summary>
	/// Shows the texture over the whole screen of the given camera, behind the other widgets.
	/// The caller destroys the returned object to remove it.
	/// </summary>
	public static GameObject DrawTexture(Camera camera, Texture texture) {
		GameObject screen = new GameObject("FakeScreen");
		screen.layer = camera.gameObject.layer;
		screen.transform.parent = camera.transform;
		screen.transform.localPosition = Vector3.zero;
		screen.transform.localScale = Vector3.one;
		UITexture uiTexture = screen.AddComponent<UITexture>();
		uiTexture.mainTexture = texture;
		uiTexture.width = Screen.width;
		uiTexture.height = Screen.height;
		uiTexture.depth = -100;
		return screen;
	}

	/// <summary>
	/// Number of lines in a text: newlines + 1.
	/// </summary>
	public static int LinesCount(string text) {
		if (string.IsNullOrEmpty(text)) {
			return 1;
		}
		return text.Split('\n').Length;
	}

	/// <summary>
	/// Yaw of a move stick direction with screen y down: (0,-1) gives 0, (1,0) gives 90.
	/// Negative angles are left to the caller.
	/// </summary>
	public static float GetAngle(Vector2 direction) {
		return Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Yaw of an aim direction with y up: (0,1) gives 0, (1,0) gives 90.
	/// </summary>
	public static float GetReverseAngle(Vector2 direction) {
		return Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
	}

	// Components of type T on the root and its descendants. With activeOnly, inactive
	// descendants and their children are left out (the root is always searched).
	private static List<T> Find<T>(Transform root, bool activeOnly) where T : Component {
		List<T> found = new List<T>();
		Collect(root, found, activeOnly);
		return found;
	}

	private static void Collect<T>(Transform node, List<T> found, bool activeOnly) where T : Component {
		found.AddRange(node.gameObject.GetComponents<T>());
		for (int i = 0; i < node.childCount; i++) {
			Transform child = node.GetChild(i);
			if (activeOnly && !child.gameObject.activeSelf) {
				continue;
			}
			Collect(child, found, activeOnly);
		}
	}
}
