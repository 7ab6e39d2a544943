using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The main menu's jobs, played through MainMenu as the menu scene joins it.
public class MenuTests
{
	const string Panel = "UI Root/Panel/";
	const string Map = Panel + "LevelSelect/Levels/Center/Scroll View/";

	/// The screens shown (the active children of the panel but the footer).
	static string Screens()
	{
		List<string> shown = new List<string>();
		Transform panel = GameObject.Find("UI Root/Panel").transform;
		for (int i = 0; i < panel.childCount; i++)
			if (panel.GetChild(i).gameObject.activeSelf && panel.GetChild(i).name != "Footer")
				shown.Add(panel.GetChild(i).name);
		return string.Join(",", shown);
	}

	static string Label(string path)
	{
		return GameObject.Find(Panel + path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void EachScreenShowsAloneAndItsButtonsLeadOnAndBack()
	{
		TestHost.StartMenu(() => PlayerPrefs.SetInt("ShowReward", 1));
		Assert.Equal("MainScreen", Screens());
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
		Assert.Equal(1f, GameObject.Find(Panel + "Header/Top/Background/EnergyBars/Bar8").GetComponent<UISprite>().color.g);

		// The page buttons move to the locked level 2 (nothing to start) and back to the part picked.
		TestHost.Tap("NextLevel");
		Assert.NotNull(GameObject.Find(Panel + "LevelSelect/BottomCenter/PageIndicator1/PageIndicatorOn"));
		Assert.Null(GameObject.Find("LevelSelectNext"));
		TestHost.Tap("PrevLevel");
		Assert.NotNull(GameObject.Find(Panel + "LevelSelect/MissionBriefing/TopRight/Level0Part1"));
		Assert.NotNull(GameObject.Find("LevelSelectNext"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DifficultyButtonsStoreItMoveTheGlowAndTheMissionUsesIt()
	{
		TestHost.StartMenu();
		Assert.Equal("Normal", PlayerPrefs.GetString("Difficulty"));
		TestHost.Tap("MainScreenNext");
		TestHost.Tap("BrutalDifficulty");
		Assert.Equal("Brutal", PlayerPrefs.GetString("Difficulty"));
		Assert.Equal("BrutalDifficulty", GameObject.Find("p_button_glow_02").transform.parent.name);

		TestHost.Tap("LevelSelectNext");
		TestHost.Tap("UpgradeNext");
		Host.Run(3f);
		Assert.Equal("Level_00_Scene", Application.loadedLevelName);
		WorldProperty property = GameObject.Find("World").GetComponent<WorldProperty>();
		Assert.Equal(property.brutalHPMultiplier, World.GetHPMultiplier());
		Assert.NotEqual(property.normalHPMultiplier, World.GetHPMultiplier());
		Assert.Empty(Engine.Errors);
	}
}
