using System;
using System.IO;
using UnityEngine;

/// Starts the game as the start command does, on fresh engine state and empty PlayerPrefs.
public static class TestHost
{
	public static void StartMenu(Action savedBefore = null)
	{
		Engine.Reset();
		// The same draws from here in every run and order, so each test plays the same game.
		UnityEngine.Random.seed = 1;
		PlayerPrefs.path = null;
		PlayerPrefs.ResetForTest();
		// As in a fresh program, no meshes are pooled yet (MeshPoolHandler keeps them in a static list).
		((System.Collections.IList)typeof(MeshPoolHandler).GetField("meshPool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		if (savedBefore != null)
			savedBefore();
		Host.Start(Assets, null);
		Host.Run(1f);
	}

	/// assets/ of the project, what the server stand-in serves.
	public static string Assets
	{
		get {
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(System.IO.Path.Combine(dir, "Game.csproj")))
				dir = System.IO.Path.GetDirectoryName(dir);
			return System.IO.Path.Combine(dir, "assets");
		}
	}

	/// The menu started by a player with that sign-in setting (null: none); the last test's sign-in is undone first.
	public static void StartSignedIn(string id, string name, Action savedBefore = null)
	{
		GooglePlayGames.PlayGamesPlatform.PlayerId = id;
		GooglePlayGames.PlayGamesPlatform.PlayerName = name;
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		AppManager.user_id = "PC_0";
		AppManager.user_name = "NoName";
		StartMenu(savedBefore);
	}

	/// Plays the menu's mission path: level select, that part of level 0, upgrades, then the download.
	public static void StartMission(int part, Action savedBefore = null)
	{
		StartMission("Part" + part, savedBefore);
	}

	/// The same for a part of any level ("Level1/Part0"), open when the save has completedKey.
	public static void StartMission(string part, string completedKey)
	{
		StartMission(part, () => PlayerPrefs.SetInt(completedKey, 1));
	}

	static void StartMission(string part, Action savedBefore)
	{
		StartMenu(savedBefore);
		Tap("MainScreenNext");
		Tap(part);
		Tap("LevelSelectNext");
		Tap("UpgradeNext");
		Host.Run(3f);
		StartHintClockOver();
	}

	/// Game time starts over with each test, as it does only once in a run of the program: so does the
	/// out-of-ammo hint's own clock, a static of MessageHandler (in use once a mission has loaded).
	public static void StartHintClockOver()
	{
		if (World.player != null)
			typeof(MessageHandler).GetField("outOfAmmoTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0f);
	}

	public static void Tap(string path)
	{
		Assert(Host.Tap(path), "nothing to tap at " + path);
		Host.Run(1f);
	}

	static void Assert(bool condition, string message)
	{
		if (!condition)
			throw new Xunit.Sdk.XunitException(message);
	}
}
