// The host's part: the enemies, vehicles and moving parts of the missions (spawn points with their pooled prefabs,
// enemy vehicles on paths, player vehicles handed over at a checkpoint, elevators, loot spawners), per level from
// compact lists; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class MissionVehicles
{
	/// A spawn point: the prefab it pools and spawns, where, how many (spread over spawnRange), the waves, the
	/// objective its kills count toward, its path (waypoints; none: spawned around the point) and the z at which the
	/// player's arrival starts it (the level's trigger box across the way).
	public class SpawnSpec
	{
		public string prefab;
		/// A prefab built elsewhere (the bosses), instead of one of Prefab's by name.
		public GameObject prefabObject;
		public Vector3 at;
		public int count = 1;
		public int waves = 1;
		public string objective = "";
		public Vector3[] path;
		public bool loop = true;
		/// Index of a waypoint that holds the walker until stopObjective is done.
		public int stopAt = -1;
		public string stopObjective;
		public float triggerZ;
	}

	/// A player vehicle taken over at a checkpoint (1-based index): its type, where it waits, its path.
	public class VehicleSpec
	{
		public string type;
		public int checkPoint;
		public Vector3 at;
		public Vector3[] path;
		/// Index of a waypoint that holds the vehicle (from the one before it) until stopObjective is done.
		public int stopAt = -1;
		public string stopObjective;
	}

	public class Level
	{
		public SpawnSpec[] spawns = new SpawnSpec[0];
		public VehicleSpec[] vehicles = new VehicleSpec[0];
		/// Loot spawners: position, drop type, delay.
		public object[][] loot = new object[0][];
		/// Elevator01 (a lift cabin at that height, started by a spawn point) and Elevator02 (a lift that runs
		/// when the checkpoint with that index is reached).
		public float elevator01 = -1f, elevator02At = -1f;
		public int elevator02CheckPoint;
		public Vector3 elevatorAt;
		/// Bunkers with a turret (a Building with a weapon and the BUILDING ai).
		public Vector3[] turrets = new Vector3[0];
		/// Objectives each checkpoint puts on the HUD besides the mission's own (index 0 is the first checkpoint).
		public string[][] activate = new string[0][];
		/// A water surface kept ahead of the camera (CameraFollower).
		public bool water;
		/// Checkpoint positions, where they differ from MissionScene's.
		public Vector3[] checkPoints;
	}

	static Vector3 V(float x, float z)
	{
		return new Vector3(x, 0, z);
	}

	public static readonly Dictionary<string, Level> Levels = new Dictionary<string, Level> {
		// The jeep: kamikazes and mines on foot, then the jeep at the second checkpoint, held at a stop point until
		// the enemy jeep is destroyed, with a helicopter overhead.
		{ "Level_02_001_Scene", new Level {
			spawns = new SpawnSpec[] {
				new SpawnSpec { prefab = "Kamikaze", at = V(0, 40), count = 3, objective = "objective03_01_02", triggerZ = 20 },
				new SpawnSpec { prefab = "Mine", at = V(0, 60), triggerZ = 20 },
				new SpawnSpec { prefab = "EnemyJeep", at = V(0, 140), path = new Vector3[] { V(0, 140), V(0, 125), V(-4, 110), V(-4, 95) },
					loop = false, objective = "objective03_01_03", triggerZ = 86 },
				new SpawnSpec { prefab = "Helicopter", at = new Vector3(20, 10, 130), triggerZ = 86 }
			},
			activate = new string[][] { new string[] { "objective03_01_02" }, new string[] { "objective03_01_03" } },
			vehicles = new VehicleSpec[] {
				new VehicleSpec { type = "Jeep", checkPoint = 2, at = V(8, 80), path = new Vector3[] { V(8, 80), V(4, 100), V(0, 130), V(0, 170) },
					stopAt = 2, stopObjective = "objective03_01_03" }
			}
		} },
		// The turret: an animal, a loot spawner and a lift on foot, then the sentry gun at the last checkpoint (only
		// Boss03 takes the hero off a sentry gun, so the part ends where he takes it).
		{ "Level_02_002_Scene", new Level {
			checkPoints = new Vector3[] { V(0, 10), V(0, 40), V(0, 80) },
			spawns = new SpawnSpec[] {
				new SpawnSpec { prefab = "Chicken", at = V(2, 30), triggerZ = 15 },
				new SpawnSpec { prefab = "Elevator01", at = V(0, 50), triggerZ = 50 },
				new SpawnSpec { prefab = "Helicopter", at = new Vector3(0, 10, 120), objective = "objective03_02_02", triggerZ = 70 }
			},
			activate = new string[][] { new string[0], new string[] { "objective03_02_02" } },
			vehicles = new VehicleSpec[] { new VehicleSpec { type = "Sentry", checkPoint = 3, at = V(0, 84) } },
			loot = new object[][] { new object[] { V(-3, 20), LootHandler.DropType.HpRegenLowChance, 2f } },
			elevator01 = 4f, elevatorAt = V(0, 50)
		} },
		// The boat along the river against enemy boats.
		{ "Level_03_001_Scene", new Level {
			spawns = new SpawnSpec[] {
				new SpawnSpec { prefab = "EnemyBoat", at = V(-4, 150), objective = "objective04_01_02",
					path = new Vector3[] { V(-4, 150), V(-4, 130), V(0, 110), V(4, 130), V(4, 150), V(0, 170) }, triggerZ = 70 }
			},
			activate = new string[][] { new string[0], new string[] { "objective04_01_02" } },
			water = true,
			vehicles = new VehicleSpec[] { new VehicleSpec { type = "Boat", checkPoint = 2, at = V(-8, 80),
				path = new Vector3[] { V(-8, 78), V(-8, 80), V(-2, 90), V(0, 100), V(0, 130), V(0, 160), V(0, 200), V(0, 240), V(0, 280) } } }
		} },
		// On foot: soldiers walking their path, two waves of grenadiers (the second from the freed first), and a
		// bunker whose turret fires at the player.
		{ "Level_04_001_Scene", new Level {
			spawns = new SpawnSpec[] {
				new SpawnSpec { prefab = "Grenadier", at = V(-6, 50), count = 2, triggerZ = 20,
					path = new Vector3[] { V(-6, 50), V(-6, 60), V(6, 60), V(6, 50) } },
				new SpawnSpec { prefab = "Grenadier", at = V(0, 45), count = 2, waves = 2, objective = "objective05_01_02", triggerZ = 20 },
				// Further on, an ambush from the same pool: the soldiers freed by then come back.
				new SpawnSpec { prefab = "Grenadier", at = V(0, 120), count = 2, triggerZ = 95 }
			},
			turrets = new Vector3[] { V(2, 135) },
			activate = new string[][] { new string[] { "objective05_01_02" }, new string[] { "objective05_01_03" } }
		} },
		// The sled down the slope against snowjets, with the lift at the start of the run.
		{ "Level_03_002_Scene", new Level {
			spawns = new SpawnSpec[] {
				new SpawnSpec { prefab = "Snowjet", at = V(-4, 150), objective = "objective04_02_02",
					path = new Vector3[] { V(-4, 150), V(-4, 130), V(0, 110), V(4, 130), V(4, 150), V(0, 170) }, triggerZ = 70 }
			},
			activate = new string[][] { new string[0], new string[] { "objective04_02_02" } },
			vehicles = new VehicleSpec[] { new VehicleSpec { type = "Sled", checkPoint = 2, at = V(-8, 80),
				path = new Vector3[] { V(-8, 78), V(-8, 80), V(-2, 90), V(0, 100), V(0, 130), V(0, 160), V(0, 200), V(0, 240), V(0, 280) } } },
			elevator02At = 3f, elevator02CheckPoint = 2, elevatorAt = V(0, 80)
		} }
	};

	/// The level's own checkpoint positions, if it has them.
	public static void Describe(MissionScene.Mission m, string sceneName)
	{
		Level level;
		if (Levels.TryGetValue(sceneName, out level) && level.checkPoints != null)
			m.checkPoints = level.checkPoints;
	}

	/// Adds the level's parts (if it has any) after the player and the checkpoints are built.
	public static void Build(string sceneName, GameObject player)
	{
		Level level;
		if (!Levels.TryGetValue(sceneName, out level))
			return;
		for (int i = 0; i < level.spawns.Length; i++)
			BuildSpawnPoint("SpawnPoints/SpawnPoint" + i.ToString("00"), level.spawns[i]);
		foreach (VehicleSpec v in level.vehicles) {
			GameObject vehicle = BuildPlayerVehicle(v);
			CheckPoint cp = GameObject.Find("CheckPoints/CheckPoint" + v.checkPoint.ToString("00")).GetComponent<CheckPoint>();
			cp.playerGameObject = vehicle;
			cp.setHP = 0f;
		}
		for (int i = 0; i < level.turrets.Length; i++)
			BuildTurret("Buildings/Turret" + (i + 1).ToString("00"), level.turrets[i], "objective05_01_03");
		for (int i = 0; i < level.activate.Length; i++) {
			CheckPoint cp = GameObject.Find("CheckPoints/CheckPoint" + (i + 1).ToString("00")).GetComponent<CheckPoint>();
			List<string> names = new List<string>(cp.activateObjectives);
			names.AddRange(level.activate[i]);
			cp.activateObjectives = names.ToArray();
		}
		for (int i = 0; i < level.loot.Length; i++) {
			LootSpawner spawner = SceneBuilder.Add<LootSpawner>("LootSpawners/LootSpawner" + i);
			spawner.transform.position = (Vector3)level.loot[i][0];
			spawner.dropType = (LootHandler.DropType)level.loot[i][1];
			spawner.delay = (float)level.loot[i][2];
		}
		if (level.elevator01 >= 0f)
			BuildElevator01(level.elevatorAt, level.elevator01);
		if (level.elevator02At >= 0f)
			BuildElevator02(level.elevatorAt, level.elevator02At, level.elevator02CheckPoint);
		if (level.water)
			SceneBuilder.Add<MeshRenderer>("Water").gameObject.AddComponent<CameraFollower>();
	}

	// ---- spawn points ----

	public static SpawnPoint BuildSpawnPoint(string path, SpawnSpec s)
	{
		GameObject go = SceneBuilder.At(path);
		go.transform.position = s.at;
		SpawnPoint sp = SceneBuilder.Add<SpawnPoint>(go);
		sp.spawnObject = s.prefabObject != null ? s.prefabObject : Prefab(s.prefab);
		sp.spawnCount = s.count;
		sp.waveCount = s.waves;
		sp.spawnRange = 3f;
		sp.minDispersion = 1.5f;
		sp.objectiveName = s.objective;
		if (s.path != null) {
			Path p = SceneBuilder.Add<Path>(go);
			p.infinity = s.loop;
			for (int i = 0; i < s.path.Length; i++) {
				GameObject wp = SceneBuilder.Under(go, "WayPoint" + i.ToString("00"));
				wp.transform.position = s.path[i];
				if (i == s.stopAt)
					SceneBuilder.Add<StopWayPoint>(wp).objectiveName = s.stopObjective;
			}
		}
		MissionEnemies.Trigger("SpawnTriggers/" + go.name, s.triggerZ, 40f, sp);
		return sp;
	}

	// ---- prefabs: enemies and their weapons ----

	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static GameObject Prefab(string name)
	{
		GameObject go;
		if (prefabs.TryGetValue(name, out go) && go != null)
			return go;
		switch (name) {
		case "Kamikaze": go = Kamikaze(); break;
		case "Mine": go = Mine(); break;
		case "EnemyJeep": go = EnemyJeep(); break;
		case "EnemyBoat": go = PathVehicle<Boat>(name, HumanAI.humanAIDifficult.BOAT_EASY); break;
		case "Snowjet": go = PathVehicle<Snowjet>(name, HumanAI.humanAIDifficult.SNOWJET_EASY); break;
		case "Helicopter": go = Helicopter(); break;
		case "Chicken": go = Chicken(); break;
		case "Grenadier": go = Grenadier(); break;
		case "Elevator01":
			go = BundlePrefabs.Prefab(name, typeof(Elevator01));
			go.GetComponent<Elevator01>().spawnSounds = new AudioClip[0];
			break;
		}
		prefabs[name] = go;
		return go;
	}

	/// An enemy body: the Spawnable, a collider the bullets hit, animations, on the Soldier layer.
	static T Enemy<T>(string name, float hp, float score, System.Type collider) where T : Spawnable
	{
		GameObject go = BundlePrefabs.Prefab(name, collider, typeof(Animation), typeof(T));
		go.layer = LayerMask.NameToLayer("Soldier");
		T s = go.GetComponent<T>();
		s.hp = hp;
		s.score = score;
		s.spawnSounds = new AudioClip[0];
		s.spawnCount = 5;
		s.destroyedSound = Clip(name + "_destroyed_01");
		return s;
	}

	static GameObject Kamikaze()
	{
		Kamikaze k = Enemy<Kamikaze>("Kamikaze", 20f, 50f, typeof(CapsuleCollider));
		MissionEnemies.StandTall(k.GetComponent<CapsuleCollider>(), 0.5f);
		k.gameObject.AddComponent<Rigidbody>();
		k.weaponGameObject = Weapon("KamikazeBomb", Bullet.BulletType.AREA, 0f, 0f, 0.2f, 2f);
		k.aiDifficult = HumanAI.humanAIDifficult.KAMIKAZE_EASY;
		k.hitAnimations = new string[] { "kamikaze_hit_01" };
		k.killedAnimations = new string[] { "kamikaze_death_01" };
		return k.gameObject;
	}

	static GameObject Mine()
	{
		Mine m = Enemy<Mine>("Mine", 1f, 0f, typeof(BoxCollider));
		m.weaponGameObject = Weapon("MineBomb", Bullet.BulletType.AREA, 0f, 0f, 0.2f, 2f);
		m.aiDifficult = HumanAI.humanAIDifficult.MINE_EASY;
		return m.gameObject;
	}

	/// The parts every enemy vehicle has: gun, wreck (a Mega Cache playback) and the static remains.
	static T VehicleBody<T>(string name, HumanAI.humanAIDifficult ai, float hp, System.Type wreck) where T : Vehicle
	{
		T v = Enemy<T>(name, hp, 200f, typeof(BoxCollider));
		// Tall enough that the player's lock-on aims at its middle (Player.FindTarget aims low at anything lower).
		BoxCollider box = v.GetComponent<BoxCollider>();
		box.size = new Vector3(2.5f, 4.4f, 4.5f);
		box.center = new Vector3(0, 2.2f, 0);
		v.weaponGameObject = Weapon(name + "Gun", Bullet.BulletType.NORMAL, 0.5f, 40f, 1f, 5f);
		v.weaponPosition = new Vector3(0, 2, 0);
		v.aiDifficult = ai;
		v.hitAnimations = new string[0];
		v.dropType = LootHandler.DropType.Nothing;
		BundlePrefabs.Part(v.gameObject, "body", typeof(MeshRenderer));
		BundlePrefabs.Part(v.gameObject, "destroyed", wreck).SetActive(false);
		BundlePrefabs.Part(v.gameObject, "static", typeof(MeshRenderer)).SetActive(false);
		return v;
	}

	static GameObject EnemyJeep()
	{
		Automobil a = VehicleBody<Automobil>("EnemyJeep", HumanAI.humanAIDifficult.EASY, 60f, typeof(MegaCacheOBJ));
		Rigidbody body = a.gameObject.AddComponent<Rigidbody>();
		body.mass = 1000f;
		a.speed = 4f;
		a.thrust = 4000f;
		string[] wheels = { "wheel_fl", "wheel_fr", "wheel_rl", "wheel_rr" };
		Vector3[] at = { new Vector3(-1, 0.4f, 1.5f), new Vector3(1, 0.4f, 1.5f), new Vector3(-1, 0.4f, -1.5f), new Vector3(1, 0.4f, -1.5f) };
		a.wheels = new GameObject[wheels.Length];
		for (int i = 0; i < wheels.Length; i++) {
			a.wheels[i] = BundlePrefabs.Part(a.gameObject, wheels[i], typeof(WheelCollider));
			a.wheels[i].transform.localPosition = at[i];
			a.wheels[i].GetComponent<WheelCollider>().radius = 0.4f;
		}
		a.mFl = a.wheels[0];
		a.mFr = a.wheels[1];
		return a.gameObject;
	}

	static GameObject PathVehicle<T>(string name, HumanAI.humanAIDifficult ai) where T : Vehicle
	{
		return VehicleBody<T>(name, ai, 60f, typeof(MegaCacheOBJ)).gameObject;
	}

	static GameObject Helicopter()
	{
		Helicopter h = VehicleBody<Helicopter>("Helicopter", HumanAI.humanAIDifficult.HELICOPTER_EASY, 80f, typeof(Animator));
		h.speed = 4f;
		return h.gameObject;
	}

	/// A soldier with a gun and grenades (SecondWeapon); the model's gun child is named after the weapon (Soldier.Start
	/// shows it). Tall, like the vehicles, so the player's lock-on aims at its middle.
	static GameObject Grenadier()
	{
		Soldier s = Enemy<Soldier>("Grenadier", 10f, 100f, typeof(CapsuleCollider));
		MissionEnemies.StandTall(s.GetComponent<CapsuleCollider>(), 0.5f);
		s.gameObject.AddComponent<Rigidbody>();
		s.weaponGameObject = Weapon("GrenadierGun", Bullet.BulletType.NORMAL, 1f, 30f, 1f, 2f);
		s.spawnCount = 6;
		// The model's gun, with a material (the death fade tints the children's materials).
		GameObject model = BundlePrefabs.Part(s.gameObject, "GrenadierGun_model", typeof(MeshRenderer));
		model.GetComponent<MeshRenderer>().sharedMaterial = new Material();
		model.SetActive(false);
		s.aiDifficult = HumanAI.humanAIDifficult.EASY;
		s.hitAnimations = new string[] { "hero_hit_01" };
		s.killedAnimations = new string[] { "hero_death_01" };
		s.rollSound = Clip("hero_roll_01");
		s.dropType = LootHandler.DropType.Nothing;
		s.secondWeaponGameObject = GrenadeThrower();
		return s.gameObject;
	}

	/// The grenade: thrown with force (SecondWeapon), it goes off when its time is up (TIMED) into an area blast.
	public static GameObject GrenadeThrower()
	{
		GameObject thrower;
		if (prefabs.TryGetValue("GrenadeThrower", out thrower) && thrower != null)
			return thrower;
		GameObject blast = Weapon("GrenadeBlast", Bullet.BulletType.AREA, 0f, 0f, 0.2f, 2f).GetComponent<Weapon>().bullet;
		GameObject grenade = BundlePrefabs.Prefab("Grenade", typeof(Bullet), typeof(SphereCollider), typeof(Rigidbody));
		grenade.layer = LayerMask.NameToLayer("Bullet");
		Bullet b = grenade.GetComponent<Bullet>();
		b.bulletType = Bullet.BulletType.TIMED;
		b.lifeCycle = 1.5f;
		b.explosionBullet = blast;
		// A solid body that lands (its time, not a touch, sets it off).
		grenade.GetComponent<SphereCollider>().radius = 0.2f;
		thrower = BundlePrefabs.Prefab("GrenadeThrower", typeof(SecondWeapon));
		SecondWeapon w = thrower.GetComponent<SecondWeapon>();
		w.bullet = grenade;
		w.delayOnFire = 4f;
		w.bulletPoolCount = 6;
		prefabs["GrenadeThrower"] = thrower;
		return thrower;
	}

	/// A bunker with a turret: the weapon and its ai are read by Building.Awake, so they are set before it wakes.
	static void BuildTurret(string path, Vector3 at, string objective)
	{
		GameObject go = SceneBuilder.At(path);
		go.SetActive(false);
		go.transform.position = at;
		BoxCollider box = SceneBuilder.Add<BoxCollider>(go);
		box.size = new Vector3(5, 4.4f, 5);
		box.center = new Vector3(0, 2.2f, 0);
		go.layer = LayerMask.NameToLayer("Soldier");
		SceneBuilder.Add<MeshRenderer>(go);
		SceneBuilder.Add<MeshRenderer>(path + "/destroyed");
		SceneBuilder.At(path + "/static").SetActive(false);
		Building b = go.AddComponent<Building>();
		b.weaponGameObject = Weapon("TurretGun", Bullet.BulletType.NORMAL, 0.5f, 40f, 1f, 5f);
		b.weaponPosition = new Vector3(0, 3, 0);
		b.aiDifficult = HumanAI.humanAIDifficult.BUILDING;
		b.hp = 60f;
		b.score = 300f;
		b.objectiveName = objective;
		go.SetActive(true);
	}

	static GameObject Chicken()
	{
		Animal a = Enemy<Animal>("Chicken", 12f, 10f, typeof(CapsuleCollider));
		MissionEnemies.StandTall(a.GetComponent<CapsuleCollider>(), 0.5f);
		a.hitAnimations = new string[] { "animals_chicken_hit_01" };
		a.killedAnimations = new string[] { "animals_chicken_death_01" };
		return a.gameObject;
	}

	/// A weapon prefab with its pooled bullet: type, seconds between shots, speed, life, damage.
	public static GameObject Weapon(string name, Bullet.BulletType type, float delay, float speed, float life, float damage)
	{
		GameObject bullet = BundlePrefabs.Prefab(name + "Bullet", typeof(Bullet), typeof(SphereCollider), typeof(Rigidbody));
		bullet.layer = LayerMask.NameToLayer("Bullet");
		Bullet b = bullet.GetComponent<Bullet>();
		b.bulletType = type;
		b.speed = speed;
		b.lifeCycle = life;
		b.damage = damage;
		SphereCollider sphere = bullet.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = type == Bullet.BulletType.AREA ? 4f : 0.3f;
		Rigidbody body = bullet.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		GameObject weapon = BundlePrefabs.Prefab(name, typeof(Weapon));
		Weapon w = weapon.GetComponent<Weapon>();
		w.bullet = bullet;
		w.delayOnFire = delay;
		w.bulletPoolCount = 20;
		w.anim_name_prefix = "gun";
		w.emptySound = Clip("weapon_empty_01");
		return weapon;
	}

	/// A player's weapon: as above, with the HUD icon (a tappable sprite whose first child shows the ammo).
	static GameObject PlayerWeapon(string name, float delay, float damage)
	{
		GameObject weapon;
		if (prefabs.TryGetValue(name, out weapon) && weapon != null)
			return weapon;
		weapon = Weapon(name, Bullet.BulletType.NORMAL, delay, 60f, 0.6f, damage);
		GameObject icon = BundlePrefabs.Prefab("icon_" + name, typeof(UISprite), typeof(BoxCollider));
		BundlePrefabs.Part(icon, "Label", typeof(UILabel));
		weapon.GetComponent<Weapon>().icon = icon;
		weapon.GetComponent<Weapon>().ownerTeam = Teams.TeamA;
		prefabs[name] = weapon;
		return weapon;
	}

	static GameObject AdditionalRPG()
	{
		GameObject weapon;
		if (prefabs.TryGetValue("VehicleRPG", out weapon) && weapon != null)
			return weapon;
		GameObject bullet = Weapon("VehicleRPG", Bullet.BulletType.NORMAL, 2f, 40f, 1f, 100f).GetComponent<Weapon>().bullet;
		weapon = BundlePrefabs.Prefab("VehicleRPG", typeof(AdditionalWeapon));
		AdditionalWeapon w = weapon.GetComponent<AdditionalWeapon>();
		w.bullet = bullet;
		w.delayOnFire = 2f;
		w.bulletPoolCount = 5;
		prefabs["VehicleRPG"] = weapon;
		return weapon;
	}

	public static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	// ---- player vehicles ----

	/// The jeep (VehiclePlayer on wheels along its path), the boat (BoatPlayer along its spline), the sled
	/// (SlideVehiclePlayer) and the sentry gun (SentryPlayer with its "BeforeTurret" cover); each with its gun,
	/// the exit point and the target arrow.
	public static GameObject BuildPlayerVehicle(VehicleSpec v)
	{
		GameObject go = SceneBuilder.At(v.type);
		go.transform.position = v.at;
		SceneBuilder.Add<Animation>(go);
		PlayerHandler handler = SceneBuilder.Add<PlayerHandler>(go);
		handler.weapons = new GameObject[] { PlayerWeapon(v.type + "Gun", 0.15f, 15f) };
		Player player;
		if (v.type == "Sentry") {
			BoxCollider box = SceneBuilder.Add<BoxCollider>(go);
			box.size = new Vector3(2, 2, 2);
			box.center = new Vector3(0, 1, 0);
			SceneBuilder.Add<MeshRenderer>(v.type + "/BeforeTurret");
			player = SceneBuilder.Add<SentryPlayer>(go);
		} else {
			// The vehicles' controls include the RPG button (AdditionalRPG), which fires this.
			handler.additionalWeapon = AdditionalRPG();
			BoxCollider box = SceneBuilder.Add<BoxCollider>(go);
			box.size = new Vector3(2.5f, 3f, 4.5f);
			box.center = new Vector3(0, 1.5f, 0);
			if (v.type == "Boat") {
				// Moved by its path, not by physics: a kinematic body, so that it sets off the triggers it crosses.
				SceneBuilder.Add<Rigidbody>(go).isKinematic = true;
				player = SceneBuilder.Add<BoatPlayer>(go);
			} else {
				Rigidbody body = SceneBuilder.Add<Rigidbody>(go);
				body.mass = 4000f;
				VehiclePlayer vp = v.type == "Sled" ? SceneBuilder.Add<SlideVehiclePlayer>(go) : SceneBuilder.Add<VehiclePlayer>(go);
				string[] wheels = { "wheel_fl", "wheel_fr", "wheel_rl", "wheel_rr" };
				Vector3[] at = { new Vector3(-1, 0.4f, 1.5f), new Vector3(1, 0.4f, 1.5f), new Vector3(-1, 0.4f, -1.5f), new Vector3(1, 0.4f, -1.5f) };
				vp.wheels = new GameObject[wheels.Length];
				for (int i = 0; i < wheels.Length; i++) {
					vp.wheels[i] = SceneBuilder.At(v.type + "/" + wheels[i]);
					vp.wheels[i].transform.localPosition = at[i];
					SceneBuilder.Add<WheelCollider>(vp.wheels[i]).radius = 0.4f;
				}
				player = vp;
			}
			// The jeep brakes at the end of its path; the boat's and sled's splines keep the default (looping).
			GameObject path = SceneBuilder.At(v.type + "Path");
			SceneBuilder.Add<Path>(path).infinity = v.type != "Jeep";
			for (int i = 0; i < v.path.Length; i++) {
				GameObject wp = SceneBuilder.Under(path, "WayPoint" + i.ToString("00"));
				wp.transform.position = v.path[i];
				if (i == v.stopAt)
					SceneBuilder.Add<StopWayPoint>(wp).objectiveName = v.stopObjective;
			}
			player.pathObject = path;
		}
		player.weaponPosition = new Vector3(0, 2f, 0);
		player.speeches = new AudioClip[] { Clip("hero_speech_01") };
		SceneBuilder.At(v.type + "/ExitPoint").transform.localPosition = new Vector3(-2, 0, 0);
		SceneBuilder.Add<MeshRenderer>(v.type + "/p_redarrow_01");
		SceneBuilder.Add<MeshRenderer>(v.type + "/p_redarrow_01/glow");
		return go;
	}

	// ---- elevators ----

	/// Elevator01: the lift building whose animation raises the cabin (here it stands at that height), the door
	/// colliders, and the pooled Elevator01 a spawn point takes into use when the player steps in.
	static void BuildElevator01(Vector3 at, float height)
	{
		GameObject lift = SceneBuilder.At("Buildings_Elevator_01");
		lift.transform.position = at;
		Animation anim = SceneBuilder.Add<Animation>(lift);
		anim.playAutomatically = false;
		AnimationClip clip = new AnimationClip();
		clip.name = "elevator_01_up";
		anim.clip = clip;
		SceneBuilder.At("Buildings_Elevator_01/lift").transform.localPosition = new Vector3(0, height, 0);
		SceneBuilder.Add<BoxCollider>("Buildings_Elevator_01/lift/FrontDoorCollider").gameObject.SetActive(false);
		SceneBuilder.Add<BoxCollider>("Buildings_Elevator_01/lift/BackDoorCollider");
	}

	/// Elevator02: the loot camp lift, switched on (its animation plays by itself) when that checkpoint is reached.
	static void BuildElevator02(Vector3 at, float height, int checkPoint)
	{
		GameObject go = SceneBuilder.At("Elevator02");
		go.transform.position = at;
		AnimationClip clip = new AnimationClip();
		clip.name = "lootcamp_lift_up";
		SceneBuilder.Add<Animation>(go).clip = clip;
		SceneBuilder.Add<Elevator02>(go);
		SceneBuilder.At("Elevator02/lootcamp_lift").transform.localPosition = new Vector3(0, height, 0);
		go.SetActive(false);
		GameObject.Find("CheckPoints/CheckPoint" + checkPoint.ToString("00")).GetComponent<CheckPoint>().colliderObject = go;
	}
}
