using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The arena (Arena_01_Scene) started from the menu by a signed-in player: waves, off-screen arrows, the arena's end.
public class ArenaTests
{
	const string Wave = "UI Root/Panel/ArenaWave/Center/Label";

	static void StartArena(string id)
	{
		// A new server: the league starts empty.
		Host.serverAddress = null;
		TestHost.StartSignedIn(id, id);
		TestHost.Tap("MainScreenArena");
		TestHost.Tap("ArenaNext");
		Host.Run(3f);
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	/// The living soldiers of the arena.
	static List<Spawnable> Enemies()
	{
		List<Spawnable> found = new List<Spawnable>();
		foreach (GameObject go in Teams.TeamBList)
			if (go.activeInHierarchy && go.GetComponent<Spawnable>().hp > 0f)
				found.Add(go.GetComponent<Spawnable>());
		return found;
	}

	/// Each soldier takes the hit a bullet of the player's deals when it lands (Bullet.bulletHit).
	static void Kill(List<Spawnable> enemies)
	{
		foreach (Spawnable s in enemies)
			s.hit(s.hp, s.transform.position, World.player);
		Host.Run(0.5f);
	}

	static int Arrows()
	{
		int n = 0;
		foreach (Transform t in GameObject.Find("UI Root/Panel/EnemyIndicators").transform)
			if (t.gameObject.activeSelf)
				n++;
		return n;
	}

	[Fact]
	public void EachWaveSpawnsItsSoldiersWhoComeForThePlayerAndKillingThemStartsTheNext()
	{
		// On a phone set to a language that writes a decimal comma.
		System.Globalization.CultureInfo was = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		try {
			PlayWaves();
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = was;
		}
	}

	static void PlayWaves()
	{
		StartArena("arena-waves");
		Assert.Equal("1", Label(Wave));
		Assert.Equal("Wave 1: kill the enemies 0/3", Label("UI Root/Panel/LeftTopAnchor/Objectives/ObjectiveLABEL_arena_wave01"));
		List<Spawnable> first = Enemies();
		Assert.Equal(3, first.Count);
		Vector3 player = World.player.gameObject.transform.position;
		float far = Vector3.Distance(first[0].transform.position, player);
		Host.Run(2f);
		Assert.True(Vector3.Distance(first[0].transform.position, player) < far - 4f);

		Kill(first);
		Assert.Equal("Wave 1: kill the enemies 3/3", Label("UI Root/Panel/LeftTopAnchor/Objectives/ObjectiveLABEL_arena_wave01"));
		Host.Run(7f);
		Assert.Equal("300", Label("UI Root/Panel/RightTopAnchor/Score"));

		Assert.Equal("2", Label(Wave));
		Assert.Equal("Wave 2: kill the enemies 0/6", Label("UI Root/Panel/LeftTopAnchor/Objectives/ObjectiveLABEL_arena_wave02"));
		List<Spawnable> second = Enemies();
		Assert.Equal(6, second.Count);
		// Wave 2's multipliers: HP 1.2 (soldiers have 30), score 2.
		Assert.Equal(36f, second[0].hp, 3);
		Kill(second.GetRange(0, 1));
		Host.Run(2f);
		Assert.Equal("500", Label("UI Root/Panel/RightTopAnchor/Score"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachWaveComesFromTheSpawnPointsFarthestFromThePlayer()
	{
		StartArena("arena-far");
		Kill(Enemies());
		// The player steps to the left: the next wave comes from the right.
		Input.PressKey(KeyCode.A);
		Host.Run(1.5f);
		Input.ReleaseKey(KeyCode.A);
		for (int i = 0; i < 50 && Enemies().Count == 0; i++)
			Host.Run(0.2f);
		Assert.Equal(6, Enemies().Count);
		Assert.All(Enemies(), s => Assert.True(s.transform.position.x > 10f));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AWaveWithMoreEntriesThanSpawnPointsStillSendsItsJeep()
	{
		StartArena("arena-entries");
		// Four soldier entries use up the four spawn points; the jeep takes a path point.
		ObjectiveHandler.Objective wave = new ObjectiveHandler.Objective();
		wave.name = "arena_wave01";
		for (int i = 0; i < 4; i++)
			wave.spawns.Add(new ObjectiveHandler.Spawn { prefabName = "Soldier_Arena_01", count = 1 });
		wave.spawns.Add(new ObjectiveHandler.Spawn { prefabName = "EnemyJeep", count = 1 });
		World.player.GetComponent<MobileTriggerHandler>().trigger(wave);
		Host.Run(0.5f);
		Assert.Equal(8, Enemies().Count);
		Assert.Contains(Enemies(), s => s is Automobil);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AfterTheLastWaveNoFurtherWaveStarts()
	{
		StartArena("arena-last");
		// Each wave takes the player a few seconds (time for the last wave's fallen to go back to the pool).
		for (int wave = 1; wave <= 10; wave++) {
			for (int i = 0; i < 50 && Enemies().Count == 0; i++)
				Host.Run(0.2f);
			Host.Run(4f);
			Assert.Equal(wave.ToString(), Label(Wave));
			Kill(Enemies());
		}
		Host.Run(10f);
		Assert.Equal("10", Label(Wave));
		Assert.Empty(Enemies());
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSecondWavesJeepDrivesItsGridPathAtThePlayer()
	{
		StartArena("arena-jeep");
		Kill(Enemies());
		Host.Run(7f);
		Spawnable jeep = Enemies().Find(s => s is Automobil);
		Vector3 player = World.player.gameObject.transform.position;
		float far = Vector3.Distance(jeep.transform.position, player);
		// Spawned at the grid's corner nearest its spawn point, it turns onto the waypoints that lead to the player.
		Host.Run(6f);
		Assert.True(Vector3.Distance(jeep.transform.position, player) < far - 10f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoldiersOutOfViewGetAnEdgeArrowThatIsFreedWhenTheyDie()
	{
		StartArena("arena-arrows");
		List<Spawnable> enemies = Enemies();
		Host.Run(0.5f);
		Assert.Equal(3, Arrows());
		// They come from the left, beyond the view: the arrows sit on the left of the screen's centre.
		foreach (Transform t in GameObject.Find("UI Root/Panel/EnemyIndicators").transform)
			Assert.True(!t.gameObject.activeSelf || t.position.x < -0.5f);

		// The third is kept well beyond the view's edge (it walks in from just outside it).
		enemies[2].transform.position += new Vector3(-20f, 0f, 0f);
		Kill(enemies.GetRange(0, 2));
		Assert.Equal(1, Arrows());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WhenTheSoldiersKillThePlayerTheResultsCountUpAndTheScoreGoesToTheLeague()
	{
		StartArena("arena-end");
		Kill(Enemies().GetRange(0, 1));
		for (int i = 0; i < 60 && InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame; i++)
			Host.Run(1f);
		Host.Run(3f);
		Assert.Equal(InGameGuiHandler.GameState.missionFailed, InGameGuiHandler.getGameState());
		Assert.Equal("You are down!", Label("UI Root/ArenaFinish/Center/ArenaFinish/Title"));

		TestHost.Tap("ArenaButton");
		Assert.Null(GameObject.Find("ArenaFinish"));
		// Not tappable while the results count up.
		Assert.False(Host.Tap("ArenaScoreButton"));
		// Counting up: stored when the count ends.
		Assert.NotEqual("Score : 100", Label("UI Root/ArenaScoreMenu/Center/Score"));
		Assert.Equal("", PlayerPrefs.GetString("Action"));
		Host.Run(4f);
		Assert.Equal("Score : 100", Label("UI Root/ArenaScoreMenu/Center/Score"));
		Assert.Equal("Wave : 1", Label("UI Root/ArenaScoreMenu/Center/Wave"));
		Assert.StartsWith("Time : ", Label("UI Root/ArenaScoreMenu/Center/Time"));
		Assert.Equal("ArenaContinue", PlayerPrefs.GetString("Action"));
		Assert.Equal(100, PlayerPrefs.GetInt("LastScore"));

		TestHost.Tap("ArenaScoreButton");
		Host.Run(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("100", Label("UI Root/Panel/ArenaScreen/Center/Scroll View/Grid/Item0/Score"));
		Assert.Empty(Engine.Errors);
	}
}
