/*
 * Drives the game from a fresh start through scripted taps and waits to check that it boots to the
 * level 1 main menu with a run count of 0, that a restart counts one run and loads an older save
 * whose arrays are shorter, and that a level change passes through the loading screen.
 */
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
			Host.Quit();
			// A save from before arenas, map nodes and items were added holds shorter arrays.
			PlayerPrefs.SetString("Arenas", "0");
			PlayerPrefs.SetString("Mission1NodesFinished", "1");
			PlayerPrefs.SetString("Inventory", "5");
			PlayerPrefs.Save();
			// On restart the short strings are read into their lists: arena 0 stays locked while
			// arena 1 is unlocked, only node 0 of mission 1 is finished, and item 0 holds 5.
			using (TestGame again = game.Restart())
			{
				Assert.Equal(1, Game.Run);
				Assert.False(Arena.Manager.arenas[0].Unlocked);
				Assert.True(Arena.Manager.arenas[1].Unlocked);
				Assert.True(Campaign.Manager.Missions[1].Nodes[0].Finished);
				Assert.False(Campaign.Manager.Missions[1].Nodes[1].Finished);
				Assert.Equal(5, Item.Manager.Items[0].Quantity);
			}
		}
	}

	[Fact]
	public void LevelChangesGoThroughTheLoadingScreen()
	{
		using (TestGame game = new TestGame())
		{
			// The 0.4 s wait catches the load midway, with the panel showing a percentage; 2 s
			// more reaches level 10 with the panel hidden.
			game.Run("tap Shop", "wait 0.4");
			Assert.True(Game.Manager.LoadingUI.gameObject.activeSelf);
			Assert.Matches("Game/Loading/Progress: [0-9]+%", game.Run("show"));
			game.Run("wait 2");
			Assert.Equal(10, Application.loadedLevel);
			Assert.False(Game.Manager.LoadingUI.gameObject.activeSelf);
		}
	}
}
