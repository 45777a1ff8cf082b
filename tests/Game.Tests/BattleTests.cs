using UnityEngine;
using Xunit;

public class BattleTests
{
	// From the main menu through the arcade select to the battle, Blaze against a level 1 enemy.
	public static string Enter(TestGame game, string enemy = "Golem")
	{
		return game.Run("tap Arcade", "wait 2", "tap " + enemy, "wait 1", "tap Level 001", "wait 1", "tap Go", "wait 0.5", "tap Go", "wait 3");
	}

	// The spin button pressed whenever it can be, until a fighter is down; then the banner and
	// the results.
	public static string Fight(TestGame game)
	{
		for (int i = 0; i < 1000 && BattleController.Manager.BattleState != BattleStates.End; i++)
			game.Run(BattleController.Manager.slotMachineBTN.enabled ? "tap Spin" : "wait 0.1", "wait 0.3");
		return game.Run("wait 4");
	}

	[Fact]
	public void BattleIsFoughtThroughCardsMenusAndReelsToTheEnd()
	{
		using (TestGame game = new TestGame())
		{
			string screen = Enter(game, "Brute");
			Assert.StartsWith("level 3", screen);
			Assert.Contains("Life Bars/P1/Name: Blaze", screen);
			Assert.Contains("Life Bars/P2/HP: HP: 32", screen);
			Assert.Contains("Banner/Text: Round 1", screen);
			Assert.Equal("P2Weak", GameObject.Find("Brute/Hit Weak").tag);

			// The enemy's cards are dealt face up, then turned down and shuffled into its actions.
			Assert.Contains("Cards/Card 1/Icon: Icon", game.Run("wait 3.5"));
			Assert.Contains("Cards/Card 1/Cover: CardBack", game.Run("wait 2"));
			game.Run("tap Attack", "tap Normal Attack", "tap Defend", "tap Block", "tap Throw", "tap Break");
			Assert.Equal(new[] { ActionTypes.Attack, ActionTypes.Defend, ActionTypes.Break }, BattleController.P1Action);
			screen = game.Run("wait 3");
			Assert.Equal(BattleStates.Action, BattleController.Manager.BattleState);
			Assert.DoesNotContain(ActionTypes.None, BattleController.P2Action);
			Assert.Matches("camera (Blaze|Brute)/(Blaze P1|Brute P2) Cameras\\(Clone\\)/", screen);
			Assert.Contains("P1 Action/Label: ", screen);

			// Round 1's hits are on the damage labels, and round 2 has begun.
			screen = game.Run("wait 6", "tap Spin", "wait 0.3", "tap Spin");
			Assert.Matches("Damage/Amount: \\[[0-9A-F]{6}\\]\\+?[0-9]+\\[-\\]", screen);
			Assert.Contains("Banner/Text: Round 2", screen);
			Assert.Contains("Reel 1/Face: ", screen);
			Assert.NotEqual(ActionTypes.None, BattleController.P1Action[1]);	// each stop sends its reel's face
			screen = Fight(game);
			Assert.Equal(0, Game.Manager.P1Health);
			Assert.Contains("Banner/Text: You Lose", screen);
			Assert.Contains("Results/Details/Name: Blaze", screen);
			Assert.DoesNotContain("Level Up", screen);

			// A loss pays half the coins gained, once, however often Escape is pressed on the way out.
			int coins = Game.Coins;
			float gained = Game.CoinsGained;
			Assert.True(gained > 0);
			game.Run("tap Exit", "key escape", "wait 0.3", "key escape", "wait 3");
			Assert.Equal(4, Application.loadedLevel);
			Assert.Equal(coins + (int)(gained / 2), Game.Coins);
		}
	}

	[Fact]
	public void AWinIsPaidSavedAndShownAtASecondStart()
	{
		using (TestGame game = new TestGame())
		{
			Enter(game);
			int coins = Game.Coins;
			string screen = Fight(game);
			Assert.Contains("Banner/Text: You Win", screen);
			Assert.Contains("Results/Details/Level: 2", screen);
			Assert.Contains("Results/Level Up/Label: Level Up!", screen);

			coins += (int)Game.CoinsGained;
			game.Run("tap Exit", "wait 3");
			Assert.Equal(4, Application.loadedLevel);
			Assert.Equal(coins, SecurePrefs.GetInt("Coins"));
			Assert.Equal(new float[] { 40, 8, 5, 6, 2.5f, 0, 1.5f, 2, 1, 1 }, ArrayPrefs.GetFloatArray("BlazeCharacterSheet"));
			// Golem, beaten at its arcade level, goes one level up and is unlocked.
			Assert.Equal(new float[] { 44, 6, 5, 7, 0, 0, 0, 1, 1, 2 }, ArrayPrefs.GetFloatArray("GolemCharacterSheet"));

			using (TestGame again = game.Restart())
			{
				Assert.Equal(coins, Game.Coins);
				screen = again.Run("tap Arcade", "wait 2", "tap Golem", "wait 1", "tap Level 002", "wait 1");
				Assert.Contains("Character Select/P1/Level: 2", screen);
				Assert.Contains("Character Select/P2/Level: 2", screen);
			}
		}
	}

	[Fact]
	public void ComboDamageLabelsShowWholeNumbers()
	{
		using (TestGame game = new TestGame())
		{
			Enter(game);
			BattleController battle = BattleController.Manager;
			Game.Manager.P1.Luck = Game.Manager.P2.Luck = 0;
			// Golem's fast attack of 8 on Blaze's armor combo: a bad type match makes 7, the fast
			// attack 5.6, of which the armor takes half.
			battle.combo = ComboEffect.ReducedDamage;
			BattleController.P1Action[0] = ActionTypes.Defend;
			BattleController.P2Action[0] = ActionTypes.FastAttack;
			Game.P1DamageTaken = 8;
			battle.ApplyDamage();
			Assert.Equal("[FF0000]6[-]\n[009cff]-3[-]", battle.P1Damage.text);
			Assert.Equal(40 - 2.8f, Game.Manager.P1Health, 3);
			// Blaze's fast attack of 8 with the counter combo: 9, then 7.2 and 20 % more.
			battle.combo = ComboEffect.AddDamage;
			BattleController.P1Action[0] = ActionTypes.FastAttack;
			BattleController.P2Action[0] = ActionTypes.Attack;
			Game.P2DamageTaken = 8;
			battle.ApplyDamage();
			Assert.Equal("[FFD800]7[-]\n[FF0000]+1[-]", battle.P2Damage.text);
		}
	}

	[Fact]
	public void ThreeBreaksInARoundHealAndDealSeventyPercent()
	{
		using (TestGame game = new TestGame())
		{
			Enter(game);
			string screen = game.Run("tap Break", "wait 0.3", "tap Break", "wait 0.3", "tap Break");
			Assert.Contains("P1 Combo/Label: 70/70 Combo!", screen);
			Assert.Equal(ComboEffect.HealthDamageBonus, BattleController.Manager.combo);
			// A throw of 10 on a guard with the type advantage makes 12: the break heals and deals
			// 70 % of it, rounded up, with the 70/70 combo, and half with any other.
			Assert.Equal(new[] { 9f, 9f }, Break(ComboEffect.HealthDamageBonus));
			float[] critical = Break(ComboEffect.Critical);
			Assert.Equal(6f, critical[0]);
			Assert.Equal(6 * 1.3f, critical[1], 3);
		}
	}

	// P1's heal and P2's loss from one landed break of P1 on P2's guard, with no critical hit.
	private static float[] Break(ComboEffect combo)
	{
		BattleController.Manager.combo = combo;
		Game.Manager.P1.Luck = 0;
		BattleController.P1Action[0] = ActionTypes.Break;
		BattleController.P2Action[0] = ActionTypes.Defend;
		Game.Manager.P1Health = 10;
		float p2 = Game.Manager.P2Health;
		Game.P2DamageTaken = 10;
		BattleController.Manager.ApplyDamage();
		return new[] { Game.Manager.P1Health - 10, p2 - Game.Manager.P2Health };
	}
}
