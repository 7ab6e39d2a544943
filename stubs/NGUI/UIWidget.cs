// Stand-in for the NGUI UI kit: UIWidget, the base of sprites, labels and textures (colour, alpha, depth, size).
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;

	private int mWidth = 100;
	private int mHeight = 100;
	private UIPanel mPanel;

	// Alpha is the colour's alpha, as in NGUI; it is not clamped.
	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	public int width {
		get { return mWidth; }
		set { mWidth = value < 0 ? 0 : value; }
	}

	public int height {
		get { return mHeight; }
		set { mHeight = value < 0 ? 0 : value; }
	}

	// The panel drawing this widget: the nearest UIPanel on the object or a parent.
	public UIPanel panel {
		get {
			if (mPanel == null)
				mPanel = FindPanel();
			return mPanel;
		}
	}

	// Bounds in the widget's own space: centred on its pivot, width by height.
	public Bounds CalculateBounds() {
		return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f));
	}

	// The widget was moved under another parent: look up its panel again.
	public void ParentHasChanged() {
		mPanel = FindPanel();
	}

	// Sent by BroadcastMessage("UpdateAnchors"); anchors are not modelled, so nothing moves.
	public void UpdateAnchors() {
	}

	private UIPanel FindPanel() {
		for (Transform t = transform; t != null; t = t.parent) {
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null)
				return p;
		}
		return null;
	}
}
