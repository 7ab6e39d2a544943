// Stand-in for the NGUI UI kit: UILabel, a text widget (no font: the printed size is measured in character cells).
using System.Text;
using UnityEngine;

public class UILabel : UIWidget {
	public bool multiLine = true;
	public bool supportEncoding = true;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	// Pixel height of one line; a character is half as wide.
	public int fontSize = 20;

	private string mText = "";

	public string text {
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// Size of the printed text: the longest line by the number of lines, one cell per character.
	// With supportEncoding, [..] colour and style tags take no room.
	public Vector2 printedSize {
		get {
			string shown = supportEncoding ? StripSymbols(mText) : mText;
			if (!multiLine)
				shown = shown.Replace('\n', ' ');
			string[] lines = shown.Split('\n');
			int longest = 0;
			foreach (string line in lines) {
				if (line.Length > longest)
					longest = line.Length;
			}
			if (shown.Length == 0)
				return Vector2.zero;
			return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
		}
	}

	// Length of an encoding tag starting at index (e.g. "[ff0000]", "[-]", "[b]"), or 0.
	internal static int SymbolLength(string s, int index) {
		if (index >= s.Length || s[index] != '[')
			return 0;
		int close = s.IndexOf(']', index + 1);
		if (close <= index + 1 || close - index > 9)
			return 0;
		for (int i = index + 1; i < close; i++) {
			char c = s[i];
			if (!char.IsLetterOrDigit(c) && c != '-' && c != '/')
				return 0;
		}
		return close - index + 1;
	}

	internal static string StripSymbols(string s) {
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < s.Length; ) {
			int n = SymbolLength(s, i);
			if (n > 0) {
				i += n;
			} else {
				sb.Append(s[i]);
				i++;
			}
		}
		return sb.ToString();
	}
}
