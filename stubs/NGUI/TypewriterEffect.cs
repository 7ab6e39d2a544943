// Stand-in for the NGUI UI kit: TypewriterEffect, reveals its UILabel's text a character at a time.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour {
	public int charsPerSecond = 20;

	private UILabel label;
	private string fullText;
	private string written;
	private int offset;
	private float elapsed;

	// Takes the label's text as it is when the effect starts, and blanks it.
	void Awake() {
		Begin();
	}

	private void Begin() {
		label = GetComponent<UILabel>();
		if (label == null)
			return;
		fullText = label.text;
		offset = 0;
		elapsed = 0f;
		Write("");
	}

	void Update() {
		if (label == null) {
			Begin();
			if (label == null)
				return;
		}
		// Someone else set new text (e.g. a newer effect's message): this effect is done.
		if (label.text != written) {
			Destroy(this);
			return;
		}
		if (charsPerSecond <= 0) {
			offset = fullText.Length;
		} else {
			elapsed += Time.deltaTime;
			float perChar = 1f / charsPerSecond;
			while (offset < fullText.Length && elapsed >= perChar) {
				elapsed -= perChar;
				SkipSymbols();
				if (offset < fullText.Length)
					offset++;
				SkipSymbols();
			}
		}
		Write(fullText.Substring(0, offset));
		if (offset >= fullText.Length)
			Destroy(this);
	}

	// Encoding tags are revealed whole, without taking time.
	private void SkipSymbols() {
		if (!label.supportEncoding)
			return;
		int n;
		while ((n = UILabel.SymbolLength(fullText, offset)) > 0)
			offset += n;
	}

	private void Write(string s) {
		written = s;
		label.text = s;
	}
}
