// The host's part: what a mission on foot fights, from compact lists: soldiers from the pool emitted by a SpawnPoint
// when the player walks into its trigger, buildings (Destroyable) and props (NonFunctionalObject) that can be shot.
using System.Collections.Generic;
using UnityEngine;

public static class MissionEnemies
{
	/// A SpawnPoint: its name under "Enemies", the prefab it pools (see Soldiers), how many it emits, where, the
	/// objective its kills count toward ("" for none), and the z where the player's walk sets it off.
	public class Spawn
	{
		public string name, prefab, objective;
		public int count;
		public Vector3 at;
		public float triggerZ;
	}

	/// A Building under "Buildings": its name, where, its hp, score, loot and the objective its destruction counts toward.
	public class Target
	{
		public string name, objective;
		public Vector3 at;
		public float hp, score;
		public LootHandler.DropType drop;
	}

	/// Soldier prefabs of the Prefabs bundle: name, ai, hp, score, loot, the weapon (its bullet is <weapon>Bullet),
	/// seconds between shots, bullet damage.
	class SoldierSpec
	{
		public string name, weapon;
		public HumanAI.humanAIDifficult ai;
		public float hp, score, delay, damage;
		public LootHandler.DropType drop;

		public SoldierSpec(string name, HumanAI.humanAIDifficult ai, float hp, float score, LootHandler.DropType drop, string weapon, float delay, float damage)
		{
			this.name = name;
			this.ai = ai;
			this.hp = hp;
			this.score = score;
			this.drop = drop;
			this.weapon = weapon;
			this.delay = delay;
			this.damage = damage;
		}
	}

	static readonly SoldierSpec[] Soldiers = {
		new SoldierSpec("Soldier_Easy_01", HumanAI.humanAIDifficult.EASY, 30f, 100f, LootHandler.DropType.StandardNormalChance, "EnemyGun", 1f, 5f),
		new SoldierSpec("Soldier_Arena_01", HumanAI.humanAIDifficult.ARENA, 30f, 100f, LootHandler.DropType.StandardNormalChance, "EnemyGun", 1f, 5f)
	};

	/// The missions on foot of level 1 (parts 1..3): objectives "objective02_0N" (reach the last checkpoint),
	/// "..._kill" and "..._destroy" from the level's objectives file.
	public static void Describe(MissionScene.Mission m, string[] parts)
	{
		if (parts.Length != 3 || parts[0] != "Level" || parts[1] != "01" || int.Parse(parts[2]) > 3)
			return;
		string kill = m.objective + "_kill", destroy = m.objective + "_destroy";
		m.startObjectives = new string[] { m.objective, kill };
		m.checkPointObjectives = new string[][] { null, new string[] { destroy } };
		m.spawns.Add(new Spawn { name = "SpawnPoint01", prefab = "Soldier_Easy_01", objective = kill, count = 3,
			at = new Vector3(0, 0, 55), triggerZ = 30 });
		m.targets.Add(new Target { name = "Bunker01", objective = destroy, at = new Vector3(10, 0, 110), hp = 50f, score = 300f,
			drop = LootHandler.DropType.HpRegenLowChance });
		m.props.Add(new Vector3(-8, 0, 45));
	}

	/// A trigger across the way at that z (on the CheckPoint layer, which bullets pass) that makes the spawn point emit
	/// when the player walks in.
	public static void Trigger(string path, float z, float width, SpawnPoint sp)
	{
		GameObject trigger = SceneBuilder.At(path);
		trigger.layer = LayerMask.NameToLayer("CheckPoint");
		trigger.transform.position = new Vector3(0, 0, z);
		BoxCollider box = SceneBuilder.Add<BoxCollider>(trigger);
		box.isTrigger = true;
		box.size = new Vector3(width, 4, 2);
		box.center = new Vector3(0, 2, 0);
		SceneBuilder.Add<SpawnTrigger>(trigger).spawnPoints = new SpawnPoint[] { sp };
	}

	/// Prefabs this scene refers to, kept across loads.
	static Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

	public static void Build(MissionScene.Mission m)
	{
		foreach (Spawn s in m.spawns) {
			GameObject go = SceneBuilder.At("Enemies/" + s.name);
			go.transform.position = s.at;
			SpawnPoint sp = SceneBuilder.Add<SpawnPoint>(go);
			sp.spawnObject = SoldierPrefab(System.Array.Find(Soldiers, x => x.name == s.prefab));
			sp.spawnCount = s.count;
			sp.spawnRange = 4f;
			sp.minDispersion = 2f;
			sp.objectiveName = s.objective;

			Trigger("Enemies/" + s.name + "_Trigger", s.triggerZ, 200f, sp);
		}
		foreach (Target t in m.targets) {
			GameObject go = SceneBuilder.At("Buildings/" + t.name);
			go.transform.position = t.at;
			BoxCollider box = SceneBuilder.Add<BoxCollider>(go);
			box.size = new Vector3(6, 4, 6);
			box.center = new Vector3(0, 2, 0);
			SceneBuilder.Add<MeshRenderer>(go);
			// Building.Awake finds its wreck ("destroyed", hidden till then) and what stays ("static").
			SceneBuilder.Add<MeshRenderer>("Buildings/" + t.name + "/destroyed");
			SceneBuilder.At("Buildings/" + t.name + "/static").SetActive(false);
			Building b = go.AddComponent<Building>();
			b.hp = t.hp;
			b.score = t.score;
			b.dropType = t.drop;
			b.objectiveName = t.objective;
			b.onHitHandlers = new GameObject[] { HitEffect() };
		}
		for (int i = 0; i < m.props.Count; i++) {
			GameObject go = SceneBuilder.At("Props/Crates" + (i + 1).ToString("00"));
			go.layer = LayerMask.NameToLayer("NonFunctional");
			go.transform.position = m.props[i];
			BoxCollider box = SceneBuilder.Add<BoxCollider>(go);
			box.size = new Vector3(3, 2, 3);
			box.center = new Vector3(0, 1, 0);
			SceneBuilder.Add<MeshRenderer>(go);
			SceneBuilder.Add<NonFunctionalObject>(go).onHitHandlers = new GameObject[] { HitEffect() };
		}
	}

	/// The soldier prefab of that name (the arena's MobileTriggerHandler pools it).
	public static GameObject Soldier(string name)
	{
		return SoldierPrefab(System.Array.Find(Soldiers, x => x.name == name));
	}

	/// A standing target's collider: tall, as the lock-on expects (Player.FindTarget aims at the middle of what stands
	/// over 2 above the player's feet, and below anything whose middle is lower, into the ground).
	public static void StandTall(CapsuleCollider capsule, float radius)
	{
		capsule.center = new Vector3(0, 2.2f, 0);
		capsule.height = 4.4f;
		capsule.radius = radius;
	}

	/// A soldier: Soldier with its animations, a tall collider and body on the Soldier layer, the model's weapon child
	/// (named after the weapon, shown by Soldier.Start) and the weapon it fires.
	static GameObject SoldierPrefab(SoldierSpec spec)
	{
		GameObject soldier;
		if (assets.TryGetValue(spec.name, out soldier) && soldier != null)
			return soldier;
		soldier = BundlePrefabs.Prefab(spec.name, typeof(Animation), typeof(CapsuleCollider), typeof(Rigidbody));
		soldier.layer = LayerMask.NameToLayer("Soldier");
		StandTall(soldier.GetComponent<CapsuleCollider>(), 0.5f);
		// The body first (its renderer flashes on hits), then the weapon model; both fade when killed.
		BundlePrefabs.Part(soldier, "soldier_body", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = Placeholder("soldier_01");
		GameObject model = BundlePrefabs.Part(soldier, spec.weapon + "_model", typeof(MeshRenderer));
		model.GetComponent<MeshRenderer>().sharedMaterial = Placeholder("weapon_01");
		model.SetActive(false);
		Soldier s = soldier.AddComponent<Soldier>();
		s.weaponGameObject = EnemyWeapon(spec);
		s.aiDifficult = spec.ai;
		s.hp = spec.hp;
		s.score = spec.score;
		s.dropType = spec.drop;
		s.spawnSounds = new AudioClip[0];
		s.hitAnimations = new string[] { "hero_hit_01" };
		s.killedAnimations = new string[] { "hero_death_01" };
		s.spawnCount = 10;
		assets[spec.name] = soldier;
		return soldier;
	}

	static GameObject EnemyWeapon(SoldierSpec spec)
	{
		GameObject weapon;
		if (assets.TryGetValue(spec.weapon, out weapon) && weapon != null)
			return weapon;
		GameObject bullet = BundlePrefabs.Prefab(spec.weapon + "Bullet", typeof(Bullet), typeof(SphereCollider), typeof(Rigidbody));
		bullet.layer = LayerMask.NameToLayer("Bullet");
		Bullet b = bullet.GetComponent<Bullet>();
		b.speed = 30f;
		b.lifeCycle = 1f;
		b.damage = spec.damage;
		bullet.GetComponent<SphereCollider>().isTrigger = true;
		bullet.GetComponent<SphereCollider>().radius = 0.3f;
		bullet.GetComponent<Rigidbody>().isKinematic = true;
		bullet.GetComponent<Rigidbody>().useGravity = false;
		weapon = BundlePrefabs.Prefab(spec.weapon, typeof(Weapon));
		Weapon w = weapon.GetComponent<Weapon>();
		w.bullet = bullet;
		w.anim_name_prefix = "gun";
		w.delayOnFire = spec.delay;
		w.ownerTeam = Teams.TeamB;
		w.bulletPoolCount = 30;
		assets[spec.weapon] = weapon;
		return weapon;
	}

	static Material Placeholder(string name)
	{
		Material m = new Material();
		m.name = name;
		return m;
	}

	/// The spark a hit plays (OnHitHandler emits on it and its first child).
	static GameObject HitEffect()
	{
		GameObject fx;
		if (assets.TryGetValue("p_hit_sparks_01", out fx) && fx != null)
			return fx;
		fx = BundlePrefabs.Prefab("p_hit_sparks_01", typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(OnHitHandler));
		fx.GetComponent<ParticleSystem>().loop = false;
		BundlePrefabs.Part(fx, "sparks", typeof(ParticleSystem)).GetComponent<ParticleSystem>().loop = false;
		fx.GetComponent<OnHitHandler>().hitSounds = new AudioClip[0];
		assets["p_hit_sparks_01"] = fx;
		return fx;
	}
}

/// The scene's wiring (in Unity an editor-set trigger): the player walking in makes its SpawnPoints emit, once.
public class SpawnTrigger : MonoBehaviour
{
	public SpawnPoint[] spawnPoints;

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Player>() == null)
			return;
		foreach (SpawnPoint sp in spawnPoints)
			if (sp != null)
				sp.spawn();
		gameObject.SetActive(false);
	}
}
