/*
 * Plays Level_01_001 the way a player would, through simulated keys, touches and the mouse.
 * Results are read back from World, the player, PlayerPrefs and HUD labels. Start opens the
 * mission from the menu with Level00_Completed saved plus any extra setup, and Hold and RunUntil
 * advance simulated time. The small helpers read HUD labels and bar fills by path. Positions are
 * often set directly with setPosition3D to skip walking, and some tests fix the random seed before
 * playing.
 */
using UnityEngine;
using Xunit;

/// The missions on foot (Level_01_001_Scene, opened from the menu as a player does): World and the HUD.
public class MissionTests
{
	const string Panel = "UI Root/Panel/";

	/// Opens Level_01_001 from the menu.
	static void Start(System.Action saved = null)
	{
		// The caller's setup runs after Level00_Completed is set, inside the same setup, so it can
		// add or override saved values before the mission loads.
		TestHost.StartMission(1, () => {
			PlayerPrefs.SetInt("Level00_Completed", 1);
			if (saved != null)
				saved();
		});
		Assert.Equal("Level_01_001_Scene", Application.loadedLevelName);
	}

	static void Hold(KeyCode key, float seconds)
	{
		Input.PressKey(key);
		Host.Run(seconds);
		Input.ReleaseKey(key);
		// One more frame after the release lets the game see the key up before the next step.
		Host.Run(Host.FrameTime);
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	/// The ammo label of a weapon's icon, wherever the HUD put the icon (the current one sits bottom right).
	static string Ammo(string icon)
	{
		// GameObject.Find returns null when the icon is not under the top anchor, so ?? tries the
		// bottom anchor next.
		GameObject go = GameObject.Find(Panel + "RightTopAnchor/" + icon + "_Player01/Label") ?? GameObject.Find(Panel + "RightBottomAnchor/" + icon + "_Player01/Label");
		return go.GetComponent<UILabel>().text;
	}

	static float Fill(string path)
	{
		// path is HpBar or ArmourBar, and a full bar reads 1.
		return GameObject.Find(Panel + "LeftTopAnchor/HpBarBG/" + path).GetComponent<UISprite>().fillAmount;
	}

	/// Where the player sees a HUD anchor on the screen (pixels from the bottom left): UI Root fits 720 units to the height.
	static Vector3 UiScreenPoint(string path)
	{
		// UI Root's 720-unit height gives k pixels per unit. A 1080-pixel screen gives k = 1.5, so
		// an anchor at local x −400 sits 600 pixels left of the screen centre. Only the anchor's
		// own localPosition is read, so any offset of its parent is ignored.
		Vector3 l = GameObject.Find(path).transform.localPosition;
		float k = Screen.height / 720f;
		return new Vector3(Screen.width / 2f + l.x * k, Screen.height / 2f + l.y * k, 0f);
	}

	[Fact]
	public void LevelStartAppliesDifficultyAndUpgradesAndShowsTheHud()
	{
		Start(() => {
			PlayerPrefs.SetString("Difficulty", "Hard");
			PlayerPrefs.SetInt("HealthUpgrade", 2);
			PlayerPrefs.SetInt("ArmorUpgrade", 1);
		});
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		// Each health upgrade level adds 15 to the base 100, so level 2 gives 130. The one armour
		// level gives 115, and Hard sets the multiplier to 1.3.
		Assert.Equal(130f, World.player.getHP(), 3);
		Assert.Equal(115f, World.player.getArmor(), 3);
		Assert.Equal(1f, Fill("HpBar"));
		Assert.Equal(1f, Fill("ArmourBar"));
		Assert.Equal(1.3f, World.GetHPMultiplier());
		Assert.Equal("0", Label(Panel + "RightTopAnchor/Score"));
		// The RPG icon is read straight from the top anchor, while the shotgun goes through Ammo,
		// which finds it in either place.
		Assert.Equal("5", Label(Panel + "RightTopAnchor/icon_rpg_Player01/Label"));
		Assert.Equal("20", Ammo("icon_shotgun"));
		Assert.Equal("Kill the patrol 0/3", Label(Panel + "LeftTopAnchor/Objectives/ObjectiveLABEL_objective02_01_kill"));
		Assert.Empty(Engine.Errors);

		// A difficulty the code does not know plays as Normal.
		Start(() => PlayerPrefs.SetString("Difficulty", "Insane"));
		Assert.Equal(1f, World.GetHPMultiplier());
		Assert.Equal(100f, World.player.getHP());
	}

	[Fact]
	public void QualityComesBackAtFullFrameRateAndDropsOnSlowFrames()
	{
		Start();
		int best = References.defaultQualitySettings;
		// At the game's 30 frames a second the quality is back at its best within seconds.
		Host.Run(4f);
		Assert.Equal(best, QualitySettings.GetQualityLevel());
		// On a slow phone, 10 frames a second, it drops a level.
		for (int i = 0; i < 200; i++)
			Engine.Frame(0.1f);
		Assert.Equal(best - 1, QualitySettings.GetQualityLevel());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SticksAndKeysMoveAimAndFire()
	{
		Start();
		Vector3 start = World.player.gameObject.transform.position;
		Hold(KeyCode.W, 1f);
		Hold(KeyCode.D, 1f);
		Vector3 p = World.player.gameObject.transform.position;
		Assert.True(p.z > start.z + 5f && p.x > start.x + 3f, "WASD moved to " + p);

		// The left stick: a finger right of its centre walks right, the knob follows the finger and springs back.
		Vector3 left = UiScreenPoint(Panel + "LeftBottomAnchor");
		Transform knob = GameObject.Find(Panel + "LeftJoy").transform;
		// The touch starts 40 pixels right of the left anchor's centre and is held for a second.
		Input.SetTouches(new Touch(0, new Vector2(left.x + 40, left.y), TouchPhase.Began));
		Host.Run(1f);
		Vector3 q = World.player.gameObject.transform.position;
		Assert.True(q.x > p.x + 3f, "stick moved to " + q);
		// The knob rests at local x −1000 when untouched, and while held it moves in past −900.
		Assert.True(knob.localPosition.x > -900f);
		Input.SetTouches();
		Host.Run(0.1f);
		Assert.Equal(-1000f, knob.localPosition.x);

		// The right stick fires the current weapon the way it points; the arrow keys too.
		int shotgun = World.player.getWeaponBullet(2);
		World.player.setCurrentWeapon(2);
		Vector3 right = UiScreenPoint(Panel + "RightBottomAnchor");
		// The mouse pressed 40 pixels above the right anchor's centre acts as the right stick. The
		// release passes Vector3.zero with the button up.
		Input.SetMouse(right + new Vector3(0, 40, 0), true);
		Host.Run(1f);
		Input.SetMouse(Vector3.zero, false);
		Assert.True(World.player.getWeaponBullet(2) < shotgun);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AHeroWithoutTheTargetArrowShootsWithAndWithoutATarget()
	{
		Start();
		// As a hero model without the arrow child leaves it (loadAvatar finds none).
		typeof(Player).GetField("targetArrow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(World.player, null);
		Hold(KeyCode.UpArrow, 0.5f);
		// Then at the patrol, locked on.
		Hold(KeyCode.W, 2.6f);
		Input.PressKey(KeyCode.UpArrow);
		// getTarget returns the player's own object while nothing is locked on. The loop waits up
		// to 40 × 0.25 s = 10 s for a lock, then fires for half a second more.
		for (int i = 0; i < 40 && World.player.getTarget() == World.player.gameObject; i++)
			Host.Run(0.25f);
		Host.Run(0.5f);
		Input.ReleaseKey(KeyCode.UpArrow);
		Assert.NotNull(World.player.getTarget().GetComponent<Soldier>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WeaponsFireCountDownRunDryAndSwitch()
	{
		Start();
		// Tapping the shotgun icon selects weapon 2, and half a second of fire spends one shell,
		// from 20 to 19.
		Host.Tap(Panel + "RightTopAnchor/icon_shotgun_Player01");
		Assert.Equal(2, World.player.getCurrentWeapon());
		Hold(KeyCode.UpArrow, 0.5f);
		Assert.Equal("19", Ammo("icon_shotgun"));

		// The last round, then a click on empty: the out-of-ammo hint and back to the first weapon.
		World.player.setWeaponBullet(2, 1);
		Host.Run(1f);
		// The 1.5 s hold fires the single shell and then meets an empty weapon, which switches to
		// weapon 0 and shows the hint.
		Hold(KeyCode.UpArrow, 1.5f);
		Assert.Equal("0", Ammo("icon_shotgun"));
		Assert.Equal(0, World.player.getCurrentWeapon());
		Assert.Contains("Out of ammo!", Host.Show());

		// Key 2 selects index 1, so the number keys count from 1.
		Hold(KeyCode.Alpha2, 0.1f);
		Assert.Equal(1, World.player.getCurrentWeapon());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BulletsKillSoldiersForScoreObjectiveAndLootScaledByDifficulty()
	{
		Start(() => PlayerPrefs.SetString("Difficulty", "Hard"));
		// The seed fixes the run's random rolls, so the fight plays out the same each time.
		Random.seed = 3;
		Hold(KeyCode.W, 2.6f);
		Soldier[] soldiers = System.Array.ConvertAll(Teams.TeamBList.ToArray(), go => go.GetComponent<Soldier>());
		Assert.Equal(3, soldiers.Length);
		// Hard's 1.3 multiplier gives each soldier 39 HP, that is 1.3 × 30.
		Assert.Equal(39f, soldiers[0].hp, 3);

		// The player's bullets kill.
		Input.PressKey(KeyCode.UpArrow);
		// Fire is held for up to 60 × 0.5 s = 30 s, stopping as soon as the objective counter
		// leaves 0/3.
		for (int i = 0; i < 60 && Label(Panel + "LeftTopAnchor/Objectives/ObjectiveLABEL_objective02_01_kill") == "Kill the patrol 0/3"; i++)
			Host.Run(0.5f);
		Input.ReleaseKey(KeyCode.UpArrow);
		Assert.Equal("Kill the patrol 1/3", Label(Panel + "LeftTopAnchor/Objectives/ObjectiveLABEL_objective02_01_kill"));
		// Three more seconds let the score settle at 150 and leave the floating +100 text in the
		// pool. The true argument below includes inactive labels in the search.
		Host.Run(3f);
		Assert.Equal("150", Label(Panel + "RightTopAnchor/Score"));
		Assert.Contains(GameObject.Find("Pool/3DText").GetComponentsInChildren<UILabel>(true), l => l.text == "+100");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReachingACheckpointSavesShowsItsObjectivesAndBulletsDoNotTripIt()
	{
		Start();
		// Shots from short of the second checkpoint fly through it: only the player reaches it.
		World.player.setPosition3D(new Vector3(0, 0, 60));
		Hold(KeyCode.UpArrow, 2f);
		Assert.True(GameObject.Find("CheckPoints/CheckPoint02") != null);
		// Level2_CheckPointReached counts the checkpoints passed: 0 before this one, 1 after it,
		// and 2 at the last.
		Assert.Equal(0, PlayerPrefs.GetInt("Level2_CheckPointReached"));

		Hold(KeyCode.W, 3f);
		Assert.Null(GameObject.Find("CheckPoints/CheckPoint02"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level2_CheckPointReached"));
		// The shotgun's count at the checkpoint is saved with it, and a retry later restores it.
		Assert.Equal(World.player.getWeaponBullet(2), PlayerPrefs.GetInt("Level2_Weapon2Bullet"));
		// false limits the search to active labels, so the Checkpoint text must be showing now.
		Assert.Contains(GameObject.Find("Pool/3DText").GetComponentsInChildren<UILabel>(false), l => l.text == "Checkpoint");
		Assert.Equal("Destroy the bunker 0/1", Label(Panel + "LeftTopAnchor/Objectives/ObjectiveLABEL_objective02_01_destroy"));

		// The crates only spark when shot.
		World.player.setPosition3D(new Vector3(-8, 0, 38));
		Hold(KeyCode.UpArrow, 0.5f);
		// true searches inactive pool members too, and any one whose getUsed is true shows a spark
		// was spawned.
		Assert.Contains(GameObject.Find("Pool/p_hit_sparks_01").GetComponentsInChildren<OnHitHandler>(true), h => h.getUsed());

		// The bunker: shot down, it counts and its objective completes.
		World.player.setPosition3D(new Vector3(0, 0, 110));
		Hold(KeyCode.RightArrow, 4f);
		Assert.True(GameObject.Find("Buildings/Bunker01").GetComponent<Building>().destroyed);
		Assert.True(ObjectiveHandler.checkObjective("objective02_01_destroy"));
		Assert.Empty(Engine.Errors);
	}

	static void RunUntil(System.Func<bool> done, float seconds)
	{
		// Steps one frame at a time and stops at the first frame where done is true, or after
		// seconds. It never fails by itself, so callers assert afterwards.
		for (float t = 0f; t < seconds && !done(); t += Host.FrameTime)
			Host.Run(Host.FrameTime);
	}

	[Fact]
	public void EnemyFireTakesArmourThenHpAndDeathOffersTryAgainFromTheCheckpoint()
	{
		Start();
		// From z 28, a 6.5 s walk passes the first checkpoint with 7 shells, the count saved
		// there.
		World.player.setPosition3D(new Vector3(0, 0, 28));
		World.player.setWeaponBullet(2, 7);
		Hold(KeyCode.W, 6.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Level2_CheckPointReached"));
		// Armour takes the first enemy hits, so HP is still 100 when armour drops.
		RunUntil(() => World.player.getArmor() < 100f, 10f);
		Assert.Equal(100f, World.player.getHP());
		Assert.True(Fill("ArmourBar") < 1f);

		// HP 4 makes the next hit fatal, and the short run after it lets the blood overlay turn
		// on.
		World.player.setHP(4f);
		RunUntil(() => World.player.getHP() < 4f, 15f);
		Host.Run(0.1f);
		Assert.True(GameObject.Find(Panel + "Blood/BloodTopRight").GetComponent<UITexture>().enabled);
		RunUntil(() => InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.missionFailed, 5f);
		Assert.Equal(InGameGuiHandler.GameState.missionFailed, InGameGuiHandler.getGameState());
		Assert.Contains("NormalTips: Tip:", Host.Show());
		// Tapping the full-screen button moves missionFailed on to gameOver and its menu.
		TestHost.Tap("FullScreenMFButton");
		Assert.Equal(InGameGuiHandler.GameState.gameOver, InGameGuiHandler.getGameState());

		// No energy: TryAgain says so and the game-over menu stays.
		PlayerPrefs.SetInt("Energy", 0);
		TestHost.Tap("TryAgain");
		Assert.Equal("Not enough energy", Label("UI Root/Footer/Message"));
		Assert.Equal(InGameGuiHandler.GameState.gameOver, InGameGuiHandler.getGameState());

		PlayerPrefs.SetInt("Energy", 1);
		// TryAgain spends the one energy and restarts the player at the checkpoint, z near 80,
		// with full HP and the 7 saved shells.
		TestHost.Tap("TryAgain");
		Host.Run(2f);
		Assert.Equal(0, PlayerPrefs.GetInt("Energy"));
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Assert.Equal(80f, World.player.gameObject.transform.position.z, 1);
		Assert.Equal(100f, World.player.getHP());
		Assert.Equal(7, World.player.getWeaponBullet(2));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BloodShowsAtEachHitAndFadesOut()
	{
		Start();
		UITexture blood = GameObject.Find(Panel + "Blood/BloodTopRight").GetComponent<UITexture>();
		// A 130 hit shows the blood, and after 3 s it has faded and is disabled.
		World.player.hit(130f, Vector3.zero);
		Host.Run(0.1f);
		Assert.True(blood.enabled);
		Host.Run(3f);
		Assert.False(blood.enabled);
		// A small hit after the fade shows it again, faintly.
		World.player.hit(10f, Vector3.zero);
		Host.Run(0.1f);
		Assert.True(blood.enabled);
		// The faint alpha between 0.05 and 0.1 follows the small 10-point hit.
		Assert.InRange(blood.alpha, 0.05f, 0.1f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseFreezesReturnResumesRestartCostsEnergyAndExitFails()
	{
		Start();
		TestHost.Tap("Pause");
		Assert.Equal(InGameGuiHandler.GameState.pause, InGameGuiHandler.getGameState());
		Vector3 p = World.player.gameObject.transform.position;
		Hold(KeyCode.W, 1f);
		Assert.Equal(p, World.player.gameObject.transform.position);
		TestHost.Tap("Return");
		Host.Run(1f);
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Assert.False(GameObject.Find("UI Root/PauseMenu") != null);
		Hold(KeyCode.W, 1f);
		Assert.True(World.player.gameObject.transform.position.z > p.z + 5f);

		// Paused, the header shows the energy the clock has refilled meanwhile.
		PlayerPrefs.SetInt("Energy", 2);
		// An EnergyFillTime of 1 lies far in the past, so the refill seen on pause tops energy up
		// to the full 10 and Bar9 shows.
		PlayerPrefs.SetInt("EnergyFillTime", 1);
		TestHost.Tap("Pause");
		Host.Run(1f);
		Assert.Equal(10, PlayerPrefs.GetInt("Energy"));
		Assert.NotNull(GameObject.Find("UI Root/Header_ingame/Top/Background/EnergyBars/Bar9"));
		PlayerPrefs.SetInt("Energy", 0);
		TestHost.Tap("Restart");
		Assert.Equal("Not enough energy", Label("UI Root/Footer/Message"));
		PlayerPrefs.SetInt("Energy", 3);
		// Restart with 3 energy costs one, leaving 2, and puts the player back at the start z.
		TestHost.Tap("Restart");
		Host.Run(2f);
		Assert.Equal(2, PlayerPrefs.GetInt("Energy"));
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Assert.Equal(p.z, World.player.gameObject.transform.position.z, 1);

		TestHost.Tap("Pause");
		Assert.True(Host.Tap("Exit"));
		// Exit saves Action as Fail before the scene change, checked ahead of the 2 s run that
		// loads MainMenu.
		Assert.Equal("Fail", PlayerPrefs.GetString("Action"));
		Host.Run(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheLastCheckpointCompletesTheMissionWithMedalCreditsAndTheNextPart()
	{
		Start();
		World.player.setPosition3D(new Vector3(0, 0, 110));
		// The bunker is destroyed first. A 5 s walk then reaches the second and last checkpoint,
		// which ends the mission.
		Hold(KeyCode.RightArrow, 4f);
		Hold(KeyCode.W, 5f);
		Assert.Equal(2, PlayerPrefs.GetInt("Level2_CheckPointReached"));
		Host.Run(4.5f);
		Assert.Equal(InGameGuiHandler.GameState.missionComplete, InGameGuiHandler.getGameState());
		TestHost.Tap("FullScreenMCButton");
		Host.Run(8f);
		Assert.True(GameObject.Find("UI Root/ScoreMenu/Center/GoldMedal") != null);
		Assert.Equal("30 Credit", Label("UI Root/ScoreMenu/Center/Credit"));
		// 530 is the earlier balance plus the 30 credits shown on the score menu.
		Assert.Equal(530, PlayerPrefs.GetInt("Credit"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level2_Completed"));
		Assert.Equal(300, PlayerPrefs.GetInt("HScore_0_1"));
		// Continue is the saved action the menu reads on return. There the header shows credit
		// 530, and Part2 now takes a tap.
		Assert.Equal("Continue", PlayerPrefs.GetString("Action"));

		TestHost.Tap("ScoreButton");
		Host.Run(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("credit: 530", Host.Show());
		Assert.True(Host.Tap("Part2"));
		Assert.Empty(Engine.Errors);
	}
}
