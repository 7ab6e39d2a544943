using UnityEngine;
using Xunit;

/// The boss fights, each from the menu to the boss's death.
public class BossTests
{
	static void StartLevel(string part, string completedKey)
	{
		TestHost.StartMission(part, completedKey);
		// The bosses pick vents, guns and sides at random: the same picks every run.
		Random.seed = 5;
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

	[Fact]
	public void AFlamethrowerWithoutASecondWeaponFiresAndOverheats()
	{
		StartLevel("Part4", "Level4_Completed");
		Boss01 boss = GameObject.Find("Pool/Boss01").GetComponentsInChildren<Boss01>(true)[0];
		// As set up from a prefab with no second weapon object (its init allows that).
		typeof(Boss01).GetField("secondWeapon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(boss, null);
		Walk(KeyCode.W, 1f);
		Assert.True(RunUntil(() => Text("UI Root/Panel/MessageBG/Message").Contains("overheated"), 35f));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFlamethrowerTakenAgainFromThePoolWalksItsPathAgainWithOneHitter()
	{
		StartLevel("Part4", "Level4_Completed");
		Walk(KeyCode.W, 1f);
		Boss01 boss = GameObject.Find("Pool/Boss01").GetComponentsInChildren<Boss01>(true)[0];
		Assert.True(RunUntil(() => Text("UI Root/Panel/MessageBG/Message").Contains("I will kill you"), 20f));
		// Back to the pool, and out again from its spawn point.
		boss.FreeSpawnable();
		GameObject.Find("SpawnPoints/Boss").GetComponent<SpawnPoint>().spawn();
		Host.Run(3f);
		Assert.True(boss.getUsed());
		Assert.True(boss.animation.IsPlaying("Flame_walk_01"));
		Assert.True(boss.transform.position.z < 84f);
		Assert.Single(World.player.gameObject.GetComponentsInChildren<Boss01HitHandler>(false));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBossCrossingACheckpointDoesNotReachIt()
	{
		StartLevel("Part4", "Level4_Completed");
		Walk(KeyCode.W, 1f);
		Boss01 boss = GameObject.Find("Pool/Boss01").GetComponentsInChildren<Boss01>(true)[0];
		Assert.True(RunUntil(() => boss.transform.position.z < 79f, 20f));
		Assert.NotNull(GameObject.Find("CheckPoints/CheckPoint02"));
		Assert.Equal(0, PlayerPrefs.GetInt("Level5_CheckPointReached"));
	}

	static bool Playing(string path)
	{
		return GameObject.Find("Buildings/Props_Lattice_01/" + path).particleSystem.isPlaying;
	}

	[Fact]
	public void TheMinigunnerTurnsFiresInRangeLightsTheLavaAndOpensTheWayAtItsDeath()
	{
		StartLevel("Level1/Part2", "Level7_Completed");
		Walk(KeyCode.W, 1f);
		Boss02 boss = GameObject.Find("Pool/Boss02").GetComponentsInChildren<Boss02>(true)[0];
		Assert.True(RunUntil(() => Mathf.Abs(boss.transform.eulerAngles.y - 180f) < 1f, 8f));
		string[] vents = { "p_lava_fire_01", "p_lava_fire_02", "p_lava_fire_03", "p_lava_fire_04" };
		Assert.True(RunUntil(() => System.Array.Exists(vents, v => Playing("props_lava_02/corner_" + v.Substring(12))), 4f));
		Assert.True(RunUntil(() => System.Array.Exists(vents, Playing), 4f));

		// A burning vent's ground hurts (Boss01HitHandler on the player's BossHitter); then into the boss's range.
		GameObject vent = GameObject.Find("Buildings/Props_Lattice_01/" + System.Array.Find(vents, Playing));
		Assert.True(vent.collider.enabled);
		Vector3 at = World.player.gameObject.transform.position;
		World.player.setPosition3D(vent.transform.position);
		float health = Health();
		Host.Run(0.3f);
		Assert.True(Health() < health);
		World.player.setPosition3D(at);
		Weapon minigun = boss.GetComponentInChildren<Weapon>();
		Walk(KeyCode.W, 8.6f);
		int shots = minigun.getNoShot();
		health = Health();
		Host.Run(2f);
		Assert.True(minigun.getNoShot() > shots);
		Assert.True(Health() < health);

		HoldFire(true);
		Assert.True(RunUntil(() => boss.hp <= 0f, 8f));
		HoldFire(false);
		Host.Run(0.5f);
		Assert.Null(GameObject.Find("Collider_group/Collider_boss/Collider_Boss"));
		Assert.Equal("Kill the minigunner 1/1", Text("UI Root/Panel/LeftTopAnchor/Objectives/ObjectiveLABEL_objective03_03_02"));
		Assert.NotNull(GameObject.Find("p_smoke_torch_01(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	/// How far (degrees) the minigunner faces off the hero.
	static float OffAim(Boss02 boss)
	{
		Vector3 to = World.player.gameObject.transform.position - boss.transform.position, facing = boss.transform.forward;
		to.y = facing.y = 0f;
		return Vector3.Angle(facing, to);
	}

	[Fact]
	public void TheMinigunnerTurnsTheShortWayAndKeepsOneHitterWhenTakenAgain()
	{
		StartLevel("Level1/Part2", "Level7_Completed");
		Walk(KeyCode.W, 1f);
		Boss02 boss = GameObject.Find("Pool/Boss02").GetComponentsInChildren<Boss02>(true)[0];
		Host.Run(1f);
		// A step right, where the boss must turn back a little: it does so walking, and again firing close by.
		Walk(KeyCode.D, 0.3f);
		Host.Run(1f);
		Assert.True(OffAim(boss) < 5f);
		Walk(KeyCode.W, 8.6f);
		Walk(KeyCode.D, 0.3f);
		Host.Run(1f);
		Assert.True(boss.animation.IsPlaying("hero_minigun_shoot_01"));
		Assert.True(OffAim(boss) < 5f);

		// Back to the pool and taken again: still one hitter on the hero.
		boss.FreeSpawnable();
		boss.setUsed();
		Host.Run(0.1f);
		Assert.Single(World.player.gameObject.GetComponentsInChildren<Boss01HitHandler>(false));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMinigunnerAndItsWallHoldTheHeroUntilItsDeath()
	{
		StartLevel("Level1/Part2", "Level7_Completed");
		Walk(KeyCode.W, 14f);
		Assert.InRange(World.player.gameObject.transform.position.z, 95f, 100f);
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Boss02 boss = GameObject.Find("Pool/Boss02").GetComponentsInChildren<Boss02>(true)[0];
		// A step back, out of point-blank range, and fire.
		Walk(KeyCode.S, 1f);
		Input.PressKey(KeyCode.UpArrow);
		Assert.True(RunUntil(() => boss.hp <= 0f, 8f));
		Input.ReleaseKey(KeyCode.UpArrow);
		Walk(KeyCode.W, 9f);
		Host.Run(5f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
	}

	[Fact]
	public void TheGunShipComesForTheSentryOpensItsGunsInTurnAndSinksWhenTheyAreDown()
	{
		StartLevel("Level2/Part2", "Level10_Completed");
		Boss03 ship = GameObject.Find("Boss03").GetComponent<Boss03>();
		Assert.False(ship.getUsed());
		Walk(KeyCode.W, 2.5f);
		Host.Run(2f);
		Assert.IsType<SentryPlayer>(World.player);
		Assert.True(ship.getUsed());
		float x = ship.transform.position.x;
		Host.Run(1f);
		Assert.True(ship.transform.position.x < x);

		// Each gun opens in turn (its shield off) and fires at the sentry; the lamp warns of the next one. Aiming
		// the right stick at the firing gun shoots it down; minions come in from the sides.
		Vector2 c = InGameGuiHandler.getRightStickCircleCenter(World.scaledScreenSize);
		bool lamps = false, minions = false, hurt = false;
		GameObject bar = GameObject.Find("HPBar_Boss03");
		for (int i = 0; i < 120 && ship.hp > 0f; i++) {
			Host.Run(0.5f);
			Transform open = null;
			for (int g = 1; g <= 3; g++) {
				Transform gun = ship.transform.Find("gun_0" + g);
				if (!gun.Find("CloseCollider").gameObject.activeSelf && gun.GetComponent<Building>().hp > 0f && gun.GetComponent<Weapon>().getNoShot() > 0)
					open = gun;
				lamps |= ship.transform.Find("p_doorlamp_0" + g).gameObject.activeSelf && open != gun;
			}
			// The gun bars under the ship's name follow the guns' hp.
			hurt |= bar.transform.Find("Turret1HP/Fill").GetComponent<UISprite>().fillAmount < 1f;
			minions |= System.Array.Exists(GameObject.Find("Pool/EnemyBoat").GetComponentsInChildren<Spawnable>(true), b => b.getUsed());
			Vector3 d = open != null ? (open.position - World.player.gameObject.transform.position).normalized : Vector3.zero;
			Input.SetMouse(new Vector3(c.x + d.x * 30, Screen.height - c.y + d.z * 30, 0), open != null);
		}
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y, 0), false);
		Assert.True(lamps);
		Assert.True(minions);
		Assert.True(hurt);
		Assert.Contains(ship.GetComponentsInChildren<Weapon>(true), w => w.getNoShot() > 0);
		Assert.Equal(0f, ship.hp);
		Assert.True(ship.transform.Find("destroyed").gameObject.activeSelf);
		Assert.True(ObjectiveHandler.checkObjective("objective06_01_02"));
		Host.Run(2f);
		Assert.IsType<HumanPlayer>(World.player);
		Host.Run(4f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
		Assert.Empty(Engine.Errors);
	}
}
