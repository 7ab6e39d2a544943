// Stand-in for the NGUI UI kit: UISprite, a widget whose fill amount is kept between 0 and 1.
using UnityEngine;

public class UISprite : UIWidget {
	private float mFillAmount = 1f;

	public float fillAmount {
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
