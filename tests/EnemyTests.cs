using UnityEngine;
using Xunit;

/// Enemies, vehicles and the moving parts of the missions (issue 11), each started from the menu.
public class EnemyTests
{
	/// Opens that part from level select with the part before it completed (its key in the save) and starts it.
	static void StartLevel(string part, string completedKey)
	{
		TestHost.StartMenu(() => PlayerPrefs.SetInt(completedKey, 1));
		TestHost.Tap("MainScreenNext");
		TestHost.Tap(part);
		TestHost.Tap("LevelSelectNext");
		TestHost.Tap("UpgradeNext");
		Host.Run(3f);
	}

	static void Walk(KeyCode key, float seconds)
	{
		Input.PressKey(key);
		Host.Run(seconds);
		Input.ReleaseKey(key);
		Host.Run(0.1f);
	}

	static string Label(string objective)
	{
		return GameObject.Find("UI Root/Panel/LeftTopAnchor/Objectives/ObjectiveLABEL_" + objective).GetComponent<UILabel>().text;
	}

	static Spawnable[] Pooled(string prefab)
	{
		return GameObject.Find("Pool/" + prefab).GetComponentsInChildren<Spawnable>(true);
	}

	[Fact]
	public void KamikazesRunAtThePlayerAndExplodeAndMinesGoOffNearIt()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		Assert.Equal("Level_02_001_Scene", Application.loadedLevelName);
		Walk(KeyCode.W, 1.5f);
		Host.Run(8f);
		Assert.Equal("Kill the kamikazes 3/3", Label("objective03_01_02"));
		Assert.True(World.player.getArmor() < 100f);
		Assert.All(Pooled("Kamikaze"), k => Assert.False(k.gameObject.activeSelf));

		float armor = World.player.getArmor(), hp = World.player.getHP();
		Walk(KeyCode.W, 5f);
		Host.Run(1f);
		Assert.True(World.player.getArmor() + World.player.getHP() < armor + hp);
		Assert.Contains(Pooled("Mine"), m => !m.gameObject.activeSelf);
		Assert.True(GameObject.Find("UI Root").transform.Find("MissionFailedMenu/Center/MineTips").gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	/// Walks the hero to the second checkpoint, where the level's vehicle takes over.
	static float WalkToSecondCheckPoint()
	{
		Walk(KeyCode.W, 9.5f);
		return World.player.getHP();
	}

	/// Holds the right stick (the mouse on its circle) pushed up: fire forward, locking on what is ahead.
	static void HoldFire(bool down)
	{
		Vector2 c = InGameGuiHandler.getRightStickCircleCenter(World.scaledScreenSize);
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), down);
	}

	[Fact]
	public void TheJeepTakesOverAtItsCheckPointWithItsControlsAndDrivesItsPath()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		GameObject hero = World.player.gameObject;
		float hp = WalkToSecondCheckPoint();
		Host.Run(3f);
		Assert.IsType<VehiclePlayer>(World.player);
		Assert.Equal(hp, World.player.getHP());
		Assert.False(hero.activeSelf);
		Assert.Equal("∞", GameObject.Find("UI Root/Panel/RightBottomAnchor/icon_JeepGun_Jeep/Label").GetComponent<UILabel>().text);

		HoldFire(true);
		Host.Run(3f);
		HoldFire(false);
		Assert.True(World.player.getWeapons()[0].getNoShot() > 0);
		Host.Run(10f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnemyVehiclesComeFireAndDieIntoTheirWrecksBackToThePool()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		WalkToSecondCheckPoint();
		HoldFire(true);
		Host.Run(6f);
		HoldFire(false);
		Spawnable car = Pooled("EnemyJeep")[0], heli = Pooled("Helicopter")[0];
		Assert.True(car.transform.position.z < 135f);
		Assert.True(car.hp <= 0f);
		Assert.True(car.transform.Find("destroyed").gameObject.activeSelf);
		Assert.Equal("Destroy the enemy vehicles 1/2", Label("objective03_01_03"));
		Assert.Equal(10f, heli.transform.position.y, 1);
		Assert.True(heli.GetComponentInChildren<Weapon>().getNoShot() > 0);

		Host.Run(12f);
		Assert.False(car.gameObject.activeSelf);
		Assert.False(car.getUsed());
		Assert.Empty(Engine.Errors);
	}
}
