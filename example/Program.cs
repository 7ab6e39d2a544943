// The start: builds and loads scene 0 (the menu), runs frames paced to the clock and reads commands on standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string root = FindRoot();
		// The GAME_PREFS variable overrides the prefs file; otherwise the prefs file is
		// player.prefs in the project root.
		string prefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? System.IO.Path.Combine(root, "player.prefs");
		GooglePlayGames.PlayGamesPlatform.PlayerId = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
		GooglePlayGames.PlayGamesPlatform.PlayerName = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
		// GAME_SERVER: another address for both of MainMenu's servers (then no server stand-in is started).
		Host.serverAddress = Environment.GetEnvironmentVariable("GAME_SERVER");
		Host.Start(System.IO.Path.Combine(root, "assets"), prefs);
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// Standard input is read on its own thread so the main loop keeps running frames while no
		// command arrives; CompleteAdding at end of input lets the loop stop.
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		Console.WriteLine("ready: tap <path>, touch, mouse, key, wait <seconds>, show, prefs, quit");
		Stopwatch clock = Stopwatch.StartNew();
		double next = 0;
		// Runs frames for the given seconds of game time; with a FrameTime of 0.02, 0.5 runs 25
		// frames, and the small tolerance keeps float drift from adding one more.
		Action<float> wait = seconds => {
			for (float t = 0f; t < seconds - 0.0001f; t += Host.FrameTime)
				Paced(clock, ref next);
		};
		while (true) {
			string line;
			if (lines.TryTake(out line)) {
				// A null answer means quit, and an empty answer prints nothing.
				string answer = Host.Command(line, wait);
				if (answer == null)
					break;
				if (answer.Length > 0)
					Console.WriteLine(answer.TrimEnd('\n'));
				Console.Out.Flush();
			} else if (lines.IsCompleted) {
				break;
			}
			Paced(clock, ref next);
		}
		PlayerPrefs.Save();
		GameServer.Stop();
		return 0;
	}

	static void Paced(Stopwatch clock, ref double next)
	{
		// next is the clock time this frame is due; when it is late, frames run without sleeping
		// until caught up, but over one second late the schedule restarts from now.
		next += Host.FrameTime;
		double ahead = next - clock.Elapsed.TotalSeconds;
		if (ahead > 0)
			Thread.Sleep(TimeSpan.FromSeconds(ahead));
		else if (ahead < -1)
			next = clock.Elapsed.TotalSeconds;
		Engine.Frame(Host.FrameTime);
	}

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		// Walks up from the build folder to the first folder that holds Game.csproj.
		while (dir != null && !File.Exists(System.IO.Path.Combine(dir, "Game.csproj")))
			dir = System.IO.Path.GetDirectoryName(dir);
		return dir ?? Directory.GetCurrentDirectory();
	}
}
