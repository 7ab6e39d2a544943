// The host's part, from compact lists with only the objects and inspector values the scripts look up (art is blank):
// every mission's checkpoint guides, and Level_00_Scene's intro, tutorial (TutorialManager with its screen wipe,
// camera, ground, waves, triggers and targets), ambush cut scene, fuel tank and background scenery.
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
		new string[] { "Wave_03_Kill_Soldier_Single", "", "", "0", "12" },
		new string[] { "Wave_04_Pick_Up_Shotgun", "Shotgun", "objective01_tutorial04", "6", "-8" },
		new string[] { "Wave_05_Kill_Soldier_Group", "", "", "0", "14" },
		new string[] { "Wave_06_Pick_Up_RPG", "RPG", "objective01_tutorial06", "-6", "-8" },
		new string[] { "Wave_07_Destroy_Jeep_RPG", "", "", "0", "16" }
	};

	/// What the waves spawn (at the wave's place, when it shows and the player is in the area): wave, the copy's name
	/// (its pool), how many, and the objective its TutorialTrigger reports when it dies, or a hint's text.
	static readonly string[][] Spawns = {
		new string[] { "Wave_02_Move_Down", "Hint_Move_Down", "1", "Pull the left stick down\\nto walk back." },
		new string[] { "Wave_03_Kill_Soldier_Single", "Soldier_Tutorial_Single", "1", "objective01_tutorial03" },
		new string[] { "Wave_05_Kill_Soldier_Group", "Soldier_Tutorial_Group", "3", "objective01_tutorial05" },
		new string[] { "Wave_07_Destroy_Jeep_RPG", "Jeep_Tutorial", "1", "objective01_tutorial07" }
	};

	/// Waypoints of each checkpoint's Guide, from the checkpoint before (0) to this one (1).
	static readonly float[] GuideSteps = { 0f, 0.25f, 0.5f, 0.75f, 1f };

	/// Before the checkpoints get their scripts (CheckPoint.Awake looks for its "Guide"): in the tutorial level the
	/// second checkpoint, where the intro hands over, lies just beside the first; each checkpoint after the first has
	/// a Guide whose waypoints lead from the checkpoint before, and the GuideIndicator runs along it with its trail.
	public static void Prepare(MissionScene.Mission m)
	{
		if (m.objective == "objective01_tutorial01") {
			// A fuel tank on the way, past the ambush's trigger: it stops the hero till he shoots it or walks round it.
			m.checkPoints[1] = m.checkPoints[0] + new Vector3(0, 0, 4);
			m.targets.Add(new MissionEnemies.Target { name = "FuelTank01", objective = "", at = new Vector3(0, 0, 40), hp = 20f, score = 50f,
				drop = LootHandler.DropType.Nothing });
		}
		// CheckPointHandler takes the checkpoints in child order.
		for (int i = 0; i < m.checkPoints.Length; i++)
			SceneBuilder.At("CheckPoints/CheckPoint" + (i + 1).ToString("00"));
		SceneBuilder.Add<TrailRenderer>("CheckPoints/GuideIndicator/Trail");
		for (int i = 1; i < m.checkPoints.Length; i++) {
			string guide = "CheckPoints/CheckPoint" + (i + 1).ToString("00") + "/Guide";
			Vector3 from = m.checkPoints[i - 1] - m.checkPoints[i];
			for (int k = 0; k < GuideSteps.Length; k++)
				SceneBuilder.At(guide + "/WayPoint" + (k + 1).ToString("00")).transform.localPosition = from * (1f - GuideSteps[k]) + new Vector3(0, 0.5f, 0);
			SceneBuilder.Add<Guide>(guide);
		}
	}

	/// The tutorial level: its scenery, intro, tutorial and ambush (other missions keep their own parts, and their
	/// seeded tests their random draws: the wind victims draw numbers as they bend).
	public static void Build(MissionScene.Mission m)
	{
		if (m.objective != "objective01_tutorial01")
			return;
		BuildBackground(m);
		BuildTutorial(m);
	}

	/// Only the tutorial level's start checkpoint starts the tutorial (TutorialManager.init).
	static void BuildTutorial(MissionScene.Mission m)
	{
		BuildIntro(m);
		BuildAmbush(new Vector3(0, 0, 100), 30f);
		Building tank = SceneBuilder.At("Buildings/FuelTank01").GetComponent<Building>();
		tank.onExplosionHandlers = new GameObject[] { Explosion() };
		tank.explosionScale = 1f;
		GameObject tutorial = SceneBuilder.At("Tutorial");
		tutorial.AddComponent<ScreenWipe>();
		TutorialManager manager = tutorial.AddComponent<TutorialManager>();
		// Starts once the intro has handed over.
		manager.startTime = 4f;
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
			wave.transform.position = Spot + new Vector3(float.Parse(w[3]), 0, float.Parse(w[4]));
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

		// Templates wait here, inactive; the spawn points pool copies of them.
		GameObject templates = SceneBuilder.At("Tutorial/Templates");
		templates.SetActive(false);
		foreach (string[] s in Spawns) {
			GameObject wave = SceneBuilder.At("Tutorial/" + s[0]);
			GameObject template;
			if (s[1].StartsWith("Hint")) {
				template = Hint(templates, s[3]);
			} else {
				template = s[1].StartsWith("Jeep") ? Jeep(templates) : Copy(MissionEnemies.Soldier("Soldier_Easy_01"), templates);
				// Targets to practise on: they hardly move or shoot.
				if (template.GetComponent<Soldier>() != null)
					template.GetComponent<Soldier>().aiDifficult = HumanAI.humanAIDifficult.DUMMY;
				TutorialTrigger t = template.AddComponent<TutorialTrigger>();
				t.objectiveName = s[3];
				t.spawnableTrigger = true;
			}
			template.name = s[1];

			GameObject point = SceneBuilder.Under(wave, "SpawnPoint");
			point.transform.position = wave.transform.position;
			SpawnPoint sp = point.AddComponent<SpawnPoint>();
			sp.spawnObject = template;
			sp.spawnCount = int.Parse(s[2]);
			sp.spawnRange = 3f;
			sp.minDispersion = 1.5f;
			sp.objectiveName = "";
			// The player stands in the tutorial's area when the wave shows, so this sets the spawn off at once.
			GameObject area = SceneBuilder.Under(wave, "Area");
			area.transform.position = Spot;
			BoxCollider zone = area.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.size = new Vector3(60, 4, 60);
			zone.center = new Vector3(0, 2, 0);
			area.AddComponent<SpawnTrigger>().spawnPoints = new SpawnPoint[] { sp };
		}
	}

	// ---- the background: sectors of trees bent by the wind, moving props, sounds ----

	/// Trees in each sector (SectorManager shows the player's sector and its neighbours): x and z within the sector.
	static readonly float[][] Trees = { new float[] { -12, 20 }, new float[] { 14, 45 }, new float[] { -20, 60 } };

	/// Wind zones: a steady directional wind and a gust circling its start (WindZoneAnimator).
	static readonly string[][] WindZones = { new string[] { "WindZones/Breeze", "DIRECTIONAL", "0", "0" }, new string[] { "WindZones/Gust", "POINT", "0", "40" } };

	static void BuildBackground(MissionScene.Mission m)
	{
		SceneBuilder.At("WindPoint").transform.position = new Vector3(1000, -1000, 1000);
		Mesh treeMesh = new Mesh();
		treeMesh.name = "tree_01";
		treeMesh.vertices = new Vector3[] { new Vector3(-2, 0, -2), new Vector3(2, 8, 2) };
		for (int sector = 0; sector < 4; sector++)
			for (int i = 0; i < Trees.Length; i++) {
				GameObject tree = SceneBuilder.At("Sectors/Sector" + sector.ToString("00") + "/Tree" + (i + 1).ToString("00"));
				tree.tag = "Tree";
				tree.transform.position = new Vector3(Trees[i][0], 0, sector * 75 + Trees[i][1]);
				tree.AddComponent<MeshFilter>().sharedMesh = treeMesh;
				tree.AddComponent<MeshRenderer>().material = new Material();
				tree.AddComponent<WindZoneVictim>();
				// The mesh is pooled by name (MeshPoolHandler), one set for every tree.
				MeshPoolable pooled = tree.AddComponent<MeshPoolable>();
				pooled.mesh = treeMesh;
				pooled.poolCount = 4;
			}
		foreach (string[] w in WindZones) {
			GameObject zone = SceneBuilder.At(w[0]);
			zone.transform.position = new Vector3(float.Parse(w[2]), 0, float.Parse(w[3]));
			WindZoneAC ac = zone.AddComponent<WindZoneAC>();
			ac.type = (WindZoneAC.WindZoneType)System.Enum.Parse(typeof(WindZoneAC.WindZoneType), w[1]);
			ac.radius = w[1] == "POINT" ? 40f : 10f;
			if (w[1] == "POINT")
				zone.AddComponent<WindZoneAnimator>();
		}
		// A radar dish turns; a pile of tin cans rattles when it lands.
		GameObject radar = SceneBuilder.At("Props/Radar");
		radar.transform.position = new Vector3(-15, 0, 35);
		SceneBuilder.Add<MeshRenderer>(radar);
		SceneBuilder.Add<RotateObject>(radar).Rotation = new Vector3(0, 90, 0);
		GameObject cans = SceneBuilder.At("Props/TinCans");
		cans.transform.position = new Vector3(5, 3, 25);
		SceneBuilder.Add<BoxCollider>(cans).size = new Vector3(1, 1, 1);
		cans.AddComponent<Rigidbody>();
		foreach (string clip in new string[] { "konzerv1", "konzerv2" }) {
			AudioSource source = cans.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = Clip(clip, 30f);
		}
		cans.AddComponent<CollisionSoundPlayer>();
		// The level's ambient loop, from the sound manager's stored effects (World plays it by name).
		World world = GameObject.Find("World").GetComponent<World>();
		world.AmbientSFXName = "ambient_wind_01";
		if (!SoundManager.Instance.storedSFXs.Exists(c => c.name == world.AmbientSFXName))
			SoundManager.Instance.storedSFXs.Add(Clip(world.AmbientSFXName, 10f));
	}

	static AudioClip Clip(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	/// The level opens with the intro: the first checkpoint's player is a CinematicPlayer that plays its animation
	/// and after spawnDelay triggers the second checkpoint, just beside it, which hands over to the hero with his ammo
	/// and the tutorial's first objective (TutorialManager.init reads that checkpoint: the first still active).
	static void BuildIntro(MissionScene.Mission m)
	{
		CheckPoint first = SceneBuilder.At("CheckPoints/CheckPoint01").GetComponent<CheckPoint>();
		CheckPoint second = SceneBuilder.At("CheckPoints/CheckPoint02").GetComponent<CheckPoint>();
		second.playerGameObject = first.playerGameObject;
		second.bulletCounts = first.bulletCounts;
		second.setHP = first.setHP;
		second.activateObjectives = first.activateObjectives;
		second.flowText = false;
		first.activateObjectives = new string[0];

		GameObject intro = SceneBuilder.At("Player01_Intro");
		intro.transform.position = second.transform.position;
		// The intro animation outlasts spawnDelay: when it ends the intro hides (CinematicPlayer.LateUpdate).
		AnimationClip clip = new AnimationClip();
		clip.name = "intro_01";
		clip.length = 4f;
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.animationClips = new AnimationClip[] { clip };
		SceneBuilder.Add<Animator>(intro).runtimeAnimatorController = controller;
		SceneBuilder.Add<PlayerHandler>(intro).weapons = new GameObject[0];
		// No ExitPoint: the hero takes over where the intro stands, with control (HumanPlayer.activatePlayer).
		SceneBuilder.Add<MeshRenderer>("Player01_Intro/Player01_start");
		GameObject cam = SceneBuilder.At("Player01_Intro/playerCamera");
		cam.transform.localPosition = new Vector3(0, 6, -10);
		SceneBuilder.Add<Camera>(cam).enabled = false;
		SceneBuilder.Add<Animator>(cam).enabled = false;
		CinematicPlayer cinematic = SceneBuilder.Add<CinematicPlayer>(intro);
		cinematic.spawnDelay = 3f;
		cinematic.playerCamera = cam;
		first.playerGameObject = intro;
	}

	/// Past the tutorial: soldiers that a SpawnPoint emits with a slow-motion cut scene focused on them, when the
	/// player walks over triggerZ.
	static void BuildAmbush(Vector3 at, float triggerZ)
	{
		GameObject go = SceneBuilder.At("Enemies/Ambush");
		go.transform.position = at;
		SpawnPoint sp = go.AddComponent<SpawnPoint>();
		sp.spawnObject = MissionEnemies.Soldier("Soldier_Easy_01");
		sp.spawnCount = 2;
		sp.spawnRange = 4f;
		sp.minDispersion = 2f;
		sp.objectiveName = "";
		sp.cutSceneType = CutSceneHandler.CutSceneType.SLOW_MOTION_FOCUS;
		MissionEnemies.Trigger("Enemies/Ambush_Trigger", triggerZ, 200f, sp);
	}

	/// A scene copy of a prefab under parent (inactive there, so its scripts wait).
	static GameObject Copy(GameObject prefab, GameObject parent)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		return go;
	}

	/// The blast: a pooled effect that shakes the camera and plays its bang a moment after it goes off.
	static GameObject Explosion()
	{
		if (explosion != null)
			return explosion;
		explosion = BundlePrefabs.Prefab("p_explosion_01", typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(OnExplosionHandler));
		explosion.GetComponent<ParticleSystem>().loop = false;
		ShakeTimer shake = explosion.AddComponent<ShakeTimer>();
		shake.playTime = 0.1f;
		shake.shakeOnDestroyValue = 1f;
		AudioTimer_ bang = explosion.AddComponent<AudioTimer_>();
		bang.playTime = 0.2f;
		bang.audioClip = Clip("explosion_01", 1f);
		return explosion;
	}

	static GameObject explosion;

	/// A hint: a MessageSpawner that shows its speech bubble with the hero's icon when the pool hands it out.
	static GameObject Hint(GameObject parent, string text)
	{
		MessageSpawner hint = SceneBuilder.Under(parent, "Hint").AddComponent<MessageSpawner>();
		hint.message = text;
		hint.length = 4f;
		hint.spawnSounds = new AudioClip[0];
		if (icon == null)
			icon = BundlePrefabs.Prefab("icon_hero_speech", typeof(UISprite));
		hint.messageIcon = icon;
		return hint.gameObject;
	}

	static GameObject icon;

	/// The jeep to destroy: an Automobil that stands (no path) with its front wheels, the soldiers' gun and a wreck
	/// that plays before it goes back to the pool.
	static GameObject Jeep(GameObject parent)
	{
		GameObject go = SceneBuilder.Under(parent, "Jeep");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(3, 4.4f, 5);
		box.center = new Vector3(0, 2.2f, 0);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<Animation>();
		go.AddComponent<MeshRenderer>();
		GameObject wreck = SceneBuilder.Under(go, "destroyed");
		wreck.AddComponent<MegaCacheOBJ>().framecount = 25;
		wreck.SetActive(false);
		Automobil a = go.AddComponent<Automobil>();
		a.mFl = SceneBuilder.Under(go, "wheel_fl");
		a.mFr = SceneBuilder.Under(go, "wheel_fr");
		a.mFl.AddComponent<WheelCollider>();
		a.mFr.AddComponent<WheelCollider>();
		a.wheels = new GameObject[0];
		a.weaponGameObject = MissionEnemies.Soldier("Soldier_Easy_01").GetComponent<Soldier>().weaponGameObject;
		a.aiDifficult = HumanAI.humanAIDifficult.DUMMY;
		a.hp = 80f;
		a.score = 500f;
		a.spawnSounds = new AudioClip[0];
		a.spawnCount = 2;
		a.onExplosionHandlers = new GameObject[] { Explosion() };
		a.explosionScale = 1f;
		return go;
	}
}
