// The host's part (what the Unity player does): starts the server stand-in, registers the scenes, runs frames and feeds input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 30f;

	/// The loopback address of the server stand-in that MainMenu's two addresses point at.
	public static string serverAddress;

	/// Starts the server on assets/, registers the scenes and loads scene 0, the menu.
	public static void Start(string assetsDir, string prefsPath)
	{
		PlayerPrefs.path = prefsPath;
		if (serverAddress == null)
			serverAddress = GameServer.Start(assetsDir);
		Scenes.Register();
		Engine.LoadLevelNow(0);
	}

	/// Runs frames for that much game time.
	public static void Run(float seconds)
	{
		for (float t = 0f; t < seconds - 0.0001f; t += FrameTime)
			Engine.Frame(FrameTime);
	}

	/// A tap on a button: NGUI sends OnClick to the object whose enabled collider is under the finger.
	public static bool Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null || (go.collider != null && !go.collider.enabled))
			return false;
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// What the player sees: the scene, the game state and the active labels under UI Root.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
		if (GameObject.Find("MainMenu") != null)
			sb.Append("credit: ").Append(PlayerPrefs.GetInt("Credit")).Append(", energy: ").Append(PlayerPrefs.GetInt("Energy")).Append('\n');
		if (World.player != null && GameObject.Find("World") != null) {
			sb.Append("state: ").Append(InGameGuiHandler.getGameState()).Append('\n');
			sb.Append("player: ").Append(World.player.gameObject.name).Append(" at ").Append(World.player.gameObject.transform.position)
				.Append(" hp ").Append(World.player.getHP()).Append('\n');
			foreach (GameObject enemy in Teams.TeamBList)
				if (enemy != null && enemy.activeInHierarchy)
					sb.Append("enemy: ").Append(enemy.name).Append(" at ").Append(enemy.transform.position)
						.Append(enemy.GetComponent<Spawnable>() != null ? " hp " + enemy.GetComponent<Spawnable>().hp : "").Append('\n');
			// Dropped chests, with the screen point a touch picks them up at.
			foreach (GameObject loot in GameObject.FindGameObjectsWithTag("Loot"))
				if (Camera.main != null)
					sb.Append("loot: ").Append(loot.name).Append(" at touch ").Append((Vector2)Camera.main.WorldToScreenPoint(loot.transform.position)).Append('\n');
		}
		GameObject root = GameObject.Find("UI Root");
		if (root != null)
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>(false))
				if (label.enabled && !string.IsNullOrEmpty(label.text))
					sb.Append(PathOf(label.transform)).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
		return sb.ToString();
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// The saved PlayerPrefs, as the file holds them.
	public static string Prefs()
	{
		PlayerPrefs.Save();
		return PlayerPrefs.path != null && File.Exists(PlayerPrefs.path) ? File.ReadAllText(PlayerPrefs.path) : "";
	}

	/// One command line; returns its answer, or null to quit.
	public static string Command(string line, Action<float> wait)
	{
		string[] w = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return "";
		string arg = w.Length > 1 ? w[1].Trim() : "";
		string[] a = arg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w[0]) {
			case "tap":
				return Tap(arg) ? "" : "nothing to tap at '" + arg + "'";
			case "touch":
				TouchPhase phase = a.Length > 2 ? (TouchPhase)Enum.Parse(typeof(TouchPhase), a[2], true) : TouchPhase.Began;
				Touch touch = new Touch();
				touch.fingerId = a.Length > 3 ? int.Parse(a[3]) : 0;
				touch.position = new Vector2(float.Parse(a[0]), float.Parse(a[1]));
				touch.phase = phase;
				if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
					Input.SetTouches();
				else
					Input.SetTouches(touch);
				return "";
			case "mouse":
				Input.SetMouse(new Vector3(float.Parse(a[0]), float.Parse(a[1]), 0f), a.Length < 3 || a[2] != "up");
				return "";
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
				if (a.Length > 1 && a[1] == "up")
					Input.ReleaseKey(key);
				else
					Input.PressKey(key);
				return "";
			case "wait":
				wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				return "";
			case "show":
				return Show();
			case "prefs":
				return Prefs();
			case "quit":
				return null;
			default:
				return "commands: tap <path>, touch <x> <y> [began|moved|stationary|ended] [finger], mouse <x> <y> [down|up], key <KeyCode> [down|up], wait <seconds>, show, prefs, quit";
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			return "bad command: " + line.Trim();
		}
	}
}
