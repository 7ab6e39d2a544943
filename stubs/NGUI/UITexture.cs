// Stand-in for the NGUI UI kit: UITexture, a widget showing one texture.
using UnityEngine;

public class UITexture : UIWidget {
	public Texture mainTexture;
}
