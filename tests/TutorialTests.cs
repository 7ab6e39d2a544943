using UnityEngine;
using Xunit;

public class TutorialTests
{
	static void Walk(KeyCode key, float seconds)
	{
		Input.PressKey(key);
		Host.Run(seconds);
		Input.ReleaseKey(key);
		Host.Run(0.1f);
	}

	static string Objectives()
	{
		string s = "";
		foreach (UILabel l in GameObject.Find("UI Root/Panel/LeftTopAnchor/Objectives").GetComponentsInChildren<UILabel>(false))
			if (l.text != "")
				s += l.text + ";";
		return s;
	}

	/// Script errors, leaving out the menu's energy update that runs on while a mission loads after an earlier
	/// test's (issue 8 mends it).
	static System.Collections.Generic.List<System.Exception> Errors()
	{
		return Engine.Errors.FindAll(e => !e.StackTrace.Contains("MainMenu.energyUpdate"));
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
	public void TutorialHidesTheHudMovesToItsCameraAndWalksItsSteps()
	{
		TestHost.StartMission(0);
		Host.Run(2f);
		Assert.Equal(new Vector3(204, 20, 220), World.player.getPosition3D());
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
		Exit();
		Assert.Empty(Errors());
	}

	[Fact]
	public void SkipShowsOnceTheTutorialWasDoneAndHandsThePlayerBackAtOnce()
	{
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
		Assert.Equal(10, World.player.getWeaponBullet(1));
		Assert.Equal(25, World.player.getWeaponBullet(2));
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Exit();
		Assert.Empty(Errors());
	}
}
