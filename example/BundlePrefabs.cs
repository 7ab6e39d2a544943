// The host's part: the prefabs of the "Prefabs" bundle (assets/Prefabs/ holds an empty .prefab entry for each), built here and registered under their entry paths.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BundlePrefabs
{
	/// Entry paths are "Assets/Resources_Inline/<name>.prefab"; ResourceHandler.Load(name) finds them.
	const string Inline = "Assets/Resources_Inline/";

	/// The loot chests LootHandler pools: name, what it gives, the bullet it refills (Touchable.bulletName).
	static readonly string[][] Chests = {
		new string[] { "GunAmmoChest", "Ammo", "GunBullet" },
		new string[] { "ShotgunAmmoChest", "Ammo", "ShotgunBullet" },
		new string[] { "RPGAmmoChest", "Ammo", "RPGBullet" },
		new string[] { "HpRegenChest", "HpRegen", "" },
		new string[] { "ArmorRegenChest", "ArmorRegen", "" },
		new string[] { "ScoreChest", "Score", "" }
	};

	/// What is registered, by bundle name; rebuilt when an engine reset destroyed it.
	static Dictionary<string, GameObject> registered = new Dictionary<string, GameObject>();

	/// Builds and registers the bundle's prefabs (again only if they are gone).
	public static void Register()
	{
		bool alive = registered.Count > 0;
		foreach (GameObject p in registered.Values)
			alive &= p != null;
		if (alive)
			return;
		registered.Clear();

		foreach (string[] c in Chests) {
			GameObject chest = Prefab(c[0], typeof(Touchable), typeof(BoxCollider), typeof(Rigidbody));
			chest.tag = "Loot";
			Touchable loot = chest.GetComponent<Touchable>();
			loot.lootType = (Touchable.LootType)Enum.Parse(typeof(Touchable.LootType), c[1]);
			loot.bulletName = c[2];
			// Dropped chests fall onto the ground (LootHandler.drop turns gravity and the collider on).
			chest.GetComponent<Rigidbody>().useGravity = false;
			chest.GetComponent<BoxCollider>().enabled = false;
			// Pooled chests wait hidden until dropped.
			chest.SetActive(false);
			Add("Prefabs/Misc/Loots/" + c[0], chest);
		}

		GameObject outOfAmmo = Prefab("Out_Of_Ammo", typeof(MessageSpawner));
		MessageSpawner hint = outOfAmmo.GetComponent<MessageSpawner>();
		hint.message = "Out of ammo!";
		hint.length = 3f;
		hint.messageIcon = Prefab("icon_out_of_ammo", typeof(UISprite));
		Add("Prefabs/Misc/Messages/Hints/Out_Of_Ammo", outOfAmmo);

		GameObject indicator = Prefab("p_objective_indicator_01", typeof(Poolable), typeof(ParticleSystem), typeof(ParticleSystemRenderer));
		// Parented to the marked enemy, whose death fade tints every child renderer's material.
		indicator.GetComponent<ParticleSystemRenderer>().sharedMaterial = new Material();
		Add("Prefabs/Particles/p_objective_indicator_01", indicator);
	}

	static void Add(string name, GameObject prefab)
	{
		registered[name] = prefab;
		AssetBundle.RegisterPrefab(Inline + name + ".prefab", prefab);
	}

	/// An asset outside the scene with these components.
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Engine.CreatePrefab(name);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	/// The part of a prefab at "a/b" (created when missing) with these components.
	public static GameObject Part(GameObject prefab, string path, params Type[] components)
	{
		GameObject go = SceneBuilder.Under(prefab, path);
		foreach (Type t in components)
			if (go.GetComponent(t) == null)
				go.AddComponent(t);
		return go;
	}
}
