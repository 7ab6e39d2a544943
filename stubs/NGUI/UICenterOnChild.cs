// Stand-in for the NGUI UI kit: UICenterOnChild, which brings the nearest child to the centre of its scroll view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour {
	public GameObject centeredObject { get; private set; }

	// Finds the active child nearest to the view centre and moves the scroll view (at once) so it is centred.
	public void Recenter() {
		UIScrollView view = FindScrollView();
		if (view == null)
			return;
		Vector3 centre = view.viewCentre;
		Transform best = null;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
				continue;
			Vector3 p = view.transform.InverseTransformPoint(child.position);
			float d = (p.x - centre.x) * (p.x - centre.x) + (p.y - centre.y) * (p.y - centre.y);
			if (d < bestDistance) {
				bestDistance = d;
				best = child;
			}
		}
		if (best == null)
			return;
		Vector3 at = view.transform.InverseTransformPoint(best.position);
		view.MoveRelative(new Vector3(centre.x - at.x, centre.y - at.y, 0f));
		centeredObject = best.gameObject;
	}

	private UIScrollView FindScrollView() {
		for (Transform t = transform; t != null; t = t.parent) {
			UIScrollView v = t.GetComponent<UIScrollView>();
			if (v != null)
				return v;
		}
		return null;
	}
}
