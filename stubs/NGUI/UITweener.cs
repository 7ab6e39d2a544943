// Stand-in for the NGUI UI kit: UITweener, the base of tweens that move a value from `from` to `to` over `duration`.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	private float factor;
	private float direction = 1f;
	private bool started;
	private float waited;

	// How far the tween is, 0 = from, 1 = to.
	public float tweenFactor {
		get { return factor; }
	}

	// Plays forward from where it is (an enabled tween plays by itself; a finished Once tween needs ResetToBeginning).
	public void Play() {
		direction = 1f;
		enabled = true;
	}

	// Back to the start: the delay counts again and the value is set to `from` at once.
	public void ResetToBeginning() {
		started = false;
		waited = 0f;
		direction = 1f;
		factor = 0f;
		Sample(factor);
	}

	// Runs while enabled, in game time.
	void Update() {
		float dt = Time.deltaTime;
		if (!started) {
			started = true;
			waited = 0f;
		}
		if (waited < delay) {
			waited += dt;
			if (waited < delay)
				return;
			dt = waited - delay;
		}
		float step = duration > 0f ? dt / duration : 1f;
		factor += direction * step;

		if (style == Style.Once) {
			if ((direction > 0f && factor >= 1f) || (direction < 0f && factor <= 0f)) {
				factor = Mathf.Clamp01(factor);
				Sample(factor);
				enabled = false;
				return;
			}
		} else if (style == Style.Loop) {
			factor = factor - Mathf.Floor(factor);
		} else {
			// PingPong: bounce off either end.
			while (factor > 1f || factor < 0f) {
				if (factor > 1f)
					factor = 2f - factor;
				else
					factor = -factor;
				direction = -direction;
			}
		}
		Sample(factor);
	}

	// Sets the tweened value for the given factor.
	protected abstract void Sample(float f);
}
