// The host's part: registers the scenes the game loads (the menu is scene 0) and the prefabs the "Prefabs" bundle holds.
using UnityEngine;

public static class Scenes
{
	public const string Menu = "MainMenu";

	/// Every mission scene MainMenu loads by name.
	public static readonly string[] Missions = {
		"Level_00_Scene",
		"Level_01_001_Scene", "Level_01_002_Scene", "Level_01_003_Scene", "Level_01_004_Scene",
		"Level_02_001_Scene", "Level_02_002_Scene", "Level_02_003_Scene",
		"Level_03_001_Scene", "Level_03_002_Scene", "Level_03_003_Scene",
		"Level_04_001_Scene", "Level_04_002_Scene",
		"Arena_01_Scene"
	};

	static bool registered;

	public static void Register()
	{
		if (registered)
			return;
		registered = true;
		Engine.RegisterScene(Menu, 0, MenuScene.Build);
		for (int i = 0; i < Missions.Length; i++) {
			string name = Missions[i];
			Engine.RegisterScene(name, i + 1, () => MissionScene.Build(name));
		}
		BundlePrefabs.Register();
	}
}
