using UnityEngine;
using Xunit;

/// The mission's other parts: the intro and cut scenes, messages, the camera and the background.
public class SceneryTests
{
	/// The menu's path to level 0, up to the frame the mission is loaded (built: run once its scene is there, before it starts).
	static void LoadLevel0(System.Action savedBefore = null, System.Action built = null)
	{
		TestHost.StartMenu(savedBefore);
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("Part0");
		TestHost.Tap("LevelSelectNext");
		Host.Tap("UpgradeNext");
		for (int i = 0; i < 300 && (Application.loadedLevelName != "Level_00_Scene" || World.player == null); i++) {
			if (built != null && Application.loadedLevelName == "Level_00_Scene") {
				built();
				built = null;
			}
			Host.Run(Host.FrameTime);
		}
		Host.Run(Host.FrameTime);
		TestHost.StartHintClockOver();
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
		// The main camera's Animator on as the level starts (its fly-in; the host's scene has it off, as after it).
		LoadLevel0(null, () => Camera.main.GetComponent<Animator>().enabled = true);
		Assert.Equal("Player01_Intro", World.player.gameObject.name);
		Camera introCamera = GameObject.Find("Player01_Intro/playerCamera").GetComponent<Camera>();
		Assert.True(introCamera.enabled);
		Assert.False(CameraHandler.mainCamera.enabled);
		Assert.False(CameraHandler.mainCamera.GetComponent<Animator>().enabled);

		// spawnDelay is 3 s; the tutorial starts at 4 s.
		Host.Run(3.3f);
		Assert.Equal("Player01", World.player.gameObject.name);
		Assert.False(introCamera.enabled);
		Assert.True(CameraHandler.mainCamera.enabled);
		Assert.True(CameraHandler.mainCamera.GetComponent<Animator>().enabled);
		Assert.False(GameObject.Find("Player01_Intro") != null && GameObject.Find("Player01_Intro/Player01_start") != null);
		Assert.Equal(1, PlayerPrefs.GetInt("Level00_CheckPointReached"));
		Assert.Empty(Engine.Errors);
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
		// Another spawn point's slow motion starts meanwhile, as a second ambush would set it off.
		CutSceneHandler.Play(CutSceneHandler.CutSceneType.SLOW_MOTION, World.player.getPosition3D());
		Host.Run(6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.05f, Time.fixedDeltaTime, 3);
		Assert.Empty(Engine.Errors);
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
		UILabel message = Panel("MessageBG/Message").GetComponent<UILabel>(), calculate = Panel("MessageBG/CalculateMessage").GetComponent<UILabel>();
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
		// A weapon run dry meanwhile: its hint takes the bubble at once, with a new icon.
		World.player.setWeaponBullet(2, 0);
		Walk(KeyCode.Alpha3, 0.1f);
		Walk(KeyCode.UpArrow, 0.1f);
		Assert.Equal("Out of ammo!", calculate.text);
		Host.Run(0.1f);
		Assert.NotNull(bubble.transform.Find("icon_out_of_ammo(Clone)"));
		Assert.Null(bubble.transform.Find("icon_hero_speech(Clone)"));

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
		Assert.Empty(Engine.Errors);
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
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CameraFollowsThePlayerAndShakesOnTheExplosion()
	{
		SkipTutorial();
		Transform cam = CameraHandler.mainCamera.transform;
		Vector3 p = World.player.getPosition3D();
		Assert.Equal(p.x, cam.position.x, 3);
		Assert.InRange(p.z - cam.position.z, 9f, 11f);

		// The fuel tank ahead goes up: its blast shakes the camera off its place for about a second.
		Input.PressKey(KeyCode.UpArrow);
		for (int i = 0; i < 90 && CameraHandler.shake == 0f; i++)
			Host.Run(Host.FrameTime);
		Input.ReleaseKey(KeyCode.UpArrow);
		Assert.True(GameObject.Find("Buildings/FuelTank01").GetComponent<Building>().destroyed);
		Host.Run(0.1f);
		Assert.NotEqual(Vector3.zero, CameraHandler.shakeVector);
		Assert.Equal(World.player.getPosition3D().x + CameraHandler.shakeVector.x, cam.position.x, 3);
		Host.Run(1.5f);
		Assert.Equal(0f, CameraHandler.shake);
		Assert.Equal(World.player.getPosition3D().x, cam.position.x, 3);

		// Walking on, it keeps its place behind the player.
		Walk(KeyCode.W, 2f);
		Vector3 p2 = World.player.getPosition3D();
		Assert.True(p2.z > p.z + 10f);
		Assert.Equal(p2.x, cam.position.x, 3);
		Assert.InRange(p2.z - cam.position.z, 9f, 11f);

		// Back in the pool, the blast goes off again for the next wreck (as Destroyable takes it): it bangs again.
		Host.Run(2f);
		GameObject blast = GameObject.Find("Buildings/FuelTank01").GetComponent<Building>().onExplosionHandlers[0];
		((OnExplosionHandler)PoolHandler.GetObject(blast)).onExplosion(p2 + new Vector3(0, 0, 10), Vector3.zero, 1f);
		Host.Run(0.5f);
		Assert.Contains(SoundManager.Instance.playingSFXs, x => x.clip.name == "explosion_01");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SectorsNearThePlayerShowWindBendsTreesAndPropsTurnRattleAndSound()
	{
		SkipTutorial();
		// At z 10 (sector 0): sectors 0 and 1 show, 2 and 3 are hidden; trees bend in the breeze.
		GameObject near = GameObject.Find("Sectors/Sector01/Tree01"), far = GameObject.Find("Sectors").transform.Find("Sector03/Tree01").gameObject;
		Assert.NotNull(near);
		Assert.False(far.activeInHierarchy);
		Assert.NotEqual(Matrix4x4.identity, near.GetComponent<MeshRenderer>().material.GetMatrix("_bendMatrix"));
		Assert.Equal(2, WindManager.windZones.Count);
		Vector3 gust = GameObject.Find("WindZones/Gust").transform.position;
		Host.Run(0.5f);
		Assert.NotEqual(gust, GameObject.Find("WindZones/Gust").transform.position);
		// The steady wind kicks a tree's leaf spring every two seconds: it sways about its rest, not held off it.
		float sway = 0f;
		for (int i = 0; i < 90; i++) {
			Host.Run(Host.FrameTime);
			sway += near.GetComponent<MeshRenderer>().material.GetVector("_leafAnimation").y / 90f;
		}
		Assert.InRange(sway, -0.008f, 0.008f);
		// One pooled set of the tree mesh, the copies named after it.
		Assert.Equal("tree_01", MeshPoolHandler.LookMesh(near.GetComponent<MeshPoolable>().mesh).mesh.name);
		// The trees in view share the four pooled copies: the fourth has one, the fifth none.
		Assert.Equal("tree_01", near.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Null(GameObject.Find("Sectors/Sector01/Tree02").GetComponent<MeshFilter>().sharedMesh);

		World.player.setPosition3D(new Vector3(0, 0, 235));
		Host.Run(1f);
		Assert.True(far.activeInHierarchy);
		// The hidden sectors gave their copies back to the trees now in view.
		Assert.Null(near.GetComponent<MeshFilter>().sharedMesh);
		Assert.Equal("tree_01", far.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.False(GameObject.Find("Sectors").transform.Find("Sector00/Tree01").gameObject.activeInHierarchy);

		// The radar turns at 90 degrees a second; the tin cans rattled when they landed; the ambient wind loops.
		Transform radar = GameObject.Find("Props/Radar").transform;
		float y = radar.localEulerAngles.y;
		Host.Run(0.5f);
		Assert.Equal((y + 45f) % 360f, radar.localEulerAngles.y, 0);
		AudioSource[] cans = GameObject.Find("Props/TinCans").GetComponents<AudioSource>();
		Assert.True(System.Array.Find(cans, a => a.clip.name == "konzerv2").isPlaying);
		Assert.False(System.Array.Find(cans, a => a.clip.name == "konzerv1").isPlaying);
		Assert.Contains(SoundManager.Instance.playingSFXs, s => s.clip.name == "ambient_wind_01" && s.loop);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelSelectSparksSoundTheLoadingScreenShowsATipAndTheLevelMusicPlays()
	{
		TestHost.StartMenu();
		Host.Tap("MainScreenNext");
		// The open part's spark sounds once the level select has come in.
		for (int i = 0; i < 60 && !SoundManager.Instance.playingSFXs.Exists(x => x.clip.name == "menu_spark_01"); i++)
			Host.Run(Host.FrameTime);
		Assert.Contains(SoundManager.Instance.playingSFXs, x => x.clip.name == "menu_spark_01");
		Host.Run(0.5f);
		TestHost.Tap("Part0");
		TestHost.Tap("LevelSelectNext");
		Host.Tap("UpgradeNext");
		string[] tips = {
			"Upgrade your weapon, armor and health\nbefore the harder missions.", "Energy refills by one bar every five minutes.",
			"Come back every day for a gift.", "Pick up ammo and health chests on the way."
		};
		Assert.Contains(GameObject.Find("MissionLoading/Tips").GetComponent<UILabel>().text, tips);
		for (int i = 0; i < 300 && (Application.loadedLevelName != "Level_00_Scene" || World.player == null); i++)
			Host.Run(Host.FrameTime);
		Host.Run(0.5f);
		Assert.Equal("Search Everywhere", SoundManager.Instance.currentSong.name);
		Assert.True(SoundManager.Instance.songPlaying);
		Assert.Equal(PlayerPrefs.GetFloat("Music"), SoundManager.Instance.volumeMusic);
		Assert.Empty(Engine.Errors);
	}
}
