// The host's part: the arena scene's own parts (Arena_01_Scene), from compact lists: the wave handler, the spawn points the
// player's MobileTriggerHandler fills with each wave of its objectives file, the wave banner and the finish and score menus.
using System.Collections.Generic;
using UnityEngine;

public static class MissionArena
{
	const string UI = "UI Root/";

	/// Spawn points around the arena's one checkpoint (0, 0, 10), out of the camera's view; a wave spends one per spawn entry.
	static readonly Vector3[] SpawnPoints = {
		new Vector3(-45, 0, 30), new Vector3(45, 0, 30), new Vector3(-25, 0, -8), new Vector3(25, 0, -8)
	};

	/// Spawn points for the vehicles (Automobil), each with a GridPath: a grid of waypoints every 10 units over the arena.
	static readonly Vector3[] PathPoints = { new Vector3(-40, 0, 40), new Vector3(40, 0, 40) };

	/// The units the waves name (Arena_01.xml's spawn entries); the vehicles are the missions' own.
	static readonly string[] Palette = { "Soldier_Arena_01" };
	static readonly string[] Vehicles = { "EnemyJeep" };

	static readonly string[] Buttons = { UI + "ArenaFinish/Center/ArenaButton", UI + "ArenaScoreMenu/Center/ArenaScoreButton" };

	/// Labels with their first text (the score menu's are filled as the results count up).
	static readonly string[][] Labels = {
		new string[] { UI + "Panel/ArenaWave/Center/Label", "" },
		new string[] { UI + "ArenaFinish/Center/ArenaFinish/Title", "You are down!" },
		new string[] { UI + "ArenaFinish/Center/ArenaButton/Label", "Results" },
		new string[] { UI + "ArenaScoreMenu/Center/Score", "" },
		new string[] { UI + "ArenaScoreMenu/Center/Wave", "" },
		new string[] { UI + "ArenaScoreMenu/Center/Time", "" },
		new string[] { UI + "ArenaScoreMenu/Center/ArenaScoreButton/Label", "Continue" }
	};

	public static void Build(MissionScene.Mission m, GameObject player)
	{
		if (m.worldType != WorldProperty.WorldType.Arena)
			return;
		// Starts the next wave whenever none is active.
		SceneBuilder.Add<ArenaObjectiveHandler>("Arena");
		GameObject[] points = new GameObject[SpawnPoints.Length];
		for (int i = 0; i < points.Length; i++) {
			points[i] = SceneBuilder.At("Arena/SpawnPoint" + (i + 1).ToString("00"));
			points[i].transform.position = SpawnPoints[i];
			SpawnPoint sp = SceneBuilder.Add<SpawnPoint>(points[i]);
			sp.spawnRange = 4f;
			sp.minDispersion = 2f;
		}
		MobileTriggerHandler trigger = SceneBuilder.Add<MobileTriggerHandler>(player);
		trigger.spawnPoints = points;
		trigger.spawnPointsWithPath = new GameObject[PathPoints.Length];
		for (int i = 0; i < PathPoints.Length; i++) {
			GameObject go = trigger.spawnPointsWithPath[i] = SceneBuilder.At("Arena/PathSpawnPoint" + (i + 1).ToString("00"));
			go.transform.position = PathPoints[i];
			SceneBuilder.Add<SpawnPoint>(go);
			SceneBuilder.Add<GridPath>(go);
			for (int x = -40; x <= 40; x += 10)
				for (int z = -20; z <= 40; z += 10)
					SceneBuilder.Under(go, "WayPoint" + go.transform.childCount.ToString("00")).transform.position = new Vector3(x, 0, z);
		}
		List<GameObject> palette = new List<GameObject>(System.Array.ConvertAll(Palette, MissionEnemies.Soldier));
		// Pooled deep enough for a wave of 16 while the last wave's dead still fade out.
		foreach (GameObject unit in palette)
			unit.GetComponent<Spawnable>().spawnCount = 30;
		palette.AddRange(System.Array.ConvertAll(Vehicles, MissionVehicles.Prefab));
		trigger.spawnPalette = palette.ToArray();

		// The wave banner (its animation slides it through the screen) and the menus the player's death brings.
		SceneBuilder.Add<Animator>(UI + "Panel/ArenaWave");
		foreach (string b in Buttons)
			SceneBuilder.Button(b);
		foreach (string[] l in Labels)
			SceneBuilder.Label(l[0], l[1]);
		SceneBuilder.Add<UISprite>(UI + "ArenaFinish/Center/ArenaFinish").alpha = 0f;
		// Tappable once the results have counted up (InGameGuiHandler turns it on).
		SceneBuilder.At(UI + "ArenaScoreMenu/Center/ArenaScoreButton").GetComponent<BoxCollider>().enabled = false;
	}
}
