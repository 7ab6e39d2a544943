// Stand-in for the NGUI UI kit: UISlider, a value between 0 and 1.
using UnityEngine;

public class UISlider : MonoBehaviour {
	private float mValue = 1f;

	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
