/*
 * Covers survival mode: its map of nodes and coin rewards, locked entries, saving node results and
 * rewards, a run won through three fights, and a lost run. WithSave writes a JSON save with "int"
 * and "string" sections to the temp folder and starts the game on it, so a test can begin with
 * chosen coins, progress or character sheets. Until keeps a battle going with Spin taps until some
 * text appears. Results are checked either by reading game.SaveFile directly or by restarting and
 * looking at the map.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SurvivalTests
{
	// A game on a save that holds these int keys (coins, survival progress) and string keys.
	static TestGame WithSave(string ints, string strings = "")
	{
		// A GUID in the file name gives each call its own save file.
		string file = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".json");
		// ints and strings are pasted in as JSON members. "\"Coins\": 1000" becomes {"int":
		// {"Coins": 1000}, "string": {}}, and an empty strings argument gives an empty object.
		File.WriteAllText(file, "{\"int\": {" + ints + "}, \"string\": {" + strings + "}}");
		return new TestGame(file);
	}

	// The spin button pressed whenever it can be (as BattleTests.Fight), until the screen shows
	// the text.
	static string Until(TestGame game, string text)
	{
		string screen = game.Run("show");
		// The loop stops after 2000 rounds; if the text never appears, the last screen is returned
		// and the caller's assert fails on it.
		for (int i = 0; i < 2000 && !screen.Contains(text); i++)
		{
			BattleController battle = BattleController.Manager;
			// Spin is only tapped while the battle has not ended and the slot button is enabled;
			// otherwise time moves on by 0.1 s.
			bool spin = battle.BattleState != BattleStates.End && battle.slotMachineBTN.enabled;
			screen = game.Run(spin ? "tap Spin" : "wait 0.1", "wait 0.2", "show");
		}
		return screen;
	}

	[Fact]
	public void TheMapShowsItsNodesAndAnEnemyNodeOpensCharacterSelectThenItsArena()
	{
		using (TestGame game = new TestGame())
		{
			string screen = game.Run("tap Survival", "wait 2", "show");
			// Node 1's count is 3, matching the "/3" progress of its run. Node 2 hides its count
			// and shows a Lock, and Reward 2 offers +1500 coins but is locked.
			Assert.Contains("Map/Node 1/Count: 3\n  label  Survival Map/Map/Node 2/Label: Node 2\n  sprite Survival Map/Map/Node 2/Lock: Lock\n", screen);
			Assert.Contains("Map/Reward 2/Count: +1500\nCoins!\n  sprite Survival Map/Map/Reward 2/Lock: Lock", screen);
			Assert.DoesNotContain("Node 2/Count", screen);
			Assert.DoesNotContain("Check", screen);

			screen = game.Run("tap Node 1", "wait 1", "show");
			Assert.Contains("Character Select/P2/Name: " + Game.Manager.P2.Name, screen);
			Assert.DoesNotContain("Map/Node", screen);
			// Picking node 1 sets CurrentNodeProgress to 1 and the arena to Bellwood City before
			// any Go.
			Assert.Equal(1, Survival.CurrentNodeProgress);
			Assert.Equal("Bellwood City", Game.BattleArena.Name);
			Assert.Contains("Map/Node 1/Count: 3", game.Run("tap Character Select/Back", "wait 1", "show"));

			// Escape from character select, Back on the map, and escape on the map each lead to
			// level 1.
			game.Run("tap Node 1", "wait 1", "key escape", "wait 2");
			Assert.Equal(1, Application.loadedLevel);
			game.Run("tap Survival", "wait 2", "tap Map/Back", "wait 2");
			Assert.Equal(1, Application.loadedLevel);
			game.Run("tap Survival", "wait 2", "key escape", "wait 2");
			Assert.Equal(1, Application.loadedLevel);
			game.Run("tap Survival", "wait 2", "tap Node 1", "wait 1", "tap Go", "wait 2");
			Assert.Equal(3, Application.loadedLevel);
		}
	}

	[Fact]
	public void AnUnlockedRewardPaysItsCoinsOnceAndShowsItsCheck()
	{
		// The save gives 1000 coins and unlocks reward index 0, which is "Reward 1" on screen.
		using (TestGame game = WithSave("\"Coins\": 1000, \"SurvivalRewards0Unlocked\": 1"))
		{
			string screen = game.Run("tap Survival", "wait 2", "tap Reward 1", "wait 1", "show");
			Assert.Contains("Reward 1/Count: +500\nCoins!\n  sprite Survival Map/Map/Reward 1/Check: Check", screen);
			// The coins are written to SecurePrefs straight away (1000 + 500 = 1500), and the
			// count label is enlarged to 1.2. A second tap pays nothing.
			Assert.Equal(1500, SecurePrefs.GetInt("Coins"));
			Assert.Equal(1.2f, Session.Find("Reward 1/Count").transform.localScale.x, 3);
			game.Run("tap Reward 1", "wait 1");
			Assert.Equal(1500, Game.Coins);
		}
	}

	[Fact]
	public void ALockedNodeOrRewardRefusesTheTap()
	{
		using (TestGame game = WithSave("\"Coins\": 1000"))
		{
			// Neither tap has any effect: no arena is chosen, no Check appears, and the coins stay
			// at 1000.
			string screen = game.Run("tap Survival", "wait 2", "tap Node 2", "tap Reward 1", "wait 1", "show");
			Assert.Contains("Map/Node 2/Lock: Lock", screen);
			Assert.DoesNotContain("Check", screen);
			Assert.Null(Game.BattleArena);
			Assert.Equal(1000, Game.Coins);
		}
	}

	[Fact]
	public void NodeResultsAndRewardsAreSavedAndASecondStartShowsThem()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap Survival", "wait 2", "tap Node 1", "wait 1");
			// What winning the node's last battle runs.
			Survival.Manager.ProcessNodeResults();
			// After the results, Reward 1 is collected, and node 2 now shows its count of 4.
			string screen = game.Run("key escape", "wait 2", "tap Survival", "wait 2", "tap Reward 1", "wait 1", "show");
			Assert.Contains("Map/Node 2/Count: 4", screen);
			string save = File.ReadAllText(game.SaveFile);
			// The saved keys are zero-based: node 0 is finished, node 1 is unlocked, reward 0 is
			// unlocked and collected, and node 2 is still 0.
			foreach (string key in new[] { "Survival0Finished", "Survival1Unlocked", "SurvivalRewards0Unlocked", "SurvivalRewards0Finished" })
				Assert.Contains("\"" + key + "\": 1", save);
			Assert.Contains("\"Survival2Unlocked\": 0", save);

			using (TestGame again = game.Restart())
			{
				screen = again.Run("tap Survival", "wait 2", "show");
				Assert.Contains("Map/Node 1/Count: 3\n  sprite Survival Map/Map/Node 1/Check: Check\n  label  Survival Map/Map/Node 2/Label: Node 2\n  label  Survival Map/Map/Node 2/Count: 4\n  label  Survival Map/Map/Node 3/Label: Node 3\n  sprite Survival Map/Map/Node 3/Lock: Lock", screen);
				Assert.Contains("Reward 1/Check: Check\n  label  Survival Map/Map/Reward 2/Label: Reward 2\n  label  Survival Map/Map/Reward 2/Count: +1500\nCoins!\n  sprite Survival Map/Map/Reward 2/Lock: Lock", screen);
				Assert.Equal(1.2f, Session.Find("Reward 1/Count").transform.localScale.x, 3);
				// Node 2's Go loads level 6, not Bellwood City's level 3.
				again.Run("tap Node 2", "wait 1", "tap Go", "wait 2");
				Assert.Equal(6, Application.loadedLevel);
			}
		}
	}

	[Fact]
	public void ARunWonToTheEndFinishesTheNodeAndPaysAtExit()
	{
		// Blaze with trained stats and health in the save, so that three fights in a row are won.
		using (TestGame game = WithSave("\"Coins\": 1000", "\"BlazeCharacterSheet\": \"120|16|10|12|0|0|0|3|1|1\""))
		{
			string screen = game.Run("tap Survival", "wait 2", "tap Node 1", "wait 1", "tap Go", "wait 3", "show");
			// Fights 1 and 2 each end in a reload, and the third win ends the run.
			for (int progress = 1; progress < 3; progress++)
			{
				Assert.Contains("Survival Progress/Count: " + progress + "/3", screen);
				// A win reloads the arena behind the loading screen, with the next enemy and the health left.
				CharacterSheet enemy = Game.Manager.P2;
				Until(game, "Game/Loading/Survival Progress: " + (progress + 1) + "/3");
				Assert.NotSame(enemy, Game.Manager.P2);
				float health = Game.Manager.P1Health;
				screen = game.Run("wait 3", "show");
				// P1's health, read once the reload shows, is the same 3 s later, so health
				// carries over between fights.
				Assert.Equal(health, Game.Manager.P1Health);
			}
			// Exit is tapped once the results have faded in: a tap during the fade pays and stays.
			Until(game, "Results/Details/Exit");
			Assert.Contains("Banner/Text: You Win", game.Run("wait 1", "show"));
			Assert.True(Survival.Manager.Nodes[0].Finished);

			// The coins of the three fights are paid once, and the map shows the node finished.
			int gained = (int)Game.CoinsGained;
			screen = game.Run("tap Exit", "wait 3", "show");
			// CoinsGained totals all three fights, and the save holds 1000 plus that amount, paid
			// once at Exit.
			Assert.Equal(1000 + gained, SecurePrefs.GetInt("Coins"));
			Assert.Contains("Map/Node 1/Check: Check\n  label  Survival Map/Map/Node 2/Label: Node 2\n  label  Survival Map/Map/Node 2/Count: 4\n", screen);
		}
	}

	[Fact]
	public void ALossEndsTheRunAndTheNextRunStartsAfresh()
	{
		using (TestGame game = WithSave("\"Coins\": 1000"))
		{
			game.Run("tap Survival", "wait 2", "tap Node 1", "wait 1", "tap Go", "wait 3");
			Until(game, "Results/Details/Exit");
			Assert.Contains("Banner/Text: You Lose", game.Run("wait 1", "show"));
			int gained = (int)Game.CoinsGained;

			string screen = game.Run("tap Exit", "wait 3", "show");
			// After a lost run, Exit returns to the survival map, level 18.
			Assert.Equal(18, Application.loadedLevel);
			// A loss pays only half of the coins gained, with integer division: 75 gained gives
			// 1000 + 37.
			Assert.Equal(1000 + gained / 2, Game.Coins);
			Assert.DoesNotContain("Check", screen);
			Assert.Contains("Node 2/Lock: Lock", screen);

			screen = game.Run("tap Node 1", "wait 1", "tap Go", "wait 3", "show");
			Assert.Contains("Survival Progress/Count: 1/3", screen);
			// The new run starts again at 1/3 with HP 40 and CoinsGained back at 0, keeping
			// nothing from the lost run.
			Assert.Contains("Life Bars/P1/HP: HP: 40\n", screen);
			Assert.Equal(0, Game.CoinsGained);
		}
	}
}
