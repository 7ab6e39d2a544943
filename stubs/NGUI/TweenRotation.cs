// Stand-in for the NGUI UI kit: TweenRotation, tweens the local Euler angles.
using UnityEngine;

public class TweenRotation : UITweener {
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void Sample(float f) {
		transform.localEulerAngles = from * (1f - f) + to * f;
	}
}
