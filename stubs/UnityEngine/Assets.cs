// Stand-in for the Unity engine: WWW (a real HTTP GET), AssetBundle (a zip archive), TextAsset and AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	/// A download that is finished when its constructor returns. Only loopback hosts are reached.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private byte[] body = new byte[0];
		private AssetBundle bundle;
		private bool bundleOpened;

		public WWW(string url)
		{
			this.url = url;
			try {
				Uri uri = new Uri(url);
				if (!uri.IsLoopback)
					throw new HttpRequestException("Only loopback hosts are reached here: " + uri.Host);
				using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri))
				using (HttpResponseMessage response = client.Send(request)) {
					using (Stream s = response.Content.ReadAsStream())
					using (MemoryStream m = new MemoryStream()) {
						s.CopyTo(m);
						body = m.ToArray();
					}
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		/// Unity caches bundles by version; here every call downloads.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		/// Null on success; the HTTP status or the failure's message otherwise.
		public string error { get; private set; }
		public byte[] bytes { get { return body; } }
		public string text { get { return TextAsset.Decode(body); } }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

		/// The body opened as a zip archive, once; null (with an error logged) when it is not one.
		public AssetBundle assetBundle {
			get {
				if (!bundleOpened) {
					bundleOpened = true;
					if (error == null) {
						try {
							bundle = AssetBundle.FromZip(body);
						} catch (Exception e) {
							Debug.LogError("The asset bundle '" + url + "' can't be loaded: " + e.Message);
						}
					}
				}
				return bundle;
			}
		}

		public void Dispose()
		{
		}
	}

	/// A zip archive: each entry is one asset, named after its file name without the extension.
	public class AssetBundle : Object
	{
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		class Entry
		{
			public string path;
			public string name;
			public string extension;
			public byte[] data;
			public Object asset;
		}

		private List<Entry> entries = new List<Entry>();
		private bool unloaded;

		/// The host's prefab for a `.prefab` entry, by the path stored in the zip.
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			prefabs[Normalize(path)] = prefab;
		}

		internal static AssetBundle FromZip(byte[] data)
		{
			AssetBundle bundle = new AssetBundle();
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read)) {
				foreach (ZipArchiveEntry z in zip.Entries) {
					if (z.FullName.EndsWith("/") || z.FullName.EndsWith("\\"))
						continue;
					Entry e = new Entry();
					e.path = Normalize(z.FullName);
					e.extension = Path.GetExtension(e.path).ToLowerInvariant();
					e.name = Path.GetFileNameWithoutExtension(e.path);
					using (Stream s = z.Open())
					using (MemoryStream m = new MemoryStream()) {
						s.CopyTo(m);
						e.data = m.ToArray();
					}
					bundle.entries.Add(e);
				}
			}
			bundle.name = bundle.entries.Count > 0 ? bundle.entries[0].path : "";
			return bundle;
		}

		static string Normalize(string path)
		{
			return path.Replace('\\', '/').TrimStart('/');
		}

		public Object mainAsset {
			get { return entries.Count > 0 ? Asset(entries[0]) : null; }
		}

		/// By the full entry path, by a path ending in the entry path (or the other way round), with or
		/// without the extension, or by the asset name alone.
		public Object Load(string name)
		{
			if (unloaded || name == null)
				return null;
			string wanted = Normalize(name);
			Entry found = Find(wanted, e => e.path);
			if (found == null && Path.GetExtension(wanted).Length == 0)
				found = Find(wanted, e => e.path.Substring(0, e.path.Length - e.extension.Length));
			if (found == null && wanted.IndexOf('/') < 0)
				found = entries.Find(e => string.Equals(e.name, wanted, StringComparison.OrdinalIgnoreCase));
			return found != null ? Asset(found) : null;
		}

		Entry Find(string wanted, Func<Entry, string> key)
		{
			foreach (Entry e in entries)
				if (string.Equals(key(e), wanted, StringComparison.OrdinalIgnoreCase))
					return e;
			foreach (Entry e in entries)
				if (EndsWithPath(wanted, key(e)) || EndsWithPath(key(e), wanted))
					return e;
			return null;
		}

		static bool EndsWithPath(string path, string tail)
		{
			return path.EndsWith("/" + tail, StringComparison.OrdinalIgnoreCase);
		}

		public Object[] LoadAll()
		{
			List<Object> all = new List<Object>();
			if (unloaded)
				return all.ToArray();
			foreach (Entry e in entries) {
				Object o = Asset(e);
				if (o != null)
					all.Add(o);
			}
			return all.ToArray();
		}

		/// The bundle stops serving assets; with true the placeholders it made are destroyed too
		/// (the host's prefabs are left alone).
		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
			foreach (Entry e in entries) {
				if (unloadAllLoadedObjects && e.asset != null)
					DestroyImmediate(e.asset);
				e.asset = null;
			}
		}

		Object Asset(Entry e)
		{
			if (unloaded)
				return null;
			if (e.extension == ".prefab")
				return Prefab(e.path);
			if (e.asset != null)
				return e.asset;
			Object o;
			switch (e.extension) {
			case ".wav":
				o = new AudioClip();
				break;
			case ".mat":
				o = new Material();
				break;
			case ".tga":
			case ".png":
			case ".jpg":
				o = new Texture2D(1, 1);
				break;
			default:
				o = new TextAsset(e.data);
				break;
			}
			o.name = e.name;
			e.asset = o;
			return o;
		}

		static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab))
				return prefab;
			foreach (KeyValuePair<string, GameObject> p in prefabs)
				if (EndsWithPath(path, p.Key) || EndsWithPath(p.Key, path))
					return p.Value;
			return null;
		}
	}

	public class TextAsset : Object
	{
		private byte[] data;

		internal TextAsset(byte[] data)
		{
			this.data = data ?? new byte[0];
		}

		public string text { get { return Decode(data); } }
		public byte[] bytes { get { return data; } }

		/// UTF-8, without a leading byte order mark.
		internal static string Decode(byte[] data)
		{
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, skip, data.Length - skip);
		}
	}

	/// A level load or an unload; whoever starts the work marks it done.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
