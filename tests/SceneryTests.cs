using UnityEngine;
using Xunit;

/// The mission's other parts: the intro and cut scenes, messages, the camera and the background.
public class SceneryTests
{
	/// Script errors, leaving out the menu's energy update that runs on while a mission loads after an earlier
	/// test's (issue 8 mends it).
	static System.Collections.Generic.List<System.Exception> Errors()
	{
		return Engine.Errors.FindAll(e => !e.StackTrace.Contains("MainMenu.energyUpdate"));
	}

	/// The menu's path to level 0, up to the frame the mission is loaded.
	static void LoadLevel0(System.Action savedBefore = null)
	{
		TestHost.StartMenu(savedBefore);
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("Part0");
		TestHost.Tap("LevelSelectNext");
		Host.Tap("UpgradeNext");
		for (int i = 0; i < 300 && (Application.loadedLevelName != "Level_00_Scene" || World.player == null); i++)
			Host.Run(Host.FrameTime);
		Host.Run(Host.FrameTime);
	}

	/// Level 0 with the tutorial skipped: the hero at the first checkpoint, in play.
	static void SkipTutorial()
	{
		LoadLevel0(() => PlayerPrefs.SetInt("TutorialDone", 1));
		for (int i = 0; i < 300 && GameObject.Find("SkipTutorial") == null; i++)
			Host.Run(Host.FrameTime);
		TestHost.Tap("SkipTutorial");
		Host.Run(1.5f);
	}

	static void Walk(KeyCode key, float seconds)
	{
		Input.PressKey(key);
		Host.Run(seconds);
		Input.ReleaseKey(key);
	}

	[Fact]
	public void IntroPlaysOnItsCameraAndHandsOverToTheHeroAtTheNextCheckpoint()
	{
		LoadLevel0();
		Assert.Equal("Player01_Intro", World.player.gameObject.name);
		Camera introCamera = GameObject.Find("Player01_Intro/playerCamera").GetComponent<Camera>();
		Assert.True(introCamera.enabled);
		Assert.False(CameraHandler.mainCamera.enabled);

		// spawnDelay is 3 s; the tutorial starts at 4 s.
		Host.Run(3.3f);
		Assert.Equal("Player01", World.player.gameObject.name);
		Assert.False(introCamera.enabled);
		Assert.True(CameraHandler.mainCamera.enabled);
		Assert.False(GameObject.Find("Player01_Intro") != null && GameObject.Find("Player01_Intro/Player01_start") != null);
		Assert.Equal(1, PlayerPrefs.GetInt("Level00_CheckPointReached"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void AmbushSpawnPointPlaysItsSlowMotionFocusWithTheDangerMusicThenTimeRunsNormally()
	{
		SkipTutorial();
		Input.PressKey(KeyCode.W);
		for (int i = 0; i < 300 && Time.timeScale == 1f; i++)
			Host.Run(Host.FrameTime);
		Input.ReleaseKey(KeyCode.W);
		Assert.Equal(2, Teams.TeamBList.Count);
		Assert.Equal(0.2f, Time.timeScale, 3);
		Assert.Equal("dangerous_music_01", SoundManager.Instance.currentSong.name);
		Vector3 before = Camera.main.transform.position;
		Host.Run(0.3f);
		// The camera closes in on the spawn point (ahead and lower), then goes back and time speeds up again.
		Assert.True(Camera.main.transform.position.z > before.z && Camera.main.transform.position.y < before.y + 5f);
		Host.Run(6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.05f, Time.fixedDeltaTime, 3);
		Assert.Empty(Errors());
	}

	static GameObject Panel(string path)
	{
		return GameObject.Find("UI Root").transform.Find("Panel/" + path).gameObject;
	}

	[Fact]
	public void HintTypesOutWithItsIconOnceAndObjectiveLabelsSlideUpAfterTheirCompletion()
	{
		LoadLevel0();
		for (int i = 0; i < 200 && World.player.getPosition3D() != new Vector3(204, 20, 220); i++)
			Host.Run(0.1f);
		Host.Run(0.5f);
		// The move-down wave's hint: the bubble types its text out, with the icon, and hides after its 4 s.
		GameObject bubble = Panel("MessageBG");
		UILabel message = Panel("MessageBG/Message").GetComponent<UILabel>();
		Input.PressKey(KeyCode.W);
		for (int i = 0; i < 100 && !bubble.activeInHierarchy; i++)
			Host.Run(Host.FrameTime);
		Host.Run(0.1f);
		Input.ReleaseKey(KeyCode.W);
		Assert.StartsWith("Pull", message.text);
		Assert.True(message.text.Length < 20);
		Assert.NotNull(bubble.transform.Find("icon_hero_speech(Clone)"));
		Host.Run(1f);
		Assert.Equal("Pull the left stick down\nto walk back.", message.text);

		// The first objective completes (its checkmark shows), then goes; the second slides up into its place.
		GameObject first = Panel("LeftTopAnchor/Objectives/ObjectiveLABEL_objective01_tutorial01");
		GameObject second = Panel("LeftTopAnchor/Objectives/ObjectiveLABEL_objective01_tutorial02");
		Assert.True(first.transform.Find("Scaler/checkmark").gameObject.activeSelf);
		Assert.Equal(-21f, second.transform.localPosition.y);
		Host.Run(4f);
		Assert.True(first == null);
		Assert.Equal(0f, second.transform.localPosition.y);
		Assert.False(bubble.activeInHierarchy);
		Assert.False(GameObject.Find("Pool/Hint_Move_Down").transform.GetChild(0).gameObject.activeSelf);
		Assert.Empty(Errors());
	}

	[Fact]
	public void GuideIndicatorRunsToTheNextCheckpointWhichShowsItsFloatingText()
	{
		SkipTutorial();
		// The hand-over at the second checkpoint lit the last one's guide.
		Transform guide = GameObject.Find("CheckPoints/CheckPoint03/Guide").transform;
		Transform indicator = GameObject.Find("CheckPoints/GuideIndicator").transform;
		float z0 = indicator.position.z;
		Host.Run(1f);
		Assert.True(indicator.position.z > z0 && indicator.position.z < guide.position.z);
		Assert.True(indicator.Find("Trail").GetComponent<TrailRenderer>().enabled);

		World.player.setPosition3D(new Vector3(0, 0, 140));
		Walk(KeyCode.W, 2f);
		UILabel text = System.Array.Find(GameObject.Find("Pool/3DText").GetComponentsInChildren<UILabel>(false), l => l.text == "Checkpoint");
		Assert.NotNull(text);
		Host.Run(3f);
		Assert.False(text.gameObject.activeInHierarchy);
		Assert.Empty(Errors());
	}
}
