/*
 * Tests of the menu's online features. Each test starts a fresh menu with TestHost.StartSignedIn,
 * drives it with taps and Host.Run, then checks UI labels, PlayerPrefs, loaded scene names and
 * that Engine.Errors stayed empty. The league test fills the server's league itself by sending
 * HTTP requests straight to Host.serverAddress before it opens the arena. Host.serverAddress is
 * static and shared by every test, so the offline test replaces it and puts it back in a finally
 * block.
 */
using System.Net.Http;
using UnityEngine;
using Xunit;

/// The online jobs of the menu: sign-in, the arena league, score submission and rewards, against the server stand-in.
public class OnlineTests
{
	const string Arena = "UI Root/Panel/ArenaScreen/";
	const string Rows = Arena + "Center/Scroll View/Grid/";
	const string Grid = "UI Root/Panel/RewardScreen/Center/Scroll View/Grid";
	const string Counter = "UI Root/Panel/MainScreen/BottomLeftReal/MainScreenReward/Reward_counter/Label";

	/// The label's text, shown or not (the counter stays behind the reward screen).
	static string Label(string path)
	{
		// Strips the "UI Root/" prefix and looks the rest up with Transform.Find, which, unlike
		// GameObject.Find, also reaches inactive children. Only the root has to be active.
		return GameObject.Find("UI Root").transform.Find(path.Substring("UI Root/".Length)).GetComponent<UILabel>().text;
	}

	[Fact]
	public void SignInGivesTheLocalPlayerAndWithoutItTheArenaStaysClosed()
	{
		TestHost.StartSignedIn("sign-1", "Alice");
		Assert.Equal("sign-1", AppManager.user_id);
		Assert.Equal("Alice", AppManager.user_name);

		// A null id means no sign-in, so the user fields keep the defaults StartSignedIn just
		// wrote.
		TestHost.StartSignedIn(null, null);
		TestHost.Tap("MainScreenArena");
		Assert.Equal("You must logged\nin to GooglePlay\nto enter the arena!", Label("UI Root/Panel/Footer/Message/MessageText"));
		// GameObject.Find returns null for inactive objects, so this passes whether the screen was
		// never built or is only hidden.
		Assert.Null(GameObject.Find("ArenaScreen"));
		Assert.Equal("PC_0", AppManager.user_id);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ArenaScreenShowsTheLeagueWithTheOwnRowHighlightedAndScrolledTo()
	{
		// A new server, so the league starts empty; then eight others join it, all ahead of the player.
		Host.serverAddress = null;
		TestHost.StartSignedIn("league-me", "Me");
		using (HttpClient http = new HttpClient())
			for (int i = 0; i < 8; i++) {
				// Users league-0 to league-7 get scores 900 down to 893. Each .Wait() blocks, so
				// all eight scores are stored before the arena is opened.
				string user = "http://" + Host.serverAddress + "/Ac2_Server?user_id=league-" + i;
				http.GetStringAsync(user + "&user_name=P" + i + "&action=getleague").Wait();
				http.GetStringAsync(user + "&score=" + (900 - i) + "&action=setscore").Wait();
			}
		// Reached through Transform.Find because the arena screen is still inactive before the
		// tap.
		Transform view = GameObject.Find("UI Root/Panel").transform.Find("ArenaScreen/Center/Scroll View");
		float y = view.localPosition.y;

		TestHost.Tap("MainScreenArena");

		Assert.Equal("Me\n(Rank:1)", Label(Arena + "Header"));
		Assert.Equal("1. P0", Label(Rows + "Item0/Name"));
		Assert.Equal("900", Label(Rows + "Item0/Score"));
		Assert.Equal("9. Me", Label(Rows + "Item8/Name"));
		Assert.Equal(Color.yellow, GameObject.Find(Rows + "Item8/Name").GetComponent<UILabel>().color);
		// Only the player's own row is yellow, not the row just above it.
		Assert.NotEqual(Color.yellow, GameObject.Find(Rows + "Item7/Name").GetComponent<UILabel>().color);
		// Row 8 of rows 50 apart: scrolled up by 3 rows.
		Assert.Equal(y + 150f, view.localPosition.y, 3);
		Assert.NotNull(GameObject.Find("ArenaNext"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ArenaNextStartsTheArenaAndItsScoreIsInTheLeagueOnReturn()
	{
		// The newest part open is Level0/Part4, which costs 2 energy; the arena costs 1.
		TestHost.StartSignedIn("round-trip", "Bob", () => PlayerPrefs.SetInt("Level4_Completed", 1));
		TestHost.Tap("MainScreenArena");
		TestHost.Tap("ArenaNext");
		Host.Run(3f);
		Assert.Equal("Arena_01_Scene", Application.loadedLevelName);
		Assert.Equal(9, PlayerPrefs.GetInt("Energy"));

		World.player.addScore(420f, Vector3.zero, false);
		TestHost.Tap("Pause");
		TestHost.Tap("Exit");
		Host.Run(1f);

		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(420, PlayerPrefs.GetInt("LastScore"));
		Assert.Equal("", PlayerPrefs.GetString("Action"));
		Assert.Equal("1. Bob", Label(Rows + "Item0/Name"));
		Assert.Equal("420", Label(Rows + "Item0/Score"));

		// Again from the league shown on return: the arena's cost still.
		TestHost.Tap("ArenaNext");
		Host.Run(3f);
		Assert.Equal("Arena_01_Scene", Application.loadedLevelName);
		// The second start costs 1 more, taking energy from 9 to 8. Charging Part4's 2 would have
		// left 7.
		Assert.Equal(8, PlayerPrefs.GetInt("Energy"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RewardsAreListedAndEachGiftPackAddsItsCreditUntilTheButtonHides()
	{
		TestHost.StartSignedIn("rewards", "Carol", () => PlayerPrefs.SetInt("LastRewardId", 1));
		// assets/Server/rewards.csv: ids 1..3 worth 100, 250, 500; 1 was taken before.
		Assert.Equal("2", Label(Counter));
		TestHost.Tap("MainScreenReward");
		Assert.Equal("Thanks for playing", Label(Grid + "/2/Desc"));
		Assert.Equal("500", Label(Grid + "/3/Value"));

		TestHost.Tap("2");
		Assert.Equal("250", Label("UI Root/Panel/RewardScreen/Center/Scroll View/GiftCreditPack/Amount"));
		TestHost.Tap("GiftCreditPack");
		// Credit starts at 0, so taking reward 2 gives 0 + 250 = 250.
		Assert.Equal(250, PlayerPrefs.GetInt("Credit"));
		Assert.Equal(2, PlayerPrefs.GetInt("LastRewardId"));
		Assert.Equal("1", Label(Counter));

		TestHost.Tap("3");
		TestHost.Tap("GiftCreditPack");
		// Taking reward 3 adds 500: 250 + 500 = 750. With the last id taken, the reward button
		// disappears.
		Assert.Equal(750, PlayerPrefs.GetInt("Credit"));
		Assert.Equal(3, PlayerPrefs.GetInt("LastRewardId"));
		Assert.Null(GameObject.Find("MainScreenReward"));
		Assert.NotNull(GameObject.Find("MainScreenArena"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WithNoServerAnsweringTheArenaAndRewardRequestsEndAndTheMenuGoesOn()
	{
		string server = Host.serverAddress;
		Host.serverAddress = "127.0.0.1:9";
		try {
			TestHost.StartSignedIn("offline", "Dave");
			Assert.Null(GameObject.Find("MainScreenReward"));

			TestHost.Tap("MainScreenArena");
			// With no league data, the header shows the bare name with no rank, and there is no
			// ArenaNext button.
			Assert.Equal("Dave", Label(Arena + "Header"));
			Assert.Null(GameObject.Find("ArenaNext"));
			TestHost.Tap("ArenaBack");
			TestHost.Tap("MainScreenNext");
			Assert.NotNull(GameObject.Find("LevelSelectNext"));
			Assert.Empty(Engine.Errors);
		} finally {
			Host.serverAddress = server;
		}
	}
}
