// Stand-in for the game's asset host and game server: one loopback HTTP server that zips asset folders into bundles and keeps the arena league and the rewards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Serves both addresses MainMenu uses (ipAddressBundle and ipAddressDB):
/// GET /&lt;Name&gt;_Android.assetbundle answers a zip of &lt;assetsDir&gt;/&lt;Name&gt;/;
/// GET /Ac2_Server?user_id=..&amp;action=setscore|getleague|getreward answers the JSON lines MainMenu parses.
/// </summary>
public static class GameServer
{
	const string BundleSuffix = "_Android.assetbundle";
	const string ServerPath = "/Ac2_Server";

	/// One league member.
	class User
	{
		public string id;
		public string name = "";
		public int score;
		public int joined;
	}

	class Reward
	{
		public int id;
		public string type;
		public string value;
		public string description;
	}

	static readonly object sync = new object();
	static HttpListener listener;
	static Thread thread;
	static string assets;
	static Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.Ordinal);
	static string leagueCreated;

	/// Starts on a free loopback port (a running server is stopped first, so the league starts empty)
	/// and returns "127.0.0.1:port", the value for MainMenu's ipAddressBundle and ipAddressDB.
	public static string Start(string assetsDir)
	{
		Stop();
		lock (sync) {
			assets = Path.GetFullPath(assetsDir);
			users.Clear();
			leagueCreated = null;
		}
		HttpListenerException last = null;
		for (int attempt = 0; attempt < 10; attempt++) {
			int port = FreePort();
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try {
				l.Start();
			} catch (HttpListenerException e) {
				// Someone took the port between the probe and now: try another.
				last = e;
				l.Close();
				continue;
			}
			listener = l;
			thread = new Thread(() => Serve(l));
			thread.IsBackground = true;
			thread.Name = "GameServer";
			thread.Start();
			return "127.0.0.1:" + port;
		}
		throw new InvalidOperationException("GameServer: no free loopback port", last);
	}

	public static void Stop()
	{
		HttpListener l = listener;
		Thread t = thread;
		listener = null;
		thread = null;
		if (l != null) {
			try {
				l.Stop();
				l.Close();
			} catch (ObjectDisposedException) {
			}
		}
		if (t != null && t != Thread.CurrentThread)
			t.Join(2000);
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static void Serve(HttpListener l)
	{
		while (l.IsListening) {
			HttpListenerContext context;
			try {
				context = l.GetContext();
			} catch (HttpListenerException) {
				return;
			} catch (ObjectDisposedException) {
				return;
			} catch (InvalidOperationException) {
				return;
			}
			try {
				Handle(context);
			} catch (Exception e) {
				try {
					Answer(context, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("server error: " + e.Message + "\n"));
				} catch (Exception) {
				}
			}
		}
	}

	static void Handle(HttpListenerContext context)
	{
		string raw = context.Request.RawUrl ?? "/";
		int q = raw.IndexOf('?');
		string path = q < 0 ? raw : raw.Substring(0, q);
		string query = q < 0 ? "" : raw.Substring(q + 1);
		if (context.Request.HttpMethod != "GET") {
			Text(context, 405, "only GET is served");
			return;
		}
		if (path == ServerPath) {
			GameRequest(context, ParseQuery(query));
			return;
		}
		if (path.Length > 1 + BundleSuffix.Length && path[0] == '/' && path.EndsWith(BundleSuffix, StringComparison.OrdinalIgnoreCase)) {
			string name = path.Substring(1, path.Length - 1 - BundleSuffix.Length);
			if (name.IndexOfAny(new char[] { '/', '\\', '%' }) < 0 && name != "." && name != "..") {
				BundleRequest(context, name);
				return;
			}
		}
		Text(context, 404, "not found: " + path);
	}

	// Bundles

	static void BundleRequest(HttpListenerContext context, string name)
	{
		string dir = Path.Combine(assets, name);
		if (!Directory.Exists(dir)) {
			Text(context, 404, "no bundle " + name);
			return;
		}
		Answer(context, 200, "application/octet-stream", Zip(dir));
	}

	/// The files under dir, by their '/'-separated relative paths in ordinal order (the first is the mainAsset).
	static byte[] Zip(string dir)
	{
		List<string> paths = new List<string>();
		foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
			paths.Add(Path.GetRelativePath(dir, file).Replace('\\', '/'));
		paths.Sort(StringComparer.Ordinal);
		using (MemoryStream m = new MemoryStream()) {
			using (ZipArchive zip = new ZipArchive(m, ZipArchiveMode.Create, true)) {
				foreach (string p in paths) {
					ZipArchiveEntry entry = zip.CreateEntry(p);
					using (Stream s = entry.Open()) {
						byte[] data = File.ReadAllBytes(Path.Combine(dir, p));
						s.Write(data, 0, data.Length);
					}
				}
			}
			return m.ToArray();
		}
	}

	// Game server

	static void GameRequest(HttpListenerContext context, Dictionary<string, string> args)
	{
		string userId;
		if (!args.TryGetValue("user_id", out userId) || userId.Length == 0) {
			Text(context, 400, "missing user_id");
			return;
		}
		string action;
		args.TryGetValue("action", out action);
		switch (action) {
		case "setscore": {
			int score;
			string s;
			if (!args.TryGetValue("score", out s) || !int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out score)) {
				Text(context, 400, "missing or bad score");
				return;
			}
			lock (sync) {
				User u = Join(userId);
				// MainMenu sends every arena run's score, lost runs too: the league keeps the best.
				if (score > u.score)
					u.score = score;
			}
			Text(context, 200, "ok");
			return;
		}
		case "getleague": {
			StringBuilder b = new StringBuilder();
			lock (sync) {
				User me = Join(userId);
				string name;
				if (args.TryGetValue("user_name", out name))
					me.name = name;
				List<User> table = new List<User>(users.Values);
				table.Sort((x, y) => x.score != y.score ? y.score.CompareTo(x.score) : x.joined.CompareTo(y.joined));
				// One league for everyone and no seasons: it stays in tier 1, the lowest of MainMenu's 1..10.
				b.Append("[{\"rank\":").Append(Quote("1")).Append(",\"creation_date\":").Append(Quote(leagueCreated)).Append("}]\n");
				b.Append('[');
				for (int i = 0; i < table.Count; i++) {
					if (i > 0)
						b.Append(',');
					b.Append("{\"user_id\":").Append(Quote(table[i].id))
						.Append(",\"user_name\":").Append(Quote(table[i].name))
						.Append(",\"score\":").Append(Quote(table[i].score.ToString(CultureInfo.InvariantCulture))).Append('}');
				}
				b.Append("]\n");
			}
			Text(context, 200, b.ToString());
			return;
		}
		case "getreward": {
			int seen = 0;
			string s;
			if (args.TryGetValue("reward_id", out s) && !int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out seen)) {
				Text(context, 400, "bad reward_id");
				return;
			}
			StringBuilder b = new StringBuilder("[");
			bool first = true;
			foreach (Reward r in ReadRewards()) {
				if (r.id <= seen)
					continue;
				if (!first)
					b.Append(',');
				first = false;
				b.Append("{\"reward_type\":").Append(Quote(r.type))
					.Append(",\"reward_description\":").Append(Quote(r.description))
					.Append(",\"reward_value\":").Append(Quote(r.value))
					.Append(",\"reward_id\":").Append(Quote(r.id.ToString(CultureInfo.InvariantCulture))).Append('}');
			}
			b.Append("]\n");
			Text(context, 200, b.ToString());
			return;
		}
		default:
			Text(context, 400, "unknown action: " + action);
			return;
		}
	}

	/// The user's entry, made on first sight; the league is created with its first member.
	static User Join(string id)
	{
		User u;
		if (!users.TryGetValue(id, out u)) {
			u = new User { id = id, joined = users.Count };
			users[id] = u;
		}
		if (leagueCreated == null)
			leagueCreated = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		return u;
	}

	/// &lt;assetsDir&gt;/Server/rewards.csv, read on each request, ordered by id: a header naming the columns
	/// reward_id, reward_type, reward_value, reward_description (the last column may hold commas). No file, no rewards.
	static List<Reward> ReadRewards()
	{
		List<Reward> rewards = new List<Reward>();
		string file = Path.Combine(assets, "Server", "rewards.csv");
		if (!File.Exists(file))
			return rewards;
		string[] lines = File.ReadAllLines(file, Encoding.UTF8);
		if (lines.Length == 0)
			return rewards;
		string[] header = lines[0].Trim().Split(',');
		int id = Array.IndexOf(header, "reward_id");
		int type = Array.IndexOf(header, "reward_type");
		int value = Array.IndexOf(header, "reward_value");
		int desc = Array.IndexOf(header, "reward_description");
		if (id < 0 || type < 0 || value < 0 || desc < 0)
			throw new InvalidDataException(file + ": the header must name reward_id, reward_type, reward_value, reward_description");
		for (int i = 1; i < lines.Length; i++) {
			string line = lines[i].TrimEnd('\r');
			if (line.Trim().Length == 0)
				continue;
			string[] cells = line.Split(',', header.Length);
			if (cells.Length < header.Length)
				throw new InvalidDataException(file + ":" + (i + 1) + ": " + header.Length + " columns expected");
			Reward r = new Reward();
			r.id = int.Parse(cells[id].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
			r.type = cells[type].Trim();
			r.value = cells[value].Trim();
			r.description = cells[desc].Trim();
			rewards.Add(r);
		}
		rewards.Sort((x, y) => x.id.CompareTo(y.id));
		return rewards;
	}

	// HTTP helpers

	/// name=value pairs split on '&amp;'; a '%' takes the one or two hex digits after it as a byte (MainMenu
	/// writes bytes with "X", so one digit below 0x10), and the bytes are read as UTF-8. '+' stays '+'.
	static Dictionary<string, string> ParseQuery(string query)
	{
		Dictionary<string, string> args = new Dictionary<string, string>(StringComparer.Ordinal);
		foreach (string pair in query.Split('&')) {
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string key = Unescape(eq < 0 ? pair : pair.Substring(0, eq));
			args[key] = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
		}
		return args;
	}

	static string Unescape(string s)
	{
		List<byte> bytes = new List<byte>();
		for (int i = 0; i < s.Length; i++) {
			int digits = 0;
			int value = 0;
			if (s[i] == '%') {
				while (digits < 2 && i + 1 + digits < s.Length && Uri.IsHexDigit(s[i + 1 + digits])) {
					value = value * 16 + Uri.FromHex(s[i + 1 + digits]);
					digits++;
				}
			}
			if (digits > 0) {
				bytes.Add((byte)value);
				i += digits;
			} else {
				bytes.AddRange(Encoding.UTF8.GetBytes(s[i].ToString()));
			}
		}
		return Encoding.UTF8.GetString(bytes.ToArray());
	}

	static string Quote(string s)
	{
		StringBuilder b = new StringBuilder("\"");
		foreach (char c in s ?? "") {
			if (c == '"' || c == '\\')
				b.Append('\\').Append(c);
			else if (c < ' ')
				b.Append("\\u").Append(((int)c).ToString("x4"));
			else
				b.Append(c);
		}
		return b.Append('"').ToString();
	}

	static void Text(HttpListenerContext context, int status, string text)
	{
		if (!text.EndsWith("\n"))
			text += "\n";
		Answer(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
	}

	static void Answer(HttpListenerContext context, int status, string contentType, byte[] body)
	{
		HttpListenerResponse response = context.Response;
		response.StatusCode = status;
		response.ContentType = contentType;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.Close();
	}
}
