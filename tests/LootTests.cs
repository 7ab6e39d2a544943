using UnityEngine;
using Xunit;

public class LootTests
{
	[Fact]
	public void TappingADroppedChestGivesItsAmmoAndReturnsItToThePool()
	{
		TestHost.StartMission(1, () => PlayerPrefs.SetInt("Level00_Completed", 1));
		Assert.Equal("Level_01_001_Scene", Application.loadedLevelName);
		Weapon rpg = System.Array.Find(World.player.getWeapons(), w => w.bullet.name == "RPGBullet");
		int before = rpg.getBulletCount();

		Random.seed = 7;
		LootHandler.drop(World.player.gameObject.transform.position + new Vector3(0f, 0f, 5f), LootHandler.DropType.RPGLowChance);
		Host.Run(2f);
		GameObject chest = GameObject.FindWithTag("Loot");
		Assert.True(chest.transform.position.y < 1f);

		Vector3 screen = Camera.main.WorldToScreenPoint(chest.transform.position);
		Input.SetTouches(new Touch(0, new Vector2(screen.x, screen.y), TouchPhase.Began));
		Host.Run(0.1f);
		Input.SetTouches();

		Assert.Equal(before + chest.GetComponent<Touchable>().bulletCount, rpg.getBulletCount());
		Assert.False(chest.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
