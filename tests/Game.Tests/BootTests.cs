using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootsToTheMainMenuAndCountsRuns()
	{
		using (TestGame game = new TestGame())
		{
			string screen = game.Run("show");
			Assert.StartsWith("level 1", screen);
			Assert.Contains("Main Menu/Main/Arcade", screen);
			Assert.False(Game.Manager.isFading);
			Assert.Equal(0, Game.Run);
			using (TestGame again = game.Restart())
				Assert.Equal(1, Game.Run);
		}
	}

	[Fact]
	public void LevelChangesGoThroughTheLoadingScreen()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap Shop", "wait 0.4");
			Assert.True(Game.Manager.LoadingUI.gameObject.activeSelf);
			Assert.Matches("Game/Loading/Progress: [0-9]+%", game.Run("show"));
			game.Run("wait 2");
			Assert.Equal(10, Application.loadedLevel);
			Assert.False(Game.Manager.LoadingUI.gameObject.activeSelf);
		}
	}
}
