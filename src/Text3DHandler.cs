using UnityEngine;

/// <summary>
/// A pooled floating text (copies of "UI Root/3DText", see FloatingText). The text is shown by
/// a UILabel on the same object, or else on a direct child.
/// </summary>
public class Text3DHandler : Poolable {

	private UILabel label;
	private float hideTime;

	/// <summary>
	/// Shows the text with the given colour and size (the label's height), then returns the
	/// object to the pool after duration seconds.
	/// </summary>
	public void setup(string text, Color color, int size, int duration) {
		UILabel textLabel = getLabel();
		if (textLabel != null) {
			textLabel.text = text;
			textLabel.color = color;
			textLabel.height = size;
		}
		hideTime = Time.time + duration;
		gameObject.SetActive(true);
	}

	private UILabel getLabel() {
		if (label == null) {
			label = gameObject.GetComponent<UILabel>();
		}
		for (int i = 0; label == null && i < gameObject.transform.childCount; i++) {
			label = gameObject.transform.GetChild(i).GetComponent<UILabel>();
		}
		return label;
	}

	void Start() {
		// The template and unused copies stay hidden.
		if (!getUsed()) {
			gameObject.SetActive(false);
		}
	}

	void LateUpdate() {
		if (getUsed() && Time.time >= hideTime) {
			PoolHandler.FreeObject(gameObject);
		}
	}
}
