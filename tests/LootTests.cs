/*
 * Checks what tapping a dropped loot chest does in a running mission. DropAndTouch drops a chest
 * with a fixed random seed, waits for it to land, then taps it where it lies. Each test compares
 * the player's state before and after that tap.
 */
using UnityEngine;
using Xunit;

public class LootTests
{
	/// Drops a chest of that kind 5 units ahead of the player, lets it land and touches it where it lies.
	static GameObject DropAndTouch(LootHandler.DropType dropType)
	{
		// A seed whose first roll (4 of 0..99) passes the low chance.
		Random.seed = 14;
		LootHandler.drop(World.player.gameObject.transform.position + new Vector3(0f, 0f, 5f), dropType);
		// Two seconds of simulation let the chest fall, and a y under 1 is taken as landed.
		Host.Run(2f);
		GameObject chest = GameObject.FindWithTag("Loot");
		Assert.True(chest.transform.position.y < 1f);

		Vector3 screen = Camera.main.WorldToScreenPoint(chest.transform.position);
		Input.SetTouches(new Touch(0, new Vector2(screen.x, screen.y), TouchPhase.Began));
		Host.Run(0.1f);
		// Clearing the touches ends the tap, so later frames see no finger.
		Input.SetTouches();
		return chest;
	}

	[Fact]
	public void TappingADroppedChestGivesItsAmmoAndReturnsItToThePool()
	{
		TestHost.StartMission(1, () => PlayerPrefs.SetInt("Level00_Completed", 1));
		Assert.Equal("Level_01_001_Scene", Application.loadedLevelName);
		Weapon rpg = System.Array.Find(World.player.getWeapons(), w => w.bullet.name == "RPGBullet");
		int before = rpg.getBulletCount();

		GameObject chest = DropAndTouch(LootHandler.DropType.RPGLowChance);

		// The ammo gained is read from the chest's own Touchable, and an inactive chest is one
		// back in the pool.
		Assert.Equal(before + chest.GetComponent<Touchable>().bulletCount, rpg.getBulletCount());
		Assert.False(chest.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnHpChestHealsAnUpgradedHeroUpToHisUpgradedMaximum()
	{
		TestHost.StartMission(1, () => {
			PlayerPrefs.SetInt("Level00_Completed", 1);
			PlayerPrefs.SetInt("HealthUpgrade", 1);
		});
		// One health upgrade raises the start HP from the base 100 to 115.
		Assert.Equal(115f, World.player.getHP(), 3);
		World.player.hit(160f, World.player.getPosition3D());
		Assert.True(World.player.getHP() < 100f);

		DropAndTouch(LootHandler.DropType.HpRegenLowChance);

		// The heal stops at the upgraded 115, and a bar fill of 1 shows the HUD bar measures
		// against that maximum too.
		Assert.Equal(115f, World.player.getHP(), 3);
		Host.Run(2f);
		Assert.Equal(1f, GameObject.Find("UI Root/Panel/LeftTopAnchor/HpBarBG/HpBar").GetComponent<UISprite>().fillAmount);
		Assert.Empty(Engine.Errors);
	}
}
