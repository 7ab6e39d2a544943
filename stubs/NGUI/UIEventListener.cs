// Stand-in for the NGUI UI kit: UIEventListener, which calls onClick when its object gets the OnClick message (a tap).
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	// The listener on the object, added if there is none yet.
	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// Sent by a tap (go.SendMessage("OnClick")).
	void OnClick() {
		if (onClick != null)
			onClick(gameObject);
	}
}
