/*
 * Plays the menu's path to level 0 part 0 through TestHost.StartMission. It then checks the loaded
 * scene, the energy left, the in-game state, the player within 1 unit of the first checkpoint and
 * the score label. Pause and Exit must lead back to MainMenu with no engine errors.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void MenuLoadsTheMissionFromTheServerAndExitReturnsToTheMenu()
	{
		TestHost.StartMission(0);

		Assert.Equal("Level_00_Scene", Application.loadedLevelName);
		Assert.Equal(9, PlayerPrefs.GetInt("Energy"));
		Assert.Equal(InGameGuiHandler.GameState.inGame, InGameGuiHandler.getGameState());
		Vector3 checkpoint = GameObject.Find("CheckPoints").transform.GetChild(0).position;
		Assert.True(Vector3.Distance(checkpoint, World.player.gameObject.transform.position) < 1f);
		Assert.NotNull(GameObject.Find("UI Root/Panel/RightTopAnchor/Score"));

		TestHost.Tap("Pause");
		Assert.Equal(InGameGuiHandler.GameState.pause, InGameGuiHandler.getGameState());
		TestHost.Tap("Exit");
		Host.Run(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}
}
