// Stand-in for the NGUI UI kit: UIPanel, the group of widgets with a shared alpha and the screen size in UI units.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	private float mAlpha = 1f;

	public float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// Height in UI units: the UI Root's manual height, else the screen's; width follows the screen shape.
	public float height {
		get {
			UIRoot root = FindRoot();
			return root != null ? root.manualHeight : Screen.height;
		}
	}

	public float width {
		get {
			if (Screen.height <= 0)
				return Screen.width;
			return height * Screen.width / Screen.height;
		}
	}

	private UIRoot FindRoot() {
		for (Transform t = transform; t != null; t = t.parent) {
			UIRoot r = t.GetComponent<UIRoot>();
			if (r != null)
				return r;
		}
		return null;
	}
}
