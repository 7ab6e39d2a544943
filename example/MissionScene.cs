// The host's part: the mission scenes, one builder for every mission name, from path lists with only the objects, components and inspector values the level scripts look up; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class MissionScene
{
	const string UI = "UI Root/";
	const string Panel = UI + "Panel/";

	/// The UI is laid out for this height; UI Root scales it to 2 world units, as NGUI does.
	const int UIHeight = 720;

	/// What differs between missions. The tutorial, arena, vehicle and boss builders add their parts here.
	public class Mission
	{
		/// The scene's save key (WorldProperty.SceneName): MainMenu unlocks the next part by "<key>_Completed".
		public string sceneName;
		/// Prefabs/Objectives/<objectiveFile>.xml in the Prefabs bundle.
		public string objectiveFile;
		/// Shown from the start and completed at the last checkpoint; none in the arena (waves come from the XML).
		public string objective;
		public WorldProperty.WorldType worldType = WorldProperty.WorldType.Normal;
		/// Checkpoint positions along the level (z grows forward); the player starts at the first.
		public Vector3[] checkPoints = { new Vector3(0, 0, 10), new Vector3(0, 0, 80), new Vector3(0, 0, 150) };
		/// Objectives the first checkpoint shows (null: just objective), and those each later checkpoint adds.
		public string[] startObjectives;
		public string[][] checkPointObjectives = new string[0][];
		/// Enemies, buildings and props (MissionEnemies).
		public List<MissionEnemies.Spawn> spawns = new List<MissionEnemies.Spawn>();
		public List<MissionEnemies.Target> targets = new List<MissionEnemies.Target>();
		public List<Vector3> props = new List<Vector3>();
	}

	/// Level_LL_PPP_Scene: objectives file Level_LL_PPP, objective "objective{LL+1}_{PPP}" (Level_01_001 gives
	/// objective02_01); Level_00_Scene is the tutorial, Arena_01_Scene has one checkpoint and waves.
	public static Mission Describe(string sceneName)
	{
		Mission m = new Mission();
		m.objectiveFile = sceneName.Replace("_Scene", "");
		string[] parts = m.objectiveFile.Split('_');
		// Level_00 saves as Level00, then the parts in menu order as Level2, Level3, ... (MainMenu.manageLevels).
		int index = System.Array.IndexOf(Scenes.Missions, sceneName);
		m.sceneName = index == 0 ? "Level00" : (parts[0] == "Arena" ? "Arena" : "Level" + (index + 1));
		if (parts[0] == "Arena") {
			m.worldType = WorldProperty.WorldType.Arena;
			m.checkPoints = new Vector3[] { new Vector3(0, 0, 10) };
		} else if (parts.Length == 2) {
			m.objective = "objective01_tutorial01";
		} else {
			m.objective = "objective" + (int.Parse(parts[1]) + 1).ToString("00") + "_" + int.Parse(parts[2]).ToString("00");
		}
		MissionEnemies.Describe(m, parts);
		MissionVehicles.Describe(m, sceneName);
		MissionBosses.Describe(m, sceneName);
		return m;
	}

	/// Difficulty multipliers (HP, damage, score) for Easy, Normal, Hard, Brutal and Custom (the arena's start).
	static readonly float[][] Multipliers = {
		new float[] { 0.8f, 0.6f, 0.8f },
		new float[] { 1f, 1f, 1f },
		new float[] { 1.3f, 1.5f, 1.5f },
		new float[] { 1.6f, 2f, 2f },
		new float[] { 1f, 1f, 1f }
	};

	/// The human player's weapons in slot order (the tutorial's icons: 1 is the RPG, 2 the shotgun): name (its bullet
	/// is <name>Bullet), animation prefix (hero_<prefix>_idle_01, icon_<prefix>), seconds between shots, bullet speed,
	/// bullet life, damage.
	class WeaponSpec
	{
		public string name, anim;
		public float delay, speed, life, damage;

		public WeaponSpec(string name, string anim, float delay, float speed, float life, float damage)
		{
			this.name = name;
			this.anim = anim;
			this.delay = delay;
			this.speed = speed;
			this.life = life;
			this.damage = damage;
		}
	}

	static readonly WeaponSpec[] Weapons = {
		new WeaponSpec("Gun", "gun", 0.2f, 60f, 0.5f, 10f),
		new WeaponSpec("RPG", "rpg", 1.5f, 30f, 1f, 100f),
		new WeaponSpec("Shotgun", "shotgun", 0.8f, 50f, 0.3f, 30f)
	};

	/// Ammo set at the first checkpoint per weapon slot (0 keeps the weapon's unlimited -1).
	static readonly int[] StartAmmo = { 0, 5, 20 };

	// ---- the HUD: UI Root/Panel and the menus beside it ----

	static readonly string[] Sprites = {
		Panel + "RightBottomAnchor/Circle", Panel + "LeftBottomAnchor/Circle", Panel + "LeftBottomAnchor/AdditionalRPG/Fill",
		Panel + "LeftBottomAnchor/Start_fadein", Panel + "LeftTopAnchor/HpBarBG", Panel + "LeftTopAnchor/HpBarBG/HpBar",
		Panel + "LeftTopAnchor/HpBarBG/ArmourBar", Panel + "LeftTopAnchor/HpBarBG/HeadType1",
		Panel + "LeftTopAnchor/HpBarBG/HeadType1/head_02", Panel + "LeftTopAnchor/HpBarBG/HeadType1/head_03",
		Panel + "LeftTopAnchor/HpBarBG/HeadType1/head_04", Panel + "LeftTopAnchor/Objectives_prefab/Scaler/checkmark",
		Panel + "MenuBG", Panel + "EnemyIndicator_prefab", Panel + "MessageBG", Panel + "LeftJoy", Panel + "RightJoy",
		UI + "MissionCompleteMenu/Center/MissionComplete", UI + "MissionFailedMenu/Center/MissionFailed",
		UI + "ScoreMenu/Center/TimeProgress", UI + "ScoreMenu/Center/GoldMedal", UI + "ScoreMenu/Center/SilverMedal",
		UI + "ScoreMenu/Center/BronzeMedal", UI + "ScoreMenu/Center/GoldDynamite", UI + "ScoreMenu/Center/SilverDynamite",
		UI + "ScoreMenu/Center/BronzeDynamite"
	};

	static readonly string[] Buttons = {
		Panel + "RightTopAnchor/Pause", Panel + "RightTopAnchor/SkipTutorial", Panel + "LeftBottomAnchor/AdditionalRPG",
		UI + "PauseMenu/Center/Return", UI + "PauseMenu/Center/Restart", UI + "PauseMenu/Center/Exit",
		UI + "GameOverMenu/Center/TryAgain", UI + "GameOverMenu/Center/Restart", UI + "GameOverMenu/Center/Exit",
		UI + "MissionCompleteMenu/Center/FullScreenMCButton", UI + "MissionFailedMenu/Center/FullScreenMFButton",
		UI + "ScoreMenu/Center/ScoreButton"
	};

	/// Labels with their first text.
	static readonly string[][] Labels = {
		new string[] { Panel + "RightTopAnchor/Score", "0" },
		new string[] { Panel + "LeftTopAnchor/Objectives", "" },
		new string[] { Panel + "LeftTopAnchor/Objectives_prefab", "" },
		new string[] { Panel + "MessageBG/Message", "" },
		new string[] { Panel + "MessageBG/CalculateMessage", "" },
		new string[] { UI + "Header_ingame/Top/Background/Credit", "0" },
		new string[] { UI + "Footer/Message", "" },
		new string[] { UI + "3DText", "" },
		new string[] { UI + "MissionFailedMenu/Center/NormalTips", "Tip: tap the chests enemies drop to refill ammo and health." },
		new string[] { UI + "MissionFailedMenu/Center/MineTips", "Tip: mines go off when you walk over them." },
		new string[] { UI + "ScoreMenu/Center/Score", "" },
		new string[] { UI + "ScoreMenu/Center/Credit", "" },
		new string[] { UI + "ScoreMenu/Center/FirstWinBonus", "" }
	};

	static readonly string[] Textures = {
		Panel + "Blood/BloodTopRight", Panel + "Blood/BloodTopLeft", Panel + "Blood/BloodBottomRight", Panel + "Blood/BloodBottomLeft"
	};

	/// GUI particles (particleInGui plays them with their renderers).
	static readonly string[] GuiParticles = {
		UI + "ScoreMenu/Center/TimeProgress/p_gui_sparks_01", UI + "ScoreMenu/Center/GoldDynamite/p_gui_explosion_01",
		UI + "ScoreMenu/Center/SilverDynamite/p_gui_explosion_01", UI + "ScoreMenu/Center/BronzeDynamite/p_gui_explosion_01"
	};

	static readonly string[] Empty = { Panel + "EnemyIndicators", Panel + "LeftBottomAnchor/Circle/p_tutorial_glow_01" };

	/// Switched off once built: menus wait for their state, templates are copied, the tutorial's parts wait for it.
	static readonly string[] Hidden = {
		Panel + "RightTopAnchor/SkipTutorial", Panel + "LeftBottomAnchor/Circle/p_tutorial_glow_01",
		Panel + "LeftBottomAnchor/Start_fadein", Panel + "LeftTopAnchor/HpBarBG/HeadType1/head_02",
		Panel + "LeftTopAnchor/HpBarBG/HeadType1/head_03", Panel + "LeftTopAnchor/HpBarBG/HeadType1/head_04",
		Panel + "LeftTopAnchor/HpBarBG/HeadType1", Panel + "LeftTopAnchor/Objectives_prefab/Scaler/checkmark",
		Panel + "LeftTopAnchor/Objectives_prefab", Panel + "EnemyIndicator_prefab", Panel + "MessageBG",
		UI + "Header_ingame", UI + "Footer/Message", UI + "PauseMenu", UI + "GameOverMenu", UI + "MissionCompleteMenu",
		UI + "MissionFailedMenu/Center/MineTips", UI + "MissionFailedMenu", UI + "ScoreMenu"
	};

	/// Scene assets the scene refers to (weapons, their bullets and icons), kept across loads.
	static Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

	public static void Build(string sceneName)
	{
		// The bundle's prefabs again if an engine reset destroyed them.
		BundlePrefabs.Register();
		Mission m = Describe(sceneName);
		// The project's layer collision settings: bullets and enemies pass through checkpoints (only the player reaches
		// one).
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bullet"), LayerMask.NameToLayer("CheckPoint"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Soldier"), LayerMask.NameToLayer("CheckPoint"));
		BuildWorld(m);
		BuildCamera();
		BuildGround();
		GameObject player = BuildHumanPlayer("Player01", m.checkPoints[0]);
		MissionTutorial.Prepare(m);
		BuildCheckPoints(m, player);
		MissionEnemies.Build(m);
		MissionVehicles.Build(sceneName, player);
		MissionBosses.Build(sceneName, player);
		BuildSectors(4);
		BuildHud();
		MissionTutorial.Build(m);
		MissionArena.Build(m, player);
	}

	static void BuildWorld(Mission m)
	{
		// World first: WorldProperty.Start needs what World.Start sets up.
		World world = SceneBuilder.Add<World>("World");
		world.AmbientSFXName = "";
		WorldProperty p = SceneBuilder.Add<WorldProperty>("World");
		p.SceneName = m.sceneName;
		p.ObjectiveFileName = m.objectiveFile;
		p.worldType = m.worldType;
		p.oneStarTimeLength = 240f;
		p.twoStarTimeLength = 120f;
		p.threeStarTimeLength = 60f;
		p.bronzeCredit = 100;
		p.silverCredit = 150;
		p.goldCredit = 300;
		p.creditDivider = 10f;
		p.firstWinBonus = 500;
		p.easyHPMultiplier = Multipliers[0][0]; p.easyDamageMultiplier = Multipliers[0][1]; p.easyScoreMultiplier = Multipliers[0][2];
		p.normalHPMultiplier = Multipliers[1][0]; p.normalDamageMultiplier = Multipliers[1][1]; p.normalScoreMultiplier = Multipliers[1][2];
		p.hardHPMultiplier = Multipliers[2][0]; p.hardDamageMultiplier = Multipliers[2][1]; p.hardScoreMultiplier = Multipliers[2][2];
		p.brutalHPMultiplier = Multipliers[3][0]; p.brutalDamageMultiplier = Multipliers[3][1]; p.brutalScoreMultiplier = Multipliers[3][2];
		p.customHPMultiplier = Multipliers[4][0]; p.customDamageMultiplier = Multipliers[4][1]; p.customScoreMultiplier = Multipliers[4][2];
		p.headType = "HeadType1";

		// Pooled copies go under Pool (PoolHandler).
		SceneBuilder.At("Pool");
		GameObject light = SceneBuilder.At("Directional_light");
		SceneBuilder.Add<Light>(light);
		light.transform.eulerAngles = new Vector3(50, -30, 0);
	}

	/// The main camera: CameraHandler moves it after the player; its Animator (the intro fly-in, switched off by
	/// the killAnimator event at its end) is off, as after the intro, so cut scenes can play.
	static void BuildCamera()
	{
		GameObject cam = SceneBuilder.At("Main Camera");
		cam.tag = "MainCamera";
		SceneBuilder.Add<Camera>(cam);
		SceneBuilder.Add<Animator>(cam).enabled = false;
		SceneBuilder.Add<CameraManager>(cam);
		SceneBuilder.Add<AudioListener>("Main Camera/Ear");
		cam.transform.position = new Vector3(0, 18, 0);
		cam.transform.eulerAngles = new Vector3(50, 0, 0);
	}

	/// The ground: one box on the Terrain layer under the whole level (players and loot are set onto it by ray).
	static void BuildGround()
	{
		GameObject ground = SceneBuilder.At("Terrain");
		ground.layer = LayerMask.NameToLayer("Terrain");
		BoxCollider box = SceneBuilder.Add<BoxCollider>(ground);
		box.size = new Vector3(200, 1, 320);
		box.center = new Vector3(0, -0.5f, 150);
	}

	/// The hero: HumanPlayer + PlayerHandler with three weapons, a character controller standing on its feet,
	/// the spine the upper body turns with, the exit point and the target arrow.
	static GameObject BuildHumanPlayer(string name, Vector3 position)
	{
		GameObject go = SceneBuilder.At(name);
		go.transform.position = position;
		CharacterController cc = SceneBuilder.Add<CharacterController>(go);
		cc.center = new Vector3(0, 1, 0);
		cc.height = 2f;
		cc.radius = 0.5f;
		SceneBuilder.Add<Animation>(go);
		PlayerHandler handler = SceneBuilder.Add<PlayerHandler>(go);
		handler.weapons = new GameObject[Weapons.Length];
		for (int i = 0; i < Weapons.Length; i++)
			handler.weapons[i] = WeaponPrefab(Weapons[i]);
		handler.forwardSpeed = 8f;
		handler.backwardSpeed = 6f;
		handler.traverseSpeed = 6f;
		HumanPlayer player = SceneBuilder.Add<HumanPlayer>(go);
		player.weaponPosition = new Vector3(0, 1.5f, 0);
		player.hitAnimations = new string[] { "hero_hit_01" };
		player.speeches = new AudioClip[] { Clip("hero_speech_01") };
		SceneBuilder.At(name + "/mixamorig:Hips/mixamorig:Spine");
		SceneBuilder.At(name + "/ExitPoint");
		SceneBuilder.Add<MeshRenderer>(name + "/p_redarrow_01");
		SceneBuilder.Add<MeshRenderer>(name + "/p_redarrow_01/glow");
		return go;
	}

	/// Checkpoints along the level: the first gives the player, its ammo and health and shows the objective;
	/// the last completes it (and the mission).
	static void BuildCheckPoints(Mission m, GameObject player)
	{
		SceneBuilder.Add<CheckPointHandler>("CheckPoints");
		for (int i = 0; i < m.checkPoints.Length; i++) {
			GameObject go = SceneBuilder.At("CheckPoints/CheckPoint" + (i + 1).ToString("00"));
			go.layer = LayerMask.NameToLayer("CheckPoint");
			go.transform.position = m.checkPoints[i];
			BoxCollider box = SceneBuilder.Add<BoxCollider>(go);
			box.isTrigger = true;
			box.size = new Vector3(12, 4, 4);
			box.center = new Vector3(0, 2.5f, 0);
			CheckPoint cp = SceneBuilder.Add<CheckPoint>(go);
			cp.activateObjectives = new string[0];
			// Every checkpoint saves and a TryAgain resumes there, so each sets the health (HP is not saved).
			cp.setHP = 100f;
			if (i == 0) {
				cp.playerGameObject = player;
				cp.bulletCounts = StartAmmo;
				if (m.objective != null)
					cp.activateObjectives = m.startObjectives ?? new string[] { m.objective };
			} else if (i == m.checkPoints.Length - 1) {
				cp.objectiveName = m.objective;
			}
			if (i < m.checkPointObjectives.Length && m.checkPointObjectives[i] != null)
				cp.activateObjectives = m.checkPointObjectives[i];
		}
		GameObject effect = SceneBuilder.At("CheckPoints/ReachedEffect");
		SceneBuilder.Add<ParticleSystem>(effect).loop = false;
		SceneBuilder.Add<ParticleSystemRenderer>(effect);
	}

	/// Sectors of 75 units of z each (SectorManager), built empty.
	static void BuildSectors(int count)
	{
		for (int i = 0; i < count; i++)
			SceneBuilder.Add<SectorHandler>("Sectors/Sector" + i.ToString("00")).isActive = true;
	}

	static void BuildHud()
	{
		GameObject root = SceneBuilder.At("UI Root");
		SceneBuilder.Add<UIRoot>(root).manualHeight = UIHeight;
		root.transform.localScale = Vector3.one * (2f / UIHeight);
		Camera ui = SceneBuilder.Add<Camera>(UI + "Camera");
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		ui.depth = 1f;
		SceneBuilder.Add<UIPanel>(UI + "Panel");
		SceneBuilder.Add<UIPanel>(UI + "ScoreMenu");

		// Anchors at the screen's corners; the sticks' centres are the bottom anchors.
		float w = UIHeight * 16f / 9f / 2f, h = UIHeight / 2f;
		SceneBuilder.At(Panel + "LeftTopAnchor").transform.localPosition = new Vector3(-w, h, 0);
		SceneBuilder.At(Panel + "RightTopAnchor").transform.localPosition = new Vector3(w, h, 0);
		SceneBuilder.At(Panel + "LeftBottomAnchor").transform.localPosition = new Vector3(-w + 150, -h + 150, 0);
		SceneBuilder.At(Panel + "RightBottomAnchor").transform.localPosition = new Vector3(w - 150, -h + 150, 0);

		foreach (string p in Sprites)
			SceneBuilder.Add<UISprite>(p);
		foreach (string p in Buttons)
			SceneBuilder.Button(p);
		foreach (string[] l in Labels)
			SceneBuilder.Label(l[0], l[1]);
		for (int i = 0; i < 10; i++)
			SceneBuilder.Add<UISprite>(UI + "Header_ingame/Top/Background/EnergyBars/Bar" + i);
		foreach (string p in Textures)
			SceneBuilder.Add<UITexture>(p);
		foreach (string p in GuiParticles) {
			SceneBuilder.Add<ParticleSystem>(p).loop = false;
			SceneBuilder.Add<ParticleSystemRenderer>(p);
		}
		foreach (string p in Empty)
			SceneBuilder.At(p);

		SceneBuilder.Add<UISprite>(Panel + "LeftTopAnchor/HpBarBG/HpBar").fillAmount = 1f;
		SceneBuilder.Add<UISprite>(Panel + "LeftTopAnchor/HpBarBG/ArmourBar").fillAmount = 1f;
		SceneBuilder.Add<ObjectiveMessageHandler>(Panel + "LeftTopAnchor/Objectives_prefab");
		SceneBuilder.Add<TweenScale>(Panel + "MessageBG");
		// Only measures the message (its printed size sizes the bubble); never drawn.
		SceneBuilder.Add<UILabel>(Panel + "MessageBG/CalculateMessage").enabled = false;
		SceneBuilder.Add<Text3DHandler>(UI + "3DText");

		foreach (string p in Hidden)
			SceneBuilder.At(p).SetActive(false);
	}

	// ---- scene assets ----

	/// A weapon prefab with its bullet and icon (copied by Player.LoadWeapons and the HUD).
	static GameObject WeaponPrefab(WeaponSpec spec)
	{
		GameObject weapon;
		if (assets.TryGetValue(spec.name, out weapon) && weapon != null)
			return weapon;

		GameObject bullet = BundlePrefabs.Prefab(spec.name + "Bullet", typeof(Bullet), typeof(SphereCollider), typeof(Rigidbody));
		bullet.layer = LayerMask.NameToLayer("Bullet");
		Bullet b = bullet.GetComponent<Bullet>();
		b.bulletType = Bullet.BulletType.NORMAL;
		b.speed = spec.speed;
		b.lifeCycle = spec.life;
		b.damage = spec.damage;
		SphereCollider sphere = bullet.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 0.3f;
		Rigidbody body = bullet.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;

		// The icon: a tappable sprite whose first child shows the ammo count.
		GameObject icon = BundlePrefabs.Prefab("icon_" + spec.anim, typeof(UISprite), typeof(BoxCollider));
		BundlePrefabs.Part(icon, "Label", typeof(UILabel));

		weapon = BundlePrefabs.Prefab(spec.name, typeof(Weapon));
		Weapon w = weapon.GetComponent<Weapon>();
		w.bullet = bullet;
		w.icon = icon;
		w.anim_name_prefix = spec.anim;
		w.delayOnFire = spec.delay;
		w.ownerTeam = Teams.TeamA;
		w.bulletPoolCount = 20;
		w.emptySound = Clip("weapon_empty_01");
		assets[spec.name] = weapon;
		return weapon;
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}
