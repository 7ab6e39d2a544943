using UnityEngine;
using Xunit;

/// Enemies, vehicles and the moving parts of the missions, each started from the menu.
public class EnemyTests
{
	/// Opens that part from level select with the part before it completed (its key in the save) and starts it.
	static void StartLevel(string part, string completedKey)
	{
		TestHost.StartMission(part, completedKey);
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
		// Three blasts of damage 2 each, however close to the player they went off.
		Assert.True(World.player.getArmor() > 90f);
		Assert.All(Pooled("Kamikaze"), k => Assert.False(k.gameObject.activeSelf));

		float armor = World.player.getArmor(), hp = World.player.getHP();
		Walk(KeyCode.W, 5f);
		Host.Run(1f);
		Assert.True(World.player.getArmor() + World.player.getHP() < armor + hp);
		Assert.All(Pooled("Mine"), m => Assert.False(m.getUsed()));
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
	public void TheJeepTakesOverAtItsCheckPointAndWaitsAtItsStopUntilTheEnemyJeepIsDown()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		GameObject hero = World.player.gameObject;
		float hp = WalkToSecondCheckPoint();
		Host.Run(8f);
		Assert.IsType<VehiclePlayer>(World.player);
		Assert.Equal(hp, World.player.getHP());
		Assert.False(hero.activeSelf);
		Assert.Equal("∞", GameObject.Find("UI Root/Panel/RightBottomAnchor/icon_JeepGun_Jeep/Label").GetComponent<UILabel>().text);
		float z = World.player.gameObject.transform.position.z;
		Host.Run(2f);
		Assert.Equal(z, World.player.gameObject.transform.position.z, 1);
		Assert.True(z > 100f && z < 110f);

		HoldFire(true);
		Host.Run(4f);
		HoldFire(false);
		Assert.True(Pooled("EnemyJeep")[0].hp <= 0f);
		Host.Run(12f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADriverAtTheEndOfARouteThatDoesNotLoopHoldsThere()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		// The enemy jeep's route, taken point by point as Automobil steers along it (it brakes in range before the end).
		Path path = GameObject.Find("SpawnPoints/SpawnPoint02").GetComponent<Path>();
		Assert.False(path.infinity);
		path.init();
		Vector3 at = path.GetWayPoint(0), next;
		while ((next = path.GetNextWayPoint(at)) != Vector3.zero)
			at = next;
		Assert.Equal(new Vector3(-4, 0, 95), at);
		// Still there on the next frames: no target, so it stays put and does not head back to the start.
		Assert.Equal(Vector3.zero, path.GetNextWayPoint(at));
		Assert.Equal(Vector3.zero, path.GetNextWayPoint(at + new Vector3(0, 0, 1.5f)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnemyVehiclesComeFireAndDieIntoTheirWrecksBackToThePool()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		Spawnable car = Pooled("EnemyJeep")[0], heli = Pooled("Helicopter")[0];
		// A wreck without a Mega Cache playback, which LateDestroy allows (the boat's below has one).
		Object.Destroy(car.transform.Find("destroyed").GetComponent<MegaCacheOBJ>());
		WalkToSecondCheckPoint();
		HoldFire(true);
		Host.Run(6f);
		HoldFire(false);
		Assert.True(car.transform.position.z < 135f);
		Assert.True(car.hp <= 0f);
		Assert.True(car.transform.Find("destroyed").gameObject.activeSelf);
		Assert.Equal("Destroy the enemy jeep 1/1", Label("objective03_01_03"));

		Host.Run(12f);
		Assert.Equal(10f, heli.transform.position.y, 1);
		Assert.True(heli.GetComponentInChildren<Weapon>().getNoShot() > 0);
		Assert.False(car.gameObject.activeSelf);
		Assert.False(car.getUsed());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnemyJeepTakenAgainAfterTheEndOfItsPathDrivesItAgain()
	{
		StartLevel("Level1/Part0", "Level5_Completed");
		Spawnable car = Pooled("EnemyJeep")[0];
		// Its spawn point goes off with the hero far back, out of its range: it drives to the end of its path and stops.
		SpawnPoint spawnPoint = GameObject.Find("SpawnPoints/SpawnPoint02").GetComponent<SpawnPoint>();
		spawnPoint.spawn();
		Host.Run(16f);
		Assert.True(car.transform.position.z < 100f);
		car.hit(car.hp, car.transform.position, null);
		Host.Run(12f);
		Assert.False(car.getUsed());

		spawnPoint.spawn();
		Host.Run(4f);
		Assert.True(car.getUsed());
		Assert.True(car.transform.position.z < 132f);
		Assert.Empty(Engine.Errors);
	}

	static void Fire(float seconds)
	{
		Input.PressKey(KeyCode.UpArrow);
		Host.Run(seconds);
		Input.ReleaseKey(KeyCode.UpArrow);
		Host.Run(0.1f);
	}

	[Fact]
	public void AChickenIdlesRunsWildWhenHurtAndDies()
	{
		StartLevel("Level1/Part1", "Level6_Completed");
		Walk(KeyCode.W, 0.8f);
		Animal chicken = (Animal)Pooled("Chicken")[0];
		Assert.True(chicken.animation.IsPlaying("animals_chicken_idle_01"));
		// It idles beside the way: a step right lines the hero up with it.
		Walk(KeyCode.D, 0.25f);
		Fire(0.1f);
		Host.Run(0.5f);
		Assert.Equal(2f, chicken.hp);
		Assert.True(chicken.animation.IsPlaying("animals_chicken_runningwild_01"));
		Fire(0.1f);
		Host.Run(0.3f);
		Assert.True(chicken.animation.IsPlaying("animals_chicken_death_01"));
		Host.Run(19f);
		Assert.Equal("10", GameObject.Find("UI Root/Panel/RightTopAnchor/Score").GetComponent<UILabel>().text);
		Assert.False(chicken.getUsed());
		Assert.False(chicken.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSentryGunTakesOverAndShootsTheHelicopterDownIntoItsWreck()
	{
		StartLevel("Level1/Part1", "Level6_Completed");
		float hp = WalkToSecondCheckPoint();
		Host.Run(2f);
		Assert.IsType<SentryPlayer>(World.player);
		Assert.Equal(hp, World.player.getHP());
		Assert.False(GameObject.Find("Sentry").transform.Find("BeforeTurret").gameObject.activeSelf);
		Spawnable heli = Pooled("Helicopter")[0];
		Assert.True(heli.getUsed());

		HoldFire(true);
		Host.Run(2f);
		HoldFire(false);
		Assert.True(heli.hp <= 0f);
		Assert.Equal("Shoot down the helicopter 1/1", Label("objective03_02_02"));
		Host.Run(2f);
		Assert.False(heli.transform.Find("destroyed").gameObject.activeSelf);
		Assert.True(heli.transform.Find("static").gameObject.activeSelf);
		Host.Run(10f);
		Assert.False(heli.getUsed());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheTurretPartEndsWhereTheHeroTakesTheSentryGunAndOpensTheNext()
	{
		StartLevel("Level1/Part1", "Level6_Completed");
		WalkToSecondCheckPoint();
		// The helicopter shot down scores a medal (none saves the part as not completed).
		HoldFire(true);
		Host.Run(3f);
		HoldFire(false);
		Host.Run(4f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
		TestHost.Tap("FullScreenMCButton");
		Host.Run(8f);
		TestHost.Tap("ScoreButton");
		Host.Run(2f);
		Assert.True(PlayerPrefs.GetInt("Level7_Completed") > 0);
		Assert.True(Host.Tap("Level1/Part2"));
	}

	[Fact]
	public void TheLiftCarriesThePlayerAndTheLootSpawnerDropsChests()
	{
		StartLevel("Level1/Part1", "Level6_Completed");
		// The loot spawner rolls its low chance every 2 s: in a minute a chest or a few by it, not one each time.
		Host.Run(60f);
		Touchable[] dropped = System.Array.FindAll(GameObject.Find("Pool").GetComponentsInChildren<Touchable>(true), t => t.getUsed());
		Assert.InRange(dropped.Length, 1, 4);
		Assert.All(dropped, chest => Assert.True(Vector3.Distance(chest.transform.position, new Vector3(-3, 0.5f, 20)) < 3f));

		Walk(KeyCode.W, 5f);
		Assert.Equal(4.3f, World.player.gameObject.transform.position.y, 2);
		Assert.True(GameObject.Find("Buildings_Elevator_01").animation.isPlaying);
		Host.Run(1f);
		Assert.Null(GameObject.Find("Buildings_Elevator_01/lift/BackDoorCollider"));
		Assert.False(Pooled("Elevator01")[0].getUsed());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBoatRunsItsSplineAndSinksTheEnemyBoatThatShootsAtIt()
	{
		StartLevel("Level2/Part0", "Level8_Completed");
		WalkToSecondCheckPoint();
		Host.Run(1f);
		Assert.IsType<BoatPlayer>(World.player);
		Spawnable boat = Pooled("EnemyBoat")[0];
		Vector3 start = boat.transform.position;
		HoldFire(true);
		Host.Run(4f);
		HoldFire(false);
		Assert.NotEqual(start, boat.transform.position);
		Assert.True(World.player.getArmor() < 100f);
		Assert.True(boat.hp <= 0f);
		Assert.Equal("Sink the enemy boat 1/1", Label("objective04_01_02"));
		Assert.True(World.player.gameObject.transform.position.z > 100f);
		// The water keeps 20 ahead of the camera (as the camera stood when it moved, before the camera's own move).
		Assert.InRange(GameObject.Find("Water").transform.position.z - Camera.main.transform.position.z, 19f, 21f);
		Host.Run(12f);
		Assert.False(boat.getUsed());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABoatOnARouteThatDoesNotLoopRunsItToTheLastCheckpoint()
	{
		StartLevel("Level2/Part0", "Level8_Completed");
		// The boat's route ends at its last waypoint, beyond the last checkpoint.
		GameObject.Find("BoatPath").GetComponent<Path>().infinity = false;
		WalkToSecondCheckPoint();
		Host.Run(1f);
		Assert.IsType<BoatPlayer>(World.player);
		Host.Run(20f);
		Assert.True(World.player.gameObject.transform.position.z > 200f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheLootCampLiftRunsAtItsCheckPointAndTheSledRacesPastTheSnowjet()
	{
		StartLevel("Level2/Part1", "Level9_Completed");
		Walk(KeyCode.W, 8.8f);
		Assert.True(GameObject.Find("Elevator02").animation.isPlaying);
		Assert.Equal(3.3f, World.player.gameObject.transform.position.y, 2);
		Host.Run(1.5f);
		Assert.Null(GameObject.Find("Elevator02").GetComponent<Elevator02>());
		Assert.IsType<SlideVehiclePlayer>(World.player);
		Spawnable jet = Pooled("Snowjet")[0];
		HoldFire(true);
		Host.Run(3f);
		HoldFire(false);
		Assert.True(jet.hp <= 0f);
		Assert.Equal("Destroy the snowjet 1/1", Label("objective04_02_02"));
		Assert.True(World.player.gameObject.transform.position.z > 100f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoldiersWalkRunShootThrowRollDieAndComeBackFromThePool()
	{
		StartLevel("Level3/Part0", "Level11_Completed");
		Random.seed = 11;
		Walk(KeyCode.W, 1.5f);
		Soldier walker = (Soldier)Pooled("Grenadier")[0];
		Vector3 was = walker.transform.position;
		Host.Run(1f);
		Assert.True(walker.animation.IsPlaying("hero_gun_walk_01"));
		Assert.NotEqual(was, walker.transform.position);

		// The wave comes at the player, shoots, rolls and throws; held fire cuts them down.
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		bool thrown = false;
		HoldFire(true);
		for (int i = 0; i < 100; i++) {
			Host.Run(0.2f);
			foreach (Spawnable s in Pooled("Grenadier"))
				foreach (string a in new string[] { "hero_gun_run_01", "hero_gun_shoot_01", "hero_roll_left_01", "hero_roll_right_01", "hero_death_01" })
					if (s.animation.IsPlaying(a))
						seen.Add(a);
			thrown |= System.Array.Exists(GameObject.Find("Pool/Grenade").GetComponentsInChildren<Bullet>(true), b => b.getUsed());
		}
		HoldFire(false);
		Assert.Subset(seen, new System.Collections.Generic.HashSet<string> { "hero_gun_run_01", "hero_gun_shoot_01", "hero_death_01" });
		Assert.True(seen.Contains("hero_roll_left_01") || seen.Contains("hero_roll_right_01"));
		Assert.True(thrown);
		Assert.True(World.player.getArmor() < 100f);
		Assert.NotEqual("Kill the grenadiers 0/4", Label("objective05_01_02"));

		// The dead go back to the pool; the ambush further on takes them out again, as new.
		Spawnable dead = System.Array.Find(Pooled("Grenadier"), s => s.hp <= 0f && !s.getUsed());
		Assert.NotNull(dead);
		Assert.False(dead.gameObject.activeSelf);
		Walk(KeyCode.W, 9f);
		Host.Run(1f);
		Assert.Contains(Pooled("Grenadier"), s => s.getUsed() && s.transform.position.z > 100f && s.hp == 10f && s.collider.enabled);
		// The one that faded out before is back in full view, and killed again it fades only after its death animation.
		Assert.True(dead.getUsed());
		dead.hit(dead.hp, dead.transform.position, null);
		Host.Run(0.5f);
		Assert.Equal(1f, dead.transform.Find("GrenadierGun_model").renderer.sharedMaterial.color.a);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AGrenadierTakenBackFromThePoolByTheAmbushNoLongerCountsForItsFormerObjective()
	{
		StartLevel("Level3/Part0", "Level11_Completed");
		Walk(KeyCode.W, 1.5f);
		Host.Run(1f);
		// The kill objective's first two (from its spawn point at 0, 45) fall; its second wave comes.
		foreach (Spawnable s in Pooled("Grenadier"))
			if (s.getUsed() && Vector3.Distance(s.transform.position, new Vector3(0, 0, 45)) < 5f)
				s.hit(s.hp, s.transform.position, World.player);
		Host.Run(0.5f);
		Assert.Equal("Kill the grenadiers 2/4", Label("objective05_01_02"));
		// Back out of range while the fallen go back to the pool, then on to the ambush, which takes them out again.
		Walk(KeyCode.S, 1.5f);
		Host.Run(15f);
		Walk(KeyCode.W, 12f);
		Host.Run(1f);
		Spawnable[] ambush = System.Array.FindAll(Pooled("Grenadier"), s => s.getUsed() && s.transform.position.z > 100f);
		Assert.Equal(2, ambush.Length);
		foreach (Spawnable s in ambush)
			s.hit(s.hp, s.transform.position, World.player);
		Host.Run(0.5f);
		Assert.Equal("Kill the grenadiers 2/4", Label("objective05_01_02"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABunkerTurretFiresUntilShotDownIntoItsWreck()
	{
		StartLevel("Level3/Part0", "Level11_Completed");
		World.player.setPosition3D(new Vector3(0, 0, 115));
		Host.Run(2f);
		Building bunker = GameObject.Find("Buildings/Turret01").GetComponent<Building>();
		Weapon turret = bunker.GetComponentInChildren<Weapon>();
		Assert.True(turret.getNoShot() > 0);

		HoldFire(true);
		Host.Run(3f);
		HoldFire(false);
		Assert.True(bunker.destroyed);
		Assert.True(ObjectiveHandler.checkObjective("objective05_01_03"));
		Assert.True(bunker.transform.Find("static").gameObject.activeSelf);
		int shots = turret.getNoShot();
		Host.Run(2f);
		Assert.Equal(shots, turret.getNoShot());
		Assert.Empty(Engine.Errors);
	}
}
