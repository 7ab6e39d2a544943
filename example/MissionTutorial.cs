// The host's part: Level_00_Scene's tutorial (TutorialManager with its screen wipe, camera, ground, waves and
// triggers) from compact lists, with only the objects and inspector values the scripts look up; art is blank.
using UnityEngine;

public static class MissionTutorial
{
	/// Where TutorialManager puts the player (phase 1); the tutorial's own ground lies around it.
	static readonly Vector3 Spot = new Vector3(204, 20, 220);

	/// The waves under Tutorial with the trigger each holds: wave, trigger, objective it reports, place from Spot
	/// (x, z). Wave_01 shows from the start; TutorialManager shows the others step by step and hides the ones done.
	static readonly string[][] Waves = {
		new string[] { "Wave_01_Move", "MarkedPlace", "objective01_tutorial01", "0", "12" },
		new string[] { "Wave_02_Move_Down", "MarkedPlace", "objective01_tutorial02", "0", "-4" },
		new string[] { "Wave_03_Kill_Soldier_Single", "", "", "", "" },
		new string[] { "Wave_04_Pick_Up_Shotgun", "Shotgun", "objective01_tutorial04", "6", "4" },
		new string[] { "Wave_05_Kill_Soldier_Group", "", "", "", "" },
		new string[] { "Wave_06_Pick_Up_RPG", "RPG", "objective01_tutorial06", "-6", "4" },
		new string[] { "Wave_07_Destroy_Jeep_RPG", "", "", "", "" }
	};

	/// Only the tutorial level's first checkpoint starts the tutorial (TutorialManager.init).
	public static void Build(MissionScene.Mission m)
	{
		if (m.objective != "objective01_tutorial01")
			return;
		// TutorialManager.init reads the first checkpoint still active once the player is loaded at the first one.
		SceneBuilder.At("CheckPoints/CheckPoint02").GetComponent<CheckPoint>().activateObjectives = new string[] { m.objective };
		GameObject tutorial = SceneBuilder.At("Tutorial");
		tutorial.AddComponent<ScreenWipe>();
		TutorialManager manager = tutorial.AddComponent<TutorialManager>();
		manager.startTime = 1f;
		SceneBuilder.Add<MeshRenderer>("Tutorial/BG");

		// Off until the tutorial fades to it.
		Camera cam = SceneBuilder.Add<Camera>("Tutorial Camera");
		cam.enabled = false;

		GameObject ground = SceneBuilder.At("TutorialGround");
		ground.layer = LayerMask.NameToLayer("Terrain");
		ground.transform.position = Spot;
		BoxCollider box = SceneBuilder.Add<BoxCollider>(ground);
		box.size = new Vector3(60, 1, 60);
		box.center = new Vector3(0, -0.5f, 0);

		for (int i = 0; i < Waves.Length; i++) {
			string[] w = Waves[i];
			GameObject wave = SceneBuilder.At("Tutorial/" + w[0]);
			// Waves wait inactive before their parts are added, so their triggers don't report on the way.
			if (i > 0)
				wave.SetActive(false);
			if (w[1] == "")
				continue;
			GameObject go = SceneBuilder.Under(wave, w[1]);
			go.transform.position = Spot + new Vector3(float.Parse(w[3]), 0, float.Parse(w[4]));
			BoxCollider trigger = go.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(6, 2, 2);
			trigger.center = new Vector3(0, 1.5f, 0);
			go.AddComponent<TutorialTrigger>().objectiveName = w[2];
		}
	}
}
