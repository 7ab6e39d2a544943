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
		// Level 0 starts with the tutorial, which takes the player from the first checkpoint to its own area.
		Assert.Equal(new Vector3(204, 20, 220), World.player.gameObject.transform.position);
		Assert.NotNull(GameObject.Find("UI Root/Panel/RightTopAnchor/Score"));

		TestHost.Tap("Pause");
		Assert.Equal(InGameGuiHandler.GameState.pause, InGameGuiHandler.getGameState());
		TestHost.Tap("Exit");
		Host.Run(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}
}
