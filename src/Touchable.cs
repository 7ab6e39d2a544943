using UnityEngine;

/// <summary>
/// A loot chest dropped by LootHandler and picked up with a tap. What it gives is set on each
/// chest prefab: GunAmmoChest, ShotgunAmmoChest and RPGAmmoChest give ammo for the bullet named
/// in bulletName, HpRegenChest gives HP, ArmorRegenChest fills the armour and ScoreChest gives
/// score.
/// </summary>
public class Touchable : Poolable {

	public enum LootType {
		Ammo = 0,
		HpRegen,
		ArmorRegen,
		Score
	}

	public LootType lootType = LootType.Ammo;
	// Ammo: every weapon whose bullet prefab has this name gets bulletCount rounds.
	public string bulletName = "";
	public int bulletCount = 10;
	public float hpCharge = 100f;
	public float score = 100f;

	private bool taken;

	/// <summary>
	/// Readies the chest for a new drop.
	/// </summary>
	public void clear() {
		taken = false;
		if (gameObject.rigidbody != null) {
			gameObject.rigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Gives the loot to the player and returns the chest to the pool; a chest gives only once.
	/// </summary>
	public void action(Player player) {
		if (taken) {
			return;
		}
		taken = true;
		switch (lootType) {
		case LootType.Ammo:
			player.addBullet(bulletName, bulletCount);
			break;
		case LootType.HpRegen:
			player.addHP(hpCharge);
			break;
		case LootType.ArmorRegen:
			player.fillArmor();
			// fillArmor leaves the bar as it was, so it is shown full here.
			InGameGuiHandler.setArmorBar(1f);
			break;
		case LootType.Score:
			player.addScore(score, gameObject.transform.position, true);
			break;
		}
		PoolHandler.FreeObject(gameObject);
	}
}
