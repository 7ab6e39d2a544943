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
}
public class EnemyExplore
{
	[Fact]
	public void Jeep()
	{
		EnemyTestsAccess.Start("Level1/Part0", "Level5_Completed");
		Input.PressKey(KeyCode.W);
		Host.Run(9.5f);
		Input.ReleaseKey(KeyCode.W);
		Vector2 c = InGameGuiHandler.getRightStickCircleCenter(World.scaledScreenSize);
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), true);
		for (int i = 0; i < 30; i++) {
			Host.Run(0.5f);
			Weapon w = World.player.getWeapons()[0];
			System.Console.WriteLine("shots " + w.getNoShot() + " hits " + w.getNoHit() + " weapon at " + w.transform.position + " target " + World.player.getTarget() + " mouse " + Input.mousePosition + " c " + c + " H " + Screen.height);
			System.Console.WriteLine("t " + Time.time + " player " + World.player.name + World.player.gameObject.transform.position + " armor " + World.player.getArmor() + " hp " + World.player.getHP());
			foreach (Spawnable k in GameObject.Find("Pool").GetComponentsInChildren<Spawnable>(true))
				if (k.getUsed() && !(k is Mine) && !(k is Kamikaze)) System.Console.WriteLine("  " + k.name + " " + k.transform.position + " hp " + k.hp + " active " + k.gameObject.activeSelf);
		}
		System.Console.WriteLine(Host.Show());
		foreach (var e in Engine.Errors) System.Console.WriteLine(e);
	}
}
public static class EnemyTestsAccess
{
	public static void Start(string part, string key)
	{
		TestHost.StartMenu(() => PlayerPrefs.SetInt(key, 1));
		TestHost.Tap("MainScreenNext");
		TestHost.Tap(part);
		TestHost.Tap("LevelSelectNext");
		TestHost.Tap("UpgradeNext");
		Host.Run(3f);
	}
}
