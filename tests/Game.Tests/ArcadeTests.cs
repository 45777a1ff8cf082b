/*
 * Plays the arcade mode through TestGame scripts of taps, waits and keys. It checks the text each
 * Run returns (an object path and its text) and live state in Game.Manager, tagged objects and
 * Application.loadedLevel. The first test goes from the menu through the enemy list, level grid,
 * character select and stage select into the battle scene. The second walks back with Back and
 * Escape, then unlocks a locked fighter.
 */
using UnityEngine;
using Xunit;

public class ArcadeTests
{
	[Fact]
	public void EnemyLevelFightersAndStageLoadTheArena()
	{
		using (TestGame game = new TestGame())
		{
			string screen = game.Run("tap Arcade", "wait 2", "tap Golem", "wait 1");
			Assert.Contains("Arcade/Levels/Name: Golem", screen);
			Assert.Contains("Arcade/Levels/Portrait: Golem Portrait", screen);
			Assert.Equal("Model", GameObject.FindWithTag("P2").transform.parent.name);
			Assert.Contains("Arcade/Levels/Grid/Level 001/Label: Level 1", screen);
			// A fresh game offers only the first of Golem's levels.
			Assert.DoesNotContain("Level 002", screen);

			screen = game.Run("tap Level 001", "wait 1");
			// Choosing Level 001 sets both enemy fighters, main and sub, to level 1.
			Assert.Equal(1, Game.Manager.P2.Level);
			Assert.Equal(1, Game.Manager.P2Sub.Level);
			Assert.Contains("Character Select/P2/Name: Golem", screen);
			// A locked fighter is covered; its cover opens the popup.
			Assert.Contains("Characters/Frost/Frost Lock/Label", screen);
			Assert.Contains("Locked Popup/Message: This fighter is locked.", game.Run("tap Frost"));
			// After Sub Fighter the next fighter tapped becomes the sub, and the P1 name label
			// then shows that sub.
			screen = game.Run("tap Cancel", "tap Volt", "wait 0.3", "tap Sub Fighter", "tap Granite", "wait 0.3");
			Assert.Equal("Volt", Game.Manager.P1.Name);
			Assert.Equal("Granite", Game.Manager.P1Sub.Name);
			Assert.Contains("Character Select/P1/Name: Granite", screen);

			screen = game.Run("tap Go", "wait 0.5");
			Assert.Contains("Stage Select/Name: Bellwood City", screen);
			Assert.Contains("Stage Select/Name: Harbor Docks", game.Run("tap Harbor Docks", "wait 0.5"));
			Assert.DoesNotContain("Stage Select", game.Run("key escape"));
			// After Escape left stage select, the first Go reopens it and the second starts the
			// fight in scene 6.
			game.Run("tap Go", "wait 0.5", "tap Go", "wait 3");
			Assert.Equal(6, Application.loadedLevel);
			Assert.Equal("Volt", BattleController.Manager.P1Name.text);
		}
	}

	[Fact]
	public void BackStepsLeaveTheArcadeAndALockedFighterOpensTheShop()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap Arcade", "wait 2", "tap Brute", "wait 1", "tap Level 001", "wait 1");
			// Each Back or Escape steps one screen: character select to the level grid, then to
			// the enemy list, then to scene 1.
			Assert.Contains("Arcade/Levels/Name: Brute", game.Run("tap Back", "wait 1"));
			Assert.Contains("Arcade/Enemies/Golem", game.Run("key escape", "wait 1"));
			game.Run("tap Back", "wait 2");
			Assert.Equal(1, Application.loadedLevel);

			// The second Brute tap lands on the locked fighter at character select; Unlock in its
			// popup loads scene 10.
			game.Run("tap Arcade", "wait 2", "tap Brute", "wait 1", "tap Level 001", "wait 1", "tap Brute", "tap Unlock", "wait 2");
			Assert.Equal(10, Application.loadedLevel);
		}
	}
}
