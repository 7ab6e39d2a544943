// Stand-in for the NGUI UI kit: UIRoot, the top of the UI, which keeps a fixed height in UI units.
using UnityEngine;

public class UIRoot : MonoBehaviour {
	// The UI is laid out for this many units of screen height whatever the screen (set by the host).
	public int manualHeight = 720;

	// UI units per screen pixel for a screen of the given pixel height.
	public float GetPixelSizeAdjustment(int height) {
		if (height <= 0)
			return 1f;
		return (float)manualHeight / height;
	}
}
