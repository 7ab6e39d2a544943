using UnityEngine;
using Xunit;

/// The boss fights (issue 12), each from the menu to the boss's death.
public class BossTests
{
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

	/// Holds the right stick (the mouse on its circle) pushed up: fire forward, locking on what is ahead.
	static void HoldFire(bool down)
	{
		Vector2 c = InGameGuiHandler.getRightStickCircleCenter(World.scaledScreenSize);
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), down);
	}

	static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null ? go.GetComponent<UILabel>().text : "";
	}

	/// Runs frames until the condition holds (or the time is up); true if it held.
	static bool RunUntil(System.Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds && !condition(); t += 0.1f)
			Host.Run(0.1f);
		return condition();
	}

	static float Health()
	{
		return World.player.getArmor() + World.player.getHP();
	}

	[Fact]
	public void TheFlamethrowerWalksTauntsFiresOverheatsBurnsAndDies()
	{
		StartLevel("Part4", "Level4_Completed");
		Walk(KeyCode.W, 1f);
		Boss01 boss = GameObject.Find("Pool/Boss01").GetComponentsInChildren<Boss01>(true)[0];
		Vector3 start = boss.transform.position;
		Assert.True(RunUntil(() => Text("UI Root/Panel/MessageBG/Message").Contains("I will kill you"), 20f));
		Assert.NotEqual(start, boss.transform.position);
		ParticleSystem flame = boss.GetComponentInChildren<ParticleSystem>();
		Assert.True(flame.isPlaying);
		GameObject bar = GameObject.Find("HPBar_Boss01_0");
		float heat = bar.transform.Find("OtherBar").GetComponent<UISprite>().fillAmount;
		Host.Run(1f);
		Assert.True(bar.transform.Find("OtherBar").GetComponent<UISprite>().fillAmount > heat);
		Assert.True(RunUntil(() => Text("UI Root/Panel/MessageBG/Message").Contains("overheated"), 9f));
		Assert.True(bar.transform.Find("OtherBar/Overheated").gameObject.activeSelf);
		Assert.False(flame.isPlaying);

		// Into the flame's reach: the player's BossHitter (Boss01HitHandler) burns; then back off and shoot it down.
		Assert.NotNull(World.player.gameObject.transform.Find("BossHitter"));
		Walk(KeyCode.W, 8.2f);
		float health = Health();
		Host.Run(0.3f);
		Assert.True(Health() < health);
		Walk(KeyCode.S, 2f);
		HoldFire(true);
		Host.Run(2f);
		Assert.True(bar.GetComponent<UISprite>().fillAmount < 1f);
		Assert.True(RunUntil(() => boss.hp <= 0f, 6f));
		HoldFire(false);
		Assert.True(boss.animation.IsPlaying("Flame_death_01"));
		Assert.Equal("Kill the flamethrower 1/1", Text("UI Root/Panel/LeftTopAnchor/Objectives/ObjectiveLABEL_objective02_04_02"));
		Assert.All(GameObject.Find("Pool/Mine").GetComponentsInChildren<Mine>(true), m => Assert.False(m.getUsed()));
		GameObject smoke = GameObject.Find("p_smoke_torch_01(Clone)");
		Assert.Equal(World.checkPointHandler.getCheckPoint(-1).transform.position, smoke.transform.position);
		Assert.Empty(Engine.Errors);
	}
}
