using UnityEngine;
using Xunit;

public class TutorialTests
{
	// A button tapped n times, past the half-second lock of the step tutorial.
	static string Taps(TestGame game, string button, int n)
	{
		for (int i = 0; i < n; i++) game.Run("tap " + button, "wait 0.6");
		return game.Run("show");
	}

	// The spin pressed when the next reel shows the face.
	static void SpinOn(TestGame game, string face)
	{
		SlotMachineController machine = BattleController.Manager.slotMachine;
		UILabel reel = machine.slots[machine.slotNum].GetComponent<ReelFace>().face;
		for (int i = 0; i < 100 && reel.text != face; i++) game.Run("wait 0.03");
		game.Run("tap Spin", "wait 0.6");
	}

	// The free fight to its end: the reels when they turn, else the attack menu's moves.
	static string Fight(TestGame game)
	{
		for (int i = 0; i < 1000 && BattleController.Manager.BattleState != BattleStates.End; i++)
		{
			bool pick = BattleController.Manager.BattleState == BattleStates.Select && BattleController.P1Action[2] == ActionTypes.None;
			game.Run(!pick ? "wait 0.1" : BattleController.Manager.slotMachineBTN.enabled ? "tap Spin" : "tap Normal Attack", "wait 0.3");
		}
		return game.Run("wait 4");
	}

	// Mission 1's map, after its starting dialogue.
	static void MissionOneMap(TestGame game)
	{
		game.Run("tap Story", "wait 2.5", "tap Mission(Clone)/Go#1", "wait 2.5", "tap Skip", "wait 2.5");
	}

	[Fact]
	public void TheStepTutorialRunsFromItsDialogueThroughItsBattle()
	{
		using (TestGame game = new TestGame())
		{
			MissionOneMap(game);
			string screen = game.Run("tap Node 1", "wait 3", "show");
			Assert.Equal(7, Application.loadedLevel);
			Assert.Same(Campaign.Manager.Missions[0].Nodes[0], Campaign.CurrentNode);
			Assert.Contains("Tutorial/Step 0/Text: Welcome to the training hall.", screen);

			// The screen taps tell of the cards while they are dealt, shown and shuffled.
			Taps(game, "Screen Tap", 4);
			Assert.Equal(TutorialStates.Tutorial4, Game.TutorialState);
			game.Run("wait 8", "tap Screen Tap", "wait 0.6");

			// Each spin picks a move and moves on; the enemy's replies are scripted.
			SpinOn(game, "NormalAttack");
			SpinOn(game, "NormalBreak");
			SpinOn(game, "Block");
			Assert.Equal(new[] { ActionTypes.Break, ActionTypes.Defend, ActionTypes.Attack }, BattleController.P2Action);
			game.Run("wait 12");
			Assert.Equal(TutorialStates.Tutorial9, Game.TutorialState);	// by itself at the turn's end

			Taps(game, "Screen Tap", 4);
			game.Run("wait 4", "tap Screen Tap", "wait 0.6");
			SpinOn(game, "Block");
			SpinOn(game, "Block");
			SpinOn(game, "NormalBreak");
			game.Run("wait 12");
			Assert.Equal(TutorialStates.Tutorial18, Game.TutorialState);

			// The attack menu's steps; only the button a step names is tappable.
			Taps(game, "Attack", 2);
			Taps(game, "Screen Tap", 2);
			Assert.Contains("not tappable: Defend", OutputAfter(game, "tap Defend"));
			Taps(game, "Attack", 2);
			Assert.Equal(TutorialStates.Tutorial23, Game.TutorialState);	// no tap moves it on

			Assert.Contains("Banner/Text: You Win", Fight(game));
			game.Run("tap Exit", "wait 3");
			Assert.Equal(DialogueStates.Mission1End, Game.DialogueState);
			screen = game.Run("tap Skip", "wait 2.5", "show");
			Assert.Contains("Mission1 Map(Clone)/Node 1/Check: Check", screen);
			Assert.DoesNotContain("Lock", screen);
		}
	}

	[Fact]
	public void TheCardAndSlotTutorialRunsFromItsNodeToTheEndOfMissionOne()
	{
		using (TestGame game = new TestGame())
		{
			Campaign.Manager.Missions[0].Nodes[1].Unlocked = true;	// what the step tutorial's win leaves
			MissionOneMap(game);
			string screen = game.Run("tap Node 2", "wait 3", "show");
			Assert.Equal(2, Application.loadedLevel);
			Assert.Equal(0, TutorialHandler.Manager.tutorialIndex);
			Assert.Contains("Tutorial/Dialog/Step 0/Text: Welcome to the card and slot training.", screen);
			Assert.False(BattleController.Manager.slotMachineBTN.enabled);

			// Step 5 deals the scripted cards: the enemy's Break, Defend and Attack.
			Taps(game, "Next", 5);
			game.Run("wait 7");
			Assert.Equal(new[] { ActionTypes.Break, ActionTypes.Defend, ActionTypes.Attack }, BattleController.P2Action);
			Assert.True(BattleController.Manager.slotMachineBTN.enabled);

			// The reels stop at the scripted times, one a step: Attack, Break, Block.
			Taps(game, "Reels", 1);
			Taps(game, "Next", 4);
			Assert.Equal(new[] { ActionTypes.Attack, ActionTypes.Break, ActionTypes.Defend }, BattleController.P1Action);
			game.Run("wait 8");
			Assert.True(Game.Manager.P2Health < Game.Manager.P2.Health);

			Taps(game, "Next", 6);
			game.Run("wait 7");
			Taps(game, "Reels", 1);
			Taps(game, "Next", 4);
			game.Run("wait 8");
			Assert.Equal(23, TutorialHandler.Manager.Index);

			// The full meter: the special ends it. The enemy's meter is full too; its special
			// roll fails, and its first slot still gets a move.
			Game.Manager.P2Special = 3;
			game.Run("tap Special");
			Assert.DoesNotContain(ActionTypes.None, BattleController.P2Action);
			Assert.Contains("Banner/Text: You Win", game.Run("wait 8", "show"));
			screen = game.Run("tap Exit", "wait 3", "show");
			Assert.Equal(MapStates.WorldMap, Game.MapState);
			Assert.Contains("Rate Us/Message", screen);
			Assert.True(Campaign.Manager.Missions[0].Finished);
			Assert.True(Campaign.Manager.Missions[1].Nodes[0].Unlocked);
		}
	}

	// BattleController.Initialize picks the tutorial from the node: Missions[1]'s three nodes start
	// at their own steps, any other node of the arena at level 2 is the card and slot tutorial.
	[Theory]
	[InlineData(2, 1, 1, 0)]
	[InlineData(2, 2, 2, 7)]
	[InlineData(2, 3, 3, 11)]
	public void EachTutorialNodeStartsItsOwnTutorialAtItsStep(int mission, int node, int tutorialIndex, int step)
	{
		using (TestGame game = new TestGame())
		{
			foreach (CampaignEntry m in Campaign.Manager.Missions) foreach (CampaignNode n in m.Nodes) n.Unlocked = true;
			game.Run("tap Story", "wait 2.5", "tap Mission(Clone)/Go#" + mission, "wait 2.5", "tap Skip", "wait 2.5");
			string screen = game.Run("tap Node " + node, "wait 3", "show");
			Assert.Equal(2, Application.loadedLevel);
			Assert.Equal(tutorialIndex, TutorialHandler.Manager.tutorialIndex);
			Assert.Equal(step, TutorialHandler.Manager.Index);
			Assert.Contains("Dialog/Step " + step + "/Text: ", screen);
			Assert.Equal(1, TestGame.Count(screen, "Dialog/Step "));
			// The reels turn from the start, except in the card and slot tutorial.
			Assert.Equal(tutorialIndex > 0, BattleController.Manager.slotMachineBTN.enabled);
		}
	}

	[Fact]
	public void InTheFirstTagTutorialAPickAtStepSixLetsItsOkGoOn()
	{
		using (TestGame game = new TestGame())
		{
			Campaign.Manager.Missions[1].Nodes[0].Unlocked = true;
			game.Run("tap Story", "wait 2.5", "tap Mission(Clone)/Go#2", "wait 2.5", "tap Skip", "wait 2.5", "tap Node 1", "wait 3");
			Taps(game, "Next", 5);
			Taps(game, "Spin", 3);
			Assert.Equal(6, TutorialHandler.Manager.Index);	// the third pick
			Assert.Contains("not tappable: OK", OutputAfter(game, "tap OK"));
			game.Run("wait 12");
			Assert.Equal(6, TutorialHandler.Manager.Index);
			Taps(game, "Spin", 3);
			Assert.DoesNotContain("not tappable", OutputAfter(game, "tap OK"));
			Assert.Equal(7, TutorialHandler.Manager.Index);
			Assert.DoesNotContain("Dialog/Step 6", game.Run("show"));
		}
	}

	[Fact]
	public void TheStepTutorialTakesOneTapAHalfSecond()
	{
		using (TestGame game = new TestGame())
		{
			MissionOneMap(game);
			game.Run("tap Node 1", "wait 3", "tap Screen Tap", "wait 0.3", "tap Screen Tap");
			Assert.Equal(TutorialStates.Tutorial1, Game.TutorialState);
			game.Run("wait 0.3", "tap Screen Tap");
			Assert.Equal(TutorialStates.Tutorial2, Game.TutorialState);
		}
	}

	static string OutputAfter(TestGame game, string command)
	{
		int from = game.Output.ToString().Length;
		game.Run(command);
		return game.Output.ToString().Substring(from);
	}
}
