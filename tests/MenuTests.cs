/*
 * Plays the main menu through taps and mouse clicks, then reads back what it shows and what it
 * stores in PlayerPrefs. The helpers turn UI paths into screen points and label texts, and Screens
 * names the visible screens so each step can be checked. Each test starts a fresh menu or mission
 * through TestHost and ends by asserting Engine.Errors is empty. Tests that change the server
 * address, the signed-in player or MainMenu's static bundle state put them back afterwards, since
 * these outlive a single test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The main menu's jobs, played through MainMenu as the menu scene joins it.
public class MenuTests
{
	const string Panel = "UI Root/Panel/";
	/// <summary>
	/// Map is the scroll view that holds the level and part buttons.
	/// </summary>
	const string Map = Panel + "LevelSelect/Levels/Center/Scroll View/";

	/// The screens shown (the active children of the panel but the footer).
	static string Screens()
	{
		// Names are joined in hierarchy order, so a screen with the header reads
		// "LevelSelect,Header", and with nothing shown the result is an empty string.
		List<string> shown = new List<string>();
		Transform panel = GameObject.Find("UI Root/Panel").transform;
		for (int i = 0; i < panel.childCount; i++)
			if (panel.GetChild(i).gameObject.activeSelf && panel.GetChild(i).name != "Footer")
				shown.Add(panel.GetChild(i).name);
		return string.Join(",", shown);
	}

	static string Label(string path)
	{
		// GameObject.Find only sees active objects, so the labelled object must be showing.
		return GameObject.Find(Panel + path).GetComponent<UILabel>().text;
	}

	/// The screen point of that point (UI units) of the object: a mission may have changed the screen size.
	static Vector3 Point(string path, float x, float y)
	{
		// TransformPoint turns the local UI offset into world space, and the UI camera maps that
		// to pixels, so the same UI coordinates stay right at any screen size.
		Camera ui = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		return ui.WorldToScreenPoint(GameObject.Find(Panel + path).transform.TransformPoint(new Vector3(x, y, 0f)));
	}

	/// The mouse pressed at that point of the object, let go (after moving toX units sideways).
	static void Click(string path, float x, float y, float toX = 0f)
	{
		// With toX set, the press and release land at different points, which the menu sees as a
		// drag: x −200 with toX 400 releases at x 200.
		Vector3 from = Point(path, x, y), to = Point(path, x + toX, y);
		Input.SetMouse(from, true);
		// Press and release each get their own 0.1 s run, so the menu handles them separately.
		Host.Run(0.1f);
		Input.SetMouse(to, false);
		Host.Run(0.1f);
	}

	[Fact]
	public void EachScreenShowsAloneAndItsButtonsLeadOnAndBack()
	{
		TestHost.StartMenu(() => PlayerPrefs.SetInt("ShowReward", 1));
		Assert.Equal("MainScreen", Screens());
		// Each row is a button to tap and the screens expected after it. The rows form one path,
		// so each button must be on the screens left by the row before it.
		string[,] steps = {
			{ "MainScreenNext", "LevelSelect,Header" }, { "LevelSelectNext", "UpgradeScreen,Header" },
			{ "UpgradeBack", "LevelSelect,Header" }, { "Shop", "Shop,Header" }, { "ShopBack", "LevelSelect,Header" },
			{ "LevelSelectBack", "MainScreen" }, { "MainScreenOptions", "OptionScreen" }, { "CreditsButton", "CreditsScreen" },
			{ "CreditsBack", "OptionScreen" }, { "OptionsBack", "MainScreen" }, { "MainScreenReward", "RewardScreen" },
			{ "RewardBack", "MainScreen" }
		};
		for (int i = 0; i < steps.GetLength(0); i++) {
			TestHost.Tap(steps[i, 0]);
			Assert.Equal(steps[i, 1], Screens());
		}
		Assert.Empty(Engine.Errors);

		// A second start with a saved Continue action opens on the congratulations screen instead
		// of the main screen.
		TestHost.StartMenu(() => {
			PlayerPrefs.SetString("Action", "Continue");
			PlayerPrefs.SetInt("LastLoadedLevel", 3);
			PlayerPrefs.SetInt("LastLoadedLevelPart", 1);
		});
		Assert.Equal("CongratulationsScreen", Screens());
		TestHost.Tap("CongratulationsExitButton");
		Assert.Equal("MainScreen", Screens());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelSelectUnlocksPartsFromSavedStarsAndShowsTheBriefing()
	{
		// These saved values are read back below as a gold star on Part0, a bronze but no silver
		// star on Part1, and 1234 as the high score in Part1's briefing.
		TestHost.StartMenu(() => {
			PlayerPrefs.SetInt("Level00_Completed", 3);
			PlayerPrefs.SetInt("Level2_Completed", 1);
			PlayerPrefs.SetInt("HScore_0_1", 1234);
		});
		TestHost.Tap("MainScreenNext");
		Transform gold = GameObject.Find(Map + "Level0/Part0").transform.Find("Stars(Clone)/gold");
		Assert.True(gold.gameObject.activeSelf);
		Transform part1 = GameObject.Find(Map + "Level0/Part1").transform;
		Assert.True(part1.Find("Stars(Clone)/bronze").gameObject.activeSelf);
		Assert.False(part1.Find("Stars(Clone)/silver").gameObject.activeSelf);
		Assert.Null(GameObject.Find(Map + "Level0/Part2_"));
		Assert.NotNull(GameObject.Find(Map + "Level0/Part3_"));
		Assert.False(Host.Tap(Map + "Level0/Part3"));

		TestHost.Tap(Map + "Level0/Part1");
		Assert.Equal("HighScore : 1234", Label("LevelSelect/MissionBriefing/Background/DifficultyRoot/HighScore"));
		Assert.NotNull(GameObject.Find(Panel + "LevelSelect/MissionBriefing/TopRight/Level0Part1"));
		// The one bar the mission costs is marked.
		Assert.Equal(0f, GameObject.Find(Panel + "Header/Top/Background/EnergyBars/Bar9").GetComponent<UISprite>().color.g);
		// The neighbouring Bar8 keeps a green channel of 1, so the marking stops at Bar9.
		Assert.Equal(1f, GameObject.Find(Panel + "Header/Top/Background/EnergyBars/Bar8").GetComponent<UISprite>().color.g);

		// The page button moves to the locked level 2 (nothing to start); a swipe to the right goes back to the part picked.
		TestHost.Tap("NextLevel");
		Assert.NotNull(GameObject.Find(Panel + "LevelSelect/BottomCenter/PageIndicator1/PageIndicatorOn"));
		Assert.Null(GameObject.Find("LevelSelectNext"));
		// Pressing 200 units left of the centre and releasing 200 units right of it makes a
		// 400-unit swipe to the right.
		Click("LevelSelect/Levels/Center", -200f, 0f, 400f);
		Assert.NotNull(GameObject.Find(Panel + "LevelSelect/MissionBriefing/TopRight/Level0Part1"));
		Assert.NotNull(GameObject.Find("LevelSelectNext"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DifficultyButtonsStoreItMoveTheGlowAndTheMissionUsesIt()
	{
		TestHost.StartMenu();
		// With no setup, the menu start leaves Normal stored.
		Assert.Equal("Normal", PlayerPrefs.GetString("Difficulty"));
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("BrutalDifficulty");
		Assert.Equal("Brutal", PlayerPrefs.GetString("Difficulty"));
		// The glow object is moved under the chosen button, so its parent's name tells which
		// button is lit.
		Assert.Equal("BrutalDifficulty", GameObject.Find("p_button_glow_02").transform.parent.name);

		// LevelSelectNext then UpgradeNext starts the mission, and the 3 s run covers the scene
		// load.
		TestHost.Tap("LevelSelectNext");
		TestHost.Tap("UpgradeNext");
		Host.Run(3f);
		Assert.Equal("Level_00_Scene", Application.loadedLevelName);
		WorldProperty property = GameObject.Find("World").GetComponent<WorldProperty>();
		// Both multipliers come from the scene's WorldProperty, so the check holds whatever values
		// the scene sets.
		Assert.Equal(property.brutalHPMultiplier, World.GetHPMultiplier());
		Assert.NotEqual(property.normalHPMultiplier, World.GetHPMultiplier());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UpgradeSpendsItsPriceOrAsksForCreditAndStopsAtTheTop()
	{
		// Credit 1500 covers the first weapon upgrade at 1000 but, with 500 left, not the next
		// one. ArmorUpgrade 5 is already at the top.
		TestHost.StartMenu(() => {
			PlayerPrefs.SetInt("Credit", 1500);
			PlayerPrefs.SetInt("ArmorUpgrade", 5);
			PlayerPrefs.SetString("Level00_ModifyDate", "2026");
		});
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("LevelSelectNext");
		Assert.Equal("1000", Label("UpgradeScreen/Center/UpgradeButton/price"));
		Host.Tap("UpgradeButton");
		Host.Run(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("WeaponUpgrade"));
		// 1500 − 1000 leaves the 500 the header shows.
		Assert.Equal("500", Label("Header/Top/Background/Credit"));
		Assert.Contains(SoundManager.Instance.playingSFXs, s => s.clip.name == "menu_upgrade_weapon_01");
		Assert.NotNull(GameObject.Find(Panel + "UpgradeScreen/Center/Details/Item0/UpgradeLevel/level1"));

		// With 500 left the next weapon level cannot be paid, so the level and credit stay and a
		// message opens instead.
		TestHost.Tap("UpgradeButton");
		Assert.Equal(1, PlayerPrefs.GetInt("WeaponUpgrade"));
		Assert.Equal(500, PlayerPrefs.GetInt("Credit"));
		Assert.StartsWith("Not enough Credit", Label("Footer/Message/MessageText"));
		TestHost.Tap("CloseButton");

		TestHost.Tap("UpgradeArmor");
		Host.Run(1.5f);
		Assert.True(GameObject.Find("menu_character_hero_01").GetComponent<Animation>().IsPlaying("menu_hero_01_armour_idle_01"));
		// At the top level the price label reads Maxed out, and a tap neither raises the level nor
		// takes credit.
		Assert.Equal("Maxed out", Label("UpgradeScreen/Center/UpgradeButton/price"));
		TestHost.Tap("UpgradeButton");
		Assert.Equal(5, PlayerPrefs.GetInt("ArmorUpgrade"));
		Assert.Equal(500, PlayerPrefs.GetInt("Credit"));

		TestHost.Tap("ResetSavedData");
		Assert.Equal("", PlayerPrefs.GetString("Level00_ModifyDate"));
		Assert.Empty(Engine.Errors);
	}

	/// MainMenu's clock: seconds since 2015.
	static int Now()
	{
		// The epoch has DateTimeKind.Unspecified, which ToLocalTime treats as UTC, so the
		// difference is the same in any time zone. The seconds are rounded to an int so tests can
		// write timestamps in MainMenu's own unit.
		return (int)System.Math.Round((System.DateTime.Now - new System.DateTime(2015, 1, 1, 0, 0, 0, 0).ToLocalTime()).TotalSeconds);
	}

	[Fact]
	public void EnergyRefillsByTheClockAndTooLittleAsksForARefill()
	{
		TestHost.StartMenu(() => {
			PlayerPrefs.SetInt("Energy", 0);
			PlayerPrefs.SetInt("EnergyFillTime", Now() - 650);
			PlayerPrefs.SetInt("Credit", 1500);
		});
		// Two whole intervals have passed since the fill time; the part left counts on.
		Assert.Equal(2, PlayerPrefs.GetInt("Energy"));
		// The asserted 2 bars and a remainder near 50 fit a 300 s interval: 650 − 2 × 300 = 50.
		// The fill time moves on by whole intervals only, and the range allows for a second or two
		// of run time.
		Assert.InRange(Now() - PlayerPrefs.GetInt("EnergyFillTime"), 49, 52);

		// Energy is zeroed after the start so the next steps meet an empty store.
		PlayerPrefs.SetInt("Energy", 0);
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("LevelSelectNext");
		Assert.Equal("LevelSelect,Header", Screens());
		// Without energy, LevelSelectNext stays on the level list and opens the message instead.
		Assert.StartsWith("Not enough energy", Label("Footer/Message/MessageText"));
		TestHost.Tap("CloseButton");
		Assert.Null(GameObject.Find(Panel + "Footer/Message"));

		TestHost.Tap("LevelSelectNext");
		// The refill fills all 10 bars for 1000 credit: 1500 becomes 500, and Bar9, the tenth bar,
		// shows.
		TestHost.Tap("RefillButton");
		Assert.Equal(10, PlayerPrefs.GetInt("Energy"));
		Assert.Equal(500, PlayerPrefs.GetInt("Credit"));
		Assert.NotNull(GameObject.Find(Panel + "Header/Top/Background/EnergyBars/Bar9"));

		PlayerPrefs.SetInt("Energy", 0);
		TestHost.Tap("LevelSelectNext");
		// A second refill with only 500 credit fails and leaves energy at 0. The message's
		// ShopButton then leads to the shop and ShopBack returns to the level list.
		TestHost.Tap("RefillButton");
		Assert.Equal(0, PlayerPrefs.GetInt("Energy"));
		Assert.StartsWith("Not enough Credit", Label("Footer/Message/MessageText"));
		TestHost.Tap("ShopButton");
		Assert.Equal("Shop,Header", Screens());
		TestHost.Tap("ShopBack");
		Assert.Equal("LevelSelect,Header", Screens());
		Assert.Empty(Engine.Errors);
	}


	[Fact]
	public void DailyGiftShowsOnceADayAndCuttingACanAddsItsCredit()
	{
		TestHost.StartMenu(() => {
			// Two days (2 × 86400 s) since the last gift opens the Daily screen at start. One hour
			// (3600 s), in the second start below, does not.
			PlayerPrefs.SetInt("LastDailyDateTime", Now() - 2 * 86400);
			PlayerPrefs.SetInt("Credit", 100);
		});
		Assert.Equal("Daily", Screens());
		// Clicking the can's centre cuts it, and the 3 s run lets the cut finish before the amount
		// label is read.
		Click("Daily/Daily_Tincan_02", 0f, 0f);
		Host.Run(3f);
		int gift = int.Parse(Label("Daily/GiftCreditPack/Amount"));
		Assert.Equal(100 + gift, PlayerPrefs.GetInt("Credit"));
		Assert.NotNull(GameObject.Find(Panel + "Daily/Daily_Tincan_02/destroyed"));
		// A click on the Daily background closes it without paying again, so the credit stays at
		// 100 plus the gift.
		Click("Daily", 0f, 0f);
		Host.Run(0.5f);
		Assert.Equal("MainScreen", Screens());
		Assert.Equal(100 + gift, PlayerPrefs.GetInt("Credit"));
		Assert.Empty(Engine.Errors);

		TestHost.StartMenu(() => PlayerPrefs.SetInt("LastDailyDateTime", Now() - 3600));
		Assert.Equal("MainScreen", Screens());
	}

	[Fact]
	public void MusicSliderStoresMusicAndSetsTheMusicVolume()
	{
		TestHost.StartMenu();
		Assert.Equal(1f, PlayerPrefs.GetFloat("Music"));
		TestHost.Tap("MainScreenOptions");
		// A quarter along the 400-unit bar.
		Click("OptionScreen/Center/Slider", -100f, 0f);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("Music"), 3);
		// The same value reaches SoundManager's music volume, checked to 3 decimals.
		Assert.Equal(0.25f, SoundManager.Instance.volumeMusic, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShopShowsStorePricesAndOnlyAPaidPackAddsCreditsOnceAlsoAfterAReload()
	{
		// The shop is reached through a mission's pause Exit, so the menu here is loaded from a
		// mission rather than started fresh.
		TestHost.StartMission(0);
		TestHost.Tap("Pause");
		TestHost.Tap("Exit");
		Host.Run(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		TestHost.Tap("Shop");
		Assert.Equal("$0.99", Label("Shop/Items/Center/Scroll View/SmallCreditPack/Label"));
		Assert.Equal("$4.99", Label("Shop/Items/Center/Scroll View/LargeCreditPack/Label"));

		// An unpaid pack adds nothing, and MarkPaidForTest makes the next tap succeed with 1000
		// credit.
		TestHost.Tap("SmallCreditPack");
		Assert.Equal(0, PlayerPrefs.GetInt("Credit"));
		AndroidInAppPurchaseManager.MarkPaidForTest("credit_pack_01.");
		TestHost.Tap("SmallCreditPack");
		Assert.Equal(1000, PlayerPrefs.GetInt("Credit"));
		Assert.Equal("1000", Label("Header/Top/Background/Credit"));
		// A third tap without a new payment adds nothing, so one payment counts once.
		TestHost.Tap("SmallCreditPack");
		Assert.Equal(1000, PlayerPrefs.GetInt("Credit"));
		// Consumed, so it can be bought again.
		AndroidInAppPurchaseManager.MarkPaidForTest("credit_pack_01.");
		TestHost.Tap("SmallCreditPack");
		Assert.Equal(2000, PlayerPrefs.GetInt("Credit"));
		TestHost.Tap("ShopBack");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartUpSchedulesTwoNotificationsShowsNoAdAndSignsInOnlyWithAPlayer()
	{
		// Scheduled is cleared first so the list holds only what this start schedules: one
		// notification after 86400 s (a day) and one after 604800 s (a week).
		PushNotifications.LocalCall.LocalNotification.Scheduled.Clear();
		TestHost.StartSignedIn(null, null);
		Assert.Equal(new long[] { 86400, 604800 }, PushNotifications.LocalCall.LocalNotification.Scheduled.ConvertAll(n => n.delaySeconds));
		Assert.Equal("PC_0", AppManager.user_id);
		// The arena asks to sign in; Ok tries again, still with no player.
		TestHost.Tap("MainScreenArena");
		Assert.StartsWith("You must logged", Label("Footer/Message/MessageText"));
		TestHost.Tap("OkButton");
		Assert.Null(GameObject.Find(Panel + "Footer/Message"));
		Assert.Equal("PC_0", AppManager.user_id);
		// No ad is cached, so the way to the upgrade screen goes on at once.
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("LevelSelectNext");
		Assert.Equal("UpgradeScreen,Header", Screens());
		Assert.Empty(Engine.Errors);

		// Setting the platform's player before StartMenu makes the start sign in as p7 named Bob.
		// The finally block signs out and puts back PC_0 and NoName so later tests start with no
		// player.
		GooglePlayGames.PlayGamesPlatform.PlayerId = "p7";
		GooglePlayGames.PlayGamesPlatform.PlayerName = "Bob";
		try {
			TestHost.StartMenu();
			Assert.Equal("p7", AppManager.user_id);
			Assert.Equal("Bob", AppManager.user_name);
			TestHost.Tap("MainScreenArena");
			Assert.Equal("ArenaScreen,Header", Screens());
			TestHost.Tap("ArenaBack");
			Assert.Equal("MainScreen", Screens());
			Assert.Empty(Engine.Errors);
		} finally {
			GooglePlayGames.PlayGamesPlatform.PlayerId = null;
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			AppManager.user_id = "PC_0";
			AppManager.user_name = "NoName";
		}
	}

	[Fact]
	public void AMessageShowsOnlyTheButtonsOfItsOwnType()
	{
		TestHost.StartSignedIn(null, null);
		TestHost.Tap("MainScreenArena");
		Assert.NotNull(GameObject.Find(Panel + "Footer/Message/OkButton"));
		TestHost.Tap("CloseButton");
		// Energy is zeroed so the LevelSelectNext tap below meets the energy message rather than
		// starting a mission.
		PlayerPrefs.SetInt("Energy", 0);
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("LevelSelectNext");
		Assert.StartsWith("Not enough energy", Label("Footer/Message/MessageText"));
		Assert.NotNull(GameObject.Find(Panel + "Footer/Message/RefillButton"));
		Assert.Null(GameObject.Find(Panel + "Footer/Message/OkButton"));
		Assert.Empty(Engine.Errors);
	}

	/// As at a fresh start: no versions list, no bundle loaded (MainMenu keeps them in statics).
	static void ForgetLoadedBundles()
	{
		// Both fields are private statics of MainMenu. versions is set to null and the
		// loadedLevels list is emptied in place. A renamed field makes GetField return null, and
		// the test then throws.
		System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
		typeof(MainMenu).GetField("versions", flags).SetValue(null, null);
		((List<string>)typeof(MainMenu).GetField("loadedLevels", flags).GetValue(null)).Clear();
	}

	static string LoadingLabel(string name)
	{
		// transform.Find also finds inactive children, unlike GameObject.Find, so the loading
		// labels can be read while their screen is hidden.
		return GameObject.Find("UI Root/Panel").transform.Find("MissionLoading/" + name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void MissionLoadsVersionsAndBundlesFromTheServerOnceAndOpens()
	{
		// Forgetting first makes this start fetch the versions again, even if an earlier test
		// already did.
		ForgetLoadedBundles();
		TestHost.StartMenu();
		Assert.Equal("Versions processed", LoadingLabel("Progress"));
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("LevelSelectNext");
		// Host.Tap with only 0.1 s of running leaves the load under way, so the loading screen and
		// its labels can be checked.
		Host.Tap("UpgradeNext");
		Host.Run(0.1f);
		Assert.Equal("MissionLoading", Screens());
		Assert.NotEqual("", LoadingLabel("Tips"));
		Assert.Equal("_Downloaded(1)", LoadingLabel("DownloadPrefabsProgressBar"));
		Host.Run(3f);
		Assert.Equal("Level_00_Scene", Application.loadedLevelName);

		// Back in a menu that no server answers, the bundles already loaded open the mission again.
		string server = Host.serverAddress;
		// The second open has to succeed from the already loaded bundles alone, and the finally
		// block restores the server for later tests.
		Host.serverAddress = "127.0.0.1:9";
		try {
			TestHost.Tap("Pause");
			TestHost.Tap("Exit");
			Host.Run(1f);
			TestHost.Tap("LevelSelectNext");
			TestHost.Tap("UpgradeNext");
			Host.Run(2f);
		} finally {
			Host.serverAddress = server;
		}
		Assert.Equal("Level_00_Scene", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AVersionsBundleWithNoListPlaysOfflineAndTheMissionStillLoads()
	{
		// A server whose Versions bundle is empty; the other bundles are assets/'s own.
		string assets = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no-versions-" + System.Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(assets, "Versions"));
		// Every other asset directory is linked rather than copied, so only Versions differs from
		// the normal server.
		foreach (string dir in System.IO.Directory.GetDirectories(TestHost.Assets))
			if (System.IO.Path.GetFileName(dir) != "Versions")
				System.IO.Directory.CreateSymbolicLink(System.IO.Path.Combine(assets, System.IO.Path.GetFileName(dir)), dir);
		// GameServer.Start serves that directory and returns its address for the menu to use.
		Host.serverAddress = GameServer.Start(assets);
		try {
			ForgetLoadedBundles();
			TestHost.StartMenu();
			TestHost.Tap("MainScreenNext");
			TestHost.Tap("LevelSelectNext");
			TestHost.Tap("UpgradeNext");
			Host.Run(3f);
			Assert.Equal("Level_00_Scene", Application.loadedLevelName);
			Assert.Empty(Engine.Errors);
		} finally {
			// The next start serves assets/ again.
			Host.serverAddress = null;
			ForgetLoadedBundles();
			System.IO.Directory.Delete(assets, true);
		}
	}

	[Fact]
	public void WithNoServerTheMenuSaysSoAndStaysUsable()
	{
		string server = Host.serverAddress;
		// No server answers at this address, so the start falls into offline mode.
		Host.serverAddress = "127.0.0.1:9";
		try {
			ForgetLoadedBundles();
			TestHost.StartMenu();
			Assert.Equal("OfflineMode", LoadingLabel("Progress"));
			TestHost.Tap("MainScreenNext");
			TestHost.Tap("LevelSelectNext");
			// Offline, UpgradeNext cannot start the mission: the upgrade screen stays and a
			// message opens.
			TestHost.Tap("UpgradeNext");
			Assert.Equal("UpgradeScreen,Header", Screens());
			Assert.StartsWith("Something wrong", Label("Footer/Message/MessageText"));
			TestHost.Tap("CloseButton");
			TestHost.Tap("UpgradeBack");
			Assert.Equal("LevelSelect,Header", Screens());
			Assert.Empty(Engine.Errors);
		} finally {
			Host.serverAddress = server;
			// Forgetting again after restoring the server keeps the offline state out of later
			// tests.
			ForgetLoadedBundles();
		}
	}
}
