// The host's part: the bosses at the end of levels 1, 2 and 3 (Boss01 in Level_01_004, Boss02 in Level_02_003, Boss03
// in Level_03_003) with the scene parts their scripts look up, from compact lists; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class MissionBosses
{
	static Vector3 V(float x, float z)
	{
		return new Vector3(x, 0, z);
	}

	/// Boss03's fight is laid out where its script puts the ship and its minions (x 120..215, z 470..500, y 60):
	/// the checkpoints go up there too, on a plateau.
	static readonly Vector3 Plateau = new Vector3(160, 60, 0);

	public static void Describe(MissionScene.Mission m, string sceneName)
	{
		if (sceneName == "Level_03_003_Scene")
			m.checkPoints = new Vector3[] { Plateau + V(0, 430), Plateau + V(0, 450), Plateau + V(-20, 440) };
	}

	public static void Build(string sceneName, GameObject player)
	{
		// The layer settings: bullets pass the boss hitters (the flame's reach, the lava, the player's BossHitter), and
		// the flame's reach passes checkpoints.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bullet"), LayerMask.NameToLayer("Boss01Hitter"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Boss01Hitter"), LayerMask.NameToLayer("CheckPoint"));
		if (sceneName == "Level_01_004_Scene")
			BuildBoss01();
		if (sceneName == "Level_02_003_Scene")
			BuildBoss02();
		if (sceneName == "Level_03_003_Scene")
			BuildBoss03(player);
	}

	static void Activate(int checkPoint, params string[] objectives)
	{
		CheckPoint cp = GameObject.Find("CheckPoints/CheckPoint" + checkPoint.ToString("00")).GetComponent<CheckPoint>();
		List<string> names = new List<string>(cp.activateObjectives);
		names.AddRange(objectives);
		cp.activateObjectives = names.ToArray();
	}

	// ---- Boss01: the flamethrower ----

	/// Mines on the way (the pool Boss01 clears at its death) and the boss coming down its path; its kill is objective
	/// 02_04_02.
	static void BuildBoss01()
	{
		MissionVehicles.BuildSpawnPoint("SpawnPoints/Mines", new MissionVehicles.SpawnSpec { prefab = "Mine", at = V(8, 50), count = 3, triggerZ = 15 });
		MissionVehicles.BuildSpawnPoint("SpawnPoints/Boss", new MissionVehicles.SpawnSpec { prefabObject = Boss01(), at = V(0, 96),
			objective = "objective02_04_02", triggerZ = 15,
			// It walks from the second waypoint on and stops where the path turns back (a waypoint further than the
			// one before it), at the waypoint after that.
			path = new Vector3[] { V(0, 96), V(0, 92), V(0, 86), V(0, 80), V(0, 81), V(0, 74) } });
		Activate(1, "objective02_04_02");
	}

	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// The boss body: tall collider (the lock-on aims at its middle), body, animations, on the Soldier layer.
	static T Boss<T>(string name, float hp, string model) where T : Spawnable
	{
		GameObject go = BundlePrefabs.Prefab(name, typeof(CapsuleCollider), typeof(Rigidbody), typeof(Animation));
		go.layer = LayerMask.NameToLayer("Soldier");
		MissionEnemies.StandTall(go.GetComponent<CapsuleCollider>(), 1f);
		BundlePrefabs.Part(go, model, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material();
		T boss = go.AddComponent<T>();
		boss.hp = hp;
		boss.score = 1000f;
		boss.spawnSounds = new AudioClip[0];
		boss.spawnCount = 1;
		return boss;
	}

	static GameObject Prefab(string name, params System.Type[] components)
	{
		GameObject go;
		if (!prefabs.TryGetValue(name, out go) || go == null)
			prefabs[name] = go = BundlePrefabs.Prefab(name, components);
		return go;
	}

	static GameObject Boss01()
	{
		GameObject go;
		if (prefabs.TryGetValue("Boss01", out go) && go != null)
			return go;
		Boss01 boss = Boss<Boss01>("Boss01", 200f, "boss_flamethrower");
		boss.killedAnimations = new string[] { "Flame_death_01" };
		// The flame: particles in the right hand, and its reach in front of the boss, on the layer the player's
		// BossHitter (Boss01HitHandler) answers to.
		GameObject hand = BundlePrefabs.Part(boss.gameObject, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/"
			+ "Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/p_flamethrower_01", typeof(ParticleSystem));
		GameObject flame = BundlePrefabs.Part(hand, "flame_reach", typeof(BoxCollider));
		flame.layer = LayerMask.NameToLayer("Boss01Hitter");
		BoxCollider reach = flame.GetComponent<BoxCollider>();
		reach.isTrigger = true;
		reach.center = new Vector3(0, 1, 5);
		reach.size = new Vector3(3, 2, 8);
		boss.secondWeaponGameObject = MissionVehicles.GrenadeThrower();
		boss.messageIcon = Prefab("icon_boss01", typeof(UISprite));
		boss.smokeTorch = Prefab("p_smoke_torch_01", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
		// The HP bar: its icon, the heat bar (its fill, and "Overheated"), the lost-HP bar.
		GameObject bar = Prefab("BossHPBar01", typeof(UISprite));
		BundlePrefabs.Part(bar, "Icon", typeof(UISprite));
		BundlePrefabs.Part(bar, "OtherBar/Fill", typeof(UISprite));
		BundlePrefabs.Part(bar, "OtherBar/Overheated", typeof(UISprite));
		BundlePrefabs.Part(bar, "OtherBar", typeof(UISprite));
		BundlePrefabs.Part(bar, "LostBar", typeof(UISprite));
		boss.hpBar = bar;
		prefabs["Boss01"] = boss.gameObject;
		return boss.gameObject;
	}

	// ---- Boss02: the minigunner in the lava camp ----

	/// The lava vents Boss02 lights at random (their fire, the corners' glow, and the hot ground on the Boss01Hitter
	/// layer), the wall that closes the boss area until its death, and the boss; its kill is objective 03_03_02.
	static readonly Vector3[] Vents = { V(0, 60), V(-8, 80), V(8, 80), V(0, 96) };

	static void BuildBoss02()
	{
		for (int i = 0; i < Vents.Length; i++) {
			string n = (i + 1).ToString("00");
			GameObject fire = SceneBuilder.At("Buildings/Props_Lattice_01/p_lava_fire_" + n);
			fire.transform.position = Vents[i];
			SceneBuilder.Add<ParticleSystem>(fire).loop = true;
			fire.layer = LayerMask.NameToLayer("Boss01Hitter");
			BoxCollider hot = SceneBuilder.Add<BoxCollider>(fire);
			hot.isTrigger = true;
			hot.size = new Vector3(3, 2, 3);
			hot.center = new Vector3(0, 1, 0);
			GameObject corner = SceneBuilder.At("Buildings/Props_Lattice_01/props_lava_02/corner_" + n);
			corner.transform.position = Vents[i] + new Vector3(0, 0, 2);
			SceneBuilder.Add<ParticleSystem>(corner).loop = true;
		}
		GameObject wall = SceneBuilder.At("Collider_group/Collider_boss/Collider_Boss");
		wall.transform.position = V(0, 110);
		SceneBuilder.Add<BoxCollider>(wall).size = new Vector3(40, 6, 1);
		MissionVehicles.BuildSpawnPoint("SpawnPoints/Boss", new MissionVehicles.SpawnSpec { prefabObject = Boss02(), at = V(0, 100),
			objective = "objective03_03_02", triggerZ = 15 });
		Activate(1, "objective03_03_02");
	}

	static GameObject Boss02()
	{
		GameObject go;
		if (prefabs.TryGetValue("Boss02", out go) && go != null)
			return go;
		Boss02 boss = Boss<Boss02>("Boss02", 100f, "boss_blackman_01");
		boss.killedAnimations = new string[] { "hero_minigun_death_01" };
		// The minigun in the right hand, firing along the boss's facing.
		GameObject gun = BundlePrefabs.Part(boss.gameObject, "mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/"
			+ "mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand/Weapons_Minigun_01", typeof(Weapon));
		gun.transform.localPosition = new Vector3(0, 1.2f, 0);
		Weapon w = gun.GetComponent<Weapon>();
		w.bullet = MissionVehicles.Weapon("Minigun", Bullet.BulletType.NORMAL, 0.1f, 25f, 1f, 1f).GetComponent<Weapon>().bullet;
		w.delayOnFire = 0.1f;
		w.bulletPoolCount = 40;
		w.emptySound = MissionVehicles.Clip("weapon_empty_01");
		boss.messageIcon = Prefab("icon_boss02", typeof(UISprite));
		boss.smokeTorch = Prefab("p_smoke_torch_01", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
		// The HP bar: its icon and the lost-HP bar.
		GameObject bar = Prefab("BossHPBar02", typeof(UISprite));
		BundlePrefabs.Part(bar, "Icon", typeof(UISprite));
		BundlePrefabs.Part(bar, "LostBar", typeof(UISprite));
		boss.hpBar = bar;
		prefabs["Boss02"] = boss.gameObject;
		return boss.gameObject;
	}

	// ---- Boss03: the gun ship, fought from the sentry gun ----

	/// The plateau, the sentry gun at the second checkpoint, the end checkpoint (CheckPoint_sentrygun_end, which the
	/// boss's wreck sets off; the hero comes back out at its spawn position) and the ship coming in from the right.
	static void BuildBoss03(GameObject hero)
	{
		GameObject ground = SceneBuilder.At("Terrain_plateau");
		ground.layer = LayerMask.NameToLayer("Terrain");
		BoxCollider box = SceneBuilder.Add<BoxCollider>(ground);
		box.size = new Vector3(140, 1, 160);
		box.center = Plateau + new Vector3(0, -0.5f, 450);
		// Sectors of 75 units of z (SectorManager) as far as the plateau reaches, in order.
		for (int i = 0; i < 8; i++)
			SceneBuilder.Add<SectorHandler>("Sectors/Sector" + i.ToString("00")).isActive = true;

		GameObject sentry = MissionVehicles.BuildPlayerVehicle(new MissionVehicles.VehicleSpec { type = "Sentry", at = Plateau + V(0, 455) });
		GameObject.Find("CheckPoints/CheckPoint02").GetComponent<CheckPoint>().playerGameObject = sentry;
		Activate(2, "objective06_01_02");
		GameObject end = GameObject.Find("CheckPoints/CheckPoint03");
		end.name = "CheckPoint_sentrygun_end";
		CheckPoint cp = end.GetComponent<CheckPoint>();
		cp.playerGameObject = hero;
		cp.spawnPosition = SceneBuilder.Under(end, "SpawnPosition");
		cp.spawnPosition.transform.position = Plateau + V(-3, 452);

		GameObject ship = SceneBuilder.At("Boss03");
		ship.SetActive(false);
		ship.transform.position = new Vector3(200, 60.4f, 482);
		// The hull is not a target (its hp falls with its guns); only the guns are on the Soldier layer.
		BoxCollider hull = SceneBuilder.Add<BoxCollider>(ship);
		hull.size = new Vector3(20, 4, 6);
		hull.center = new Vector3(0, 2, 4);
		SceneBuilder.Add<Rigidbody>(ship).isKinematic = true;
		SceneBuilder.Add<MeshRenderer>(ship);
		Animation doors = SceneBuilder.Add<Animation>(ship);
		GameObject gunPrefab = MissionVehicles.Weapon("ShipGun", Bullet.BulletType.NORMAL, 0.3f, 25f, 1.5f, 2f);
		for (int i = 1; i <= 3; i++) {
			// A gun behind its doors: the gun (a Weapon and a Building with its hp) and the collider that shields it
			// while the doors are shut; its warning lamp.
			GameObject gun = SceneBuilder.Under(ship, "gun_0" + i);
			gun.transform.localPosition = new Vector3(-8 + 4 * i, 2, 0);
			gun.layer = LayerMask.NameToLayer("Soldier");
			BoxCollider g = SceneBuilder.Add<BoxCollider>(gun);
			g.size = new Vector3(2, 4.4f, 3);
			g.center = new Vector3(0, 0.2f, 0);
			Weapon w = SceneBuilder.Add<Weapon>(gun);
			w.bullet = gunPrefab.GetComponent<Weapon>().bullet;
			w.delayOnFire = 0.3f;
			w.bulletPoolCount = 20;
			w.emptySound = MissionVehicles.Clip("weapon_empty_01");
			Building b = SceneBuilder.Add<Building>(gun);
			b.hp = 45f;
			b.objectiveName = "";
			// The muzzle, at the barrel's end in front of the gun and its shield.
			GameObject muzzle = SceneBuilder.Under(gun, "p_muzzle");
			muzzle.transform.localPosition = new Vector3(0, 0, -3.5f);
			SceneBuilder.Add<ParticleSystem>(muzzle);
			GameObject shield = SceneBuilder.Under(gun, "CloseCollider");
			shield.transform.localPosition = new Vector3(0, 0, -2.5f);
			BoxCollider s = SceneBuilder.Add<BoxCollider>(shield);
			s.size = new Vector3(2.5f, 4.4f, 0.5f);
			s.center = new Vector3(0, 0.2f, 0);
			SceneBuilder.Add<ParticleSystem>(SceneBuilder.Under(ship, "p_doorlamp_0" + i));
			SceneBuilder.Add<ParticleSystemRenderer>(SceneBuilder.Under(ship, "p_doorlamp_0" + i));
			SceneBuilder.Add<MeshRenderer>(SceneBuilder.Under(ship, "door_0" + i + "_a"));
			SceneBuilder.Add<MeshRenderer>(SceneBuilder.Under(ship, "door_0" + i + "_b"));
			AnimationClip open = new AnimationClip();
			open.name = "door_0" + i + "_open";
			doors.AddClip(open, open.name);
		}
		foreach (string part in new string[] { "radar", "bossship_reflektor_01", "p_reflektor_01", "p_reflektor_02", "p_waterfoam_01" })
			SceneBuilder.Add<MeshRenderer>(SceneBuilder.Under(ship, part));
		SceneBuilder.Add<MegaCacheOBJ>(SceneBuilder.Under(ship, "destroyed")).gameObject.SetActive(false);

		Boss03 boss = ship.AddComponent<Boss03>();
		// The hull takes the shots that miss the guns; its hp falls to 0 when the last gun is down.
		boss.hp = 5000f;
		boss.score = 3000f;
		boss.spawnSounds = new AudioClip[0];
		boss.minionPrefab = MissionVehicles.Prefab("EnemyBoat");
		boss.messageIcon = Prefab("icon_boss03", typeof(UISprite));
		// The HP bar: the ship's name and the three guns' bars (each with its fill).
		GameObject bar = Prefab("BossHPBar03", typeof(UISprite));
		BundlePrefabs.Part(bar, "Name", typeof(UISprite));
		for (int i = 1; i <= 3; i++)
			BundlePrefabs.Part(bar, "Turret" + i + "HP/Fill", typeof(UISprite));
		for (int i = 1; i <= 3; i++)
			BundlePrefabs.Part(bar, "Turret" + i + "HP", typeof(UISprite));
		boss.hpBar = bar;
		ship.SetActive(true);
	}
}
