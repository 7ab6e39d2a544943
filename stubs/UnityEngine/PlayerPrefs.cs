// Stand-in for the Unity engine: PlayerPrefs, kept in memory and written to one file on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps preferences in memory as boxed int, float or string values in one dictionary. They are
	/// read from the file at path on first access and written back only when Save runs, as
	/// tab-separated lines with the key and text escaped. Unlike Unity, which keeps them in the
	/// platform's own storage, a null or empty path means nothing persists.
	/// </summary>
	public static class PlayerPrefs
	{
		// The host's setting: the file Save writes and the first access reads (null = memory only).
		public static string path;

		static Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;

		static Dictionary<string, object> Values {
			get {
				if (!loaded) {
					loaded = true;
					Load();
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// Tests: forget every value and read the file again on next access.
		public static void ResetForTest()
		{
			values.Clear();
			loaded = false;
		}

		// One line per key: type (i, f or s), tab, escaped key, tab, escaped value.
		public static void Save()
		{
			if (string.IsNullOrEmpty(path))
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values) {
				string type, text;
				if (kv.Value is int) {
					type = "i";
					text = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				} else if (kv.Value is float) {
					type = "f";
					text = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				} else {
					type = "s";
					text = (string)kv.Value;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString());
		}

		static void Load()
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				if (parts[0] == "i") {
					int i;
					if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						values[key] = i;
				} else if (parts[0] == "f") {
					float f;
					if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
						values[key] = f;
				} else if (parts[0] == "s") {
					values[key] = text;
				}
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
