// Stand-in for the NGUI UI kit: TweenPosition, tweens the local position.
using UnityEngine;

public class TweenPosition : UITweener {
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void Sample(float f) {
		transform.localPosition = from * (1f - f) + to * f;
	}
}
