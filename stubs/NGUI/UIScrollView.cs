// Stand-in for the NGUI UI kit: UIScrollView, content moved under a fixed view.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	// Total move since the start: the view centre sits at minus this in the scroll view's own space.
	private Vector3 moved = Vector3.zero;

	// Moves the content by the given amount (the view stays where it is).
	public void MoveRelative(Vector3 relative) {
		transform.localPosition = transform.localPosition + relative;
		moved = moved + relative;
	}

	// The point of the scroll view's own space now at the centre of the view.
	internal Vector3 viewCentre {
		get { return new Vector3(-moved.x, -moved.y, 0f); }
	}
}
