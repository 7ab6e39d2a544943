// Stand-in for the NGUI UI kit: TweenScale, tweens the local scale.
using UnityEngine;

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f) {
		transform.localScale = from * (1f - f) + to * f;
	}
}
