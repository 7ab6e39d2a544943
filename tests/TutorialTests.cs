/*
 * Drives level 0's tutorial through simulated key presses and checks what the HUD, the cameras,
 * the objective labels, the saved flags and the ammo show at each step. Small helpers hold keys
 * for set times, aim at enemies and read the objectives. One test plays every step; the other
 * starts with TutorialDone already saved and taps Skip. Both tests end by leaving to the main menu
 * and requiring that the engine logged no errors.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Unlike a bare press, this lets another 0.1 s pass after the release, so the caller's
	/// assertions see the state after the key is up.
	/// </summary>
	static void Walk(KeyCode key, float seconds)
	{
		Input.PressKey(key);
		Host.Run(seconds);
		Input.ReleaseKey(key);
		Host.Run(0.1f);
	}

	/// Lines up with the nearest live enemy (strafing) and fires straight ahead (the arrow key) until done.
	static void ShootUntil(string objective, float seconds)
	{
		ShootUntil(() => Objectives().Contains(objective), seconds);
	}

	/// <summary>
	/// The time budget grows by 0.2 per pass even when a sideways step runs shorter, so the loop
	/// can end before the full seconds of game time have passed.
	/// </summary>
	static void ShootUntil(System.Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.2f) {
			// Only active enemies with hp above zero count, so a dying soldier still in the scene
			// is not chosen as a target.
			GameObject enemy = Teams.GetClosestEnemy(Teams.TeamBList.FindAll(e => e.activeInHierarchy && e.GetComponent<Spawnable>().hp > 0f), World.player.getPosition3D());
			// With no enemy left, dx is 0 and fire stays UpArrow, so the loop keeps firing ahead
			// until done() holds or the budget runs out.
			float dx = enemy == null ? 0f : enemy.transform.position.x - World.player.getPosition3D().x;
			// In line with it, fire towards it (ahead or behind); else step sideways into line.
			KeyCode fire = enemy != null && enemy.transform.position.z < World.player.getPosition3D().z ? KeyCode.DownArrow : KeyCode.UpArrow;
			// Within 0.3 units it fires; otherwise it strafes for dx/6 seconds, capped at 0.2: dx
			// 0.6 gives D for 0.1 s, dx -1.2 gives A for 0.2 s.
			KeyCode key = Mathf.Abs(dx) < 0.3f ? fire : (dx > 0 ? KeyCode.D : KeyCode.A);
			Input.PressKey(key);
			Host.Run(key == fire ? 0.2f : Mathf.Min(0.2f, Mathf.Abs(dx) / 6f));
			Input.ReleaseKey(key);
		}
		Host.Run(0.1f);
	}

	static void Press(KeyCode key)
	{
		Input.PressKey(key);
		Host.Run(0.1f);
		Input.ReleaseKey(key);
	}

	/// <summary>
	/// Joins the active, non-empty objective labels, each followed by ";", so one objective reads
	/// "Walk to the marked place;" and checks can compare exactly or use Contains.
	/// </summary>
	static string Objectives()
	{
		string s = "";
		foreach (UILabel l in GameObject.Find("UI Root").transform.Find("Panel/LeftTopAnchor/Objectives").GetComponentsInChildren<UILabel>(false))
			if (l.text != "")
				s += l.text + ";";
		return s;
	}

	/// Back to the menu, as a player leaves.
	static void Exit()
	{
		TestHost.Tap("Pause");
		TestHost.Tap("Exit");
		Host.Run(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TutorialHidesTheHudWalksItsStepsAndHandsThePlayerBack()
	{
		TestHost.StartMission(0);
		// The first checkpoint raised by 0.1 on y; this is compared exactly with the hero's
		// position once the tutorial ends.
		Vector3 start = GameObject.Find("CheckPoints").transform.GetChild(0).position + new Vector3(0, 0.1f, 0);
		// After the intro the tutorial takes the hero to its area.
		for (int i = 0; i < 100 && World.player.getPosition3D() != new Vector3(204, 20, 220); i++)
			Host.Run(0.1f);
		Host.Run(0.5f);
		Assert.False(InGameGuiHandler.hpBarBG.activeSelf);
		Assert.False(InGameGuiHandler.icons[0].activeSelf);
		Assert.False(InGameGuiHandler.skipTutorial.activeSelf);
		Assert.True(GameObject.Find("Tutorial Camera").GetComponent<Camera>().enabled);
		Assert.False(CameraHandler.mainCamera.enabled);
		Assert.Equal("Walk to the marked place;", Objectives());

		Walk(KeyCode.W, 2f);
		Assert.Contains("Move down to the marked place", Objectives());
		Walk(KeyCode.S, 3f);
		Assert.Contains("Shoot the soldier with the right stick", Objectives());
		Host.Run(0.5f);
		Assert.Single(Teams.TeamBList);
		Assert.True(InGameGuiHandler.rightCircle.gameObject.activeSelf);
		ShootUntil("Pick up the shotgun", 20f);
		Assert.Equal(0, World.player.getWeaponBullet(0));
		Walk(KeyCode.D, 1f);
		Assert.Contains("Kill the soldiers 0/3", Objectives());
		Assert.True(InGameGuiHandler.icons[2].activeSelf);
		Press(KeyCode.Alpha3);
		ShootUntil("Pick up the RPG", 30f);
		Assert.Contains("Kill the soldiers 3/3", Objectives());
		Walk(KeyCode.A, 2f);
		Assert.Contains("Destroy the jeep with the RPG", Objectives());
		Press(KeyCode.Alpha2);
		ShootUntil(() => PlayerPrefs.GetInt("TutorialDone") == 1, 30f);
		Host.Run(1.5f);

		// Done: the player is back at the first checkpoint with the HUD, its camera and the ammo the tutorial leaves.
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
		Assert.Equal(start, World.player.getPosition3D());
		Assert.True(CameraHandler.mainCamera.enabled);
		Assert.True(InGameGuiHandler.hpBarBG.activeSelf);
		// The three weapons' ammo is compared as one array, so a mismatch shows every count at
		// once.
		Assert.Equal(new int[] { -1, 10, 25 }, new int[] { World.player.getWeaponBullet(0), World.player.getWeaponBullet(1), World.player.getWeaponBullet(2) });
		Assert.Equal(0, World.player.getCurrentWeapon());
		Exit();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkipShowsOnceTheTutorialWasDoneAndHandsThePlayerBackAtOnce()
	{
		// TutorialDone is saved before the menu starts, so the level finds the tutorial already
		// done and shows the Skip button.
		TestHost.StartMenu(() => PlayerPrefs.SetInt("TutorialDone", 1));
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("Part0");
		TestHost.Tap("LevelSelectNext");
		TestHost.Tap("UpgradeNext");
		while (GameObject.Find("SkipTutorial") == null)
			Host.Run(Host.FrameTime);
		Vector3 start = World.player.getPosition3D();
		// Tapped as soon as it shows, while the first fade runs: the fade's end must not start the steps.
		Assert.True(Host.Tap("SkipTutorial"));
		Host.Run(2f);

		Assert.Equal(start, World.player.getPosition3D());
		Assert.True(CameraHandler.mainCamera.enabled);
		Assert.False(GameObject.Find("Tutorial Camera").GetComponent<Camera>().enabled);
		Assert.True(InGameGuiHandler.hpBarBG.activeSelf);
		Assert.False(InGameGuiHandler.skipTutorial.activeSelf);
		// Skipping leaves the same ammo for weapons 1 and 2 as playing the tutorial to its end.
		Assert.Equal(10, World.player.getWeaponBullet(1));
		Assert.Equal(25, World.player.getWeaponBullet(2));
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Exit();
		Assert.Empty(Engine.Errors);
	}
}
