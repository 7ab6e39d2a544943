/*
 * Keeps the loot chest prefabs in static fields and drops pooled copies of them into the level.
 * init must run before drop, since drop passes these fields to PoolHandler.GetObject as the pool
 * keys that init registered with five objects each. drop rolls a chance for the given type, then
 * places any chest it gets and makes it physical again; touched switches a chest's collider off
 * before running its action.
 */
using UnityEngine;

/**
 * class for spawning characters loots
 */
public static class LootHandler {
	
	//enum loot types
	public enum DropType {
		/// <summary>
		/// Nothing makes drop return at once, without rolling or placing anything.
		/// </summary>
		Nothing = 0,
		AmmoLowChance,
		RPGLowChance,
		HpRegenLowChance,
		StandardNormalChance
	}
	
	
	public static GameObject gunAmmoChest;
	public static GameObject shotgunAmmoChest;
	public static GameObject rpgAmmoChest;
	public static GameObject hpRegenChest;
	public static GameObject armorRegenChest;
	public static GameObject scoreChest;
	
	public static void init() {
		gunAmmoChest = ResourceHandler.Load("Prefabs/Misc/Loots/GunAmmoChest", "prefab") as GameObject;
		shotgunAmmoChest = ResourceHandler.Load("Prefabs/Misc/Loots/ShotgunAmmoChest", "prefab") as GameObject;
		rpgAmmoChest = ResourceHandler.Load("Prefabs/Misc/Loots/RPGAmmoChest", "prefab") as GameObject;
		hpRegenChest = ResourceHandler.Load("Prefabs/Misc/Loots/HpRegenChest", "prefab") as GameObject;
		armorRegenChest = ResourceHandler.Load("Prefabs/Misc/Loots/ArmorRegenChest", "prefab") as GameObject;
		scoreChest = ResourceHandler.Load("Prefabs/Misc/Loots/ScoreChest", "prefab") as GameObject;
		PoolHandler.PoolObject(gunAmmoChest, 5);
		PoolHandler.PoolObject(shotgunAmmoChest, 5);
		PoolHandler.PoolObject(rpgAmmoChest, 5);
		PoolHandler.PoolObject(hpRegenChest, 5);
		PoolHandler.PoolObject(armorRegenChest, 5);
		PoolHandler.PoolObject(scoreChest, 5);
	}
	
	/**
	 * reset, e.g. for level change
	 */
	public static void reset() {
		gunAmmoChest = null;
		rpgAmmoChest = null;
		hpRegenChest = null;
	}
	
	/**
	 * drop loot, type and position specified
	 */
	public static void drop(Vector3 position, DropType dropType) {
		Vector3 pos = TerrainHandler.FitHeight(position);
		Touchable loot = null;
		switch(dropType) {
		case DropType.Nothing:
			return;
		case DropType.AmmoLowChance:
			// Random.Range(0, 100) gives 0..99, so this passes for 10 of 100 values.
			if(Random.Range(0, 100) < 10) {
				loot = (Touchable)PoolHandler.GetObject(gunAmmoChest);
			}
			break;
		case DropType.RPGLowChance:
			if(Random.Range(0, 100) < 10) {
				loot = (Touchable)PoolHandler.GetObject(rpgAmmoChest);
			}
			break;
		case DropType.HpRegenLowChance:
			if(Random.Range(0, 100) < 10) {
				loot = (Touchable)PoolHandler.GetObject(hpRegenChest);
			}
			break;
		case DropType.StandardNormalChance:
			// One roll of 0..99 picks at most one chest: 0-9 shotgun ammo, 20-29 RPG ammo, 60-74
			// HP, 75-89 armor, 95-99 score, so 55 of 100 values drop something and the other 45
			// leave loot null.
			int chance = Random.Range(0, 100);
			if(chance >= 0 && chance < 10) {
				loot = (Touchable)PoolHandler.GetObject(shotgunAmmoChest);
			}
			else if(chance >= 20 && chance < 30) {
				loot = (Touchable)PoolHandler.GetObject(rpgAmmoChest);
			}
			else if(chance >= 60 && chance < 75) {
				loot = (Touchable)PoolHandler.GetObject(hpRegenChest);
			}
			else if(chance >= 75 && chance < 90) {
				loot = (Touchable)PoolHandler.GetObject(armorRegenChest);
			}
			else if(chance >= 95 && chance < 100) {
				loot = (Touchable)PoolHandler.GetObject(scoreChest);
			}
			break;
		}
		if(loot != null) {
			// The chest starts 3 units above the fitted height with gravity on, and its collider
			// is turned back on here after touched switched it off.
			loot.gameObject.transform.position = new Vector3(pos.x, pos.y+3, pos.z);
			loot.gameObject.rigidbody.useGravity = true;
			loot.gameObject.collider.enabled = true;
			loot.clear();
		}
	}
	
	/**
	 * reaction for touched chest
	 */
	public static void touched(Player player, GameObject gameObject) {
		Touchable touchable = gameObject.GetComponent<Touchable>();
		// Switched off before action so this chest stops registering contacts; drop turns it on
		// again when the pooled object is reused.
		gameObject.collider.enabled=false;
		touchable.action(player);
	}
}
