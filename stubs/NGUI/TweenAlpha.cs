// Stand-in for the NGUI UI kit: TweenAlpha, tweens the alpha of the widget (or else the panel) on its object.
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f) {
		float value = from * (1f - f) + to * f;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = value;
			return;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.alpha = value;
	}
}
