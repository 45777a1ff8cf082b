/*
 * Tests battle features by mixing scripted input with direct writes to shared static state
 * (Game.Manager, BattleController, Campaign.Manager, Game.Coins), which force a situation the game
 * would take long to reach. Enter or BattleTests.Enter brings a battle up. Until then steps the
 * game 0.1 s at a time until a condition holds, and Round overwrites the enemy's chosen actions
 * before tapping the player's picks. The tests read the screen text, camera lines, spawned object
 * names, animations and audio sources. They check sub tagging, bonus chances, the pause menu and
 * shop, revives, cameras and hit effects.
 */
using System;
using UnityEngine;
using Xunit;

public class BattleExtrasTests
{
	// From the main menu to an arcade battle against a level 1 enemy, with the player's fighters.
	public static string Enter(TestGame game, string enemy, string main, string sub)
	{
		// The first Go leaves character select for stage select and the second starts the fight;
		// the final wait gives the battle scene time to load, so the returned text is its first
		// screen.
		game.Run("tap Arcade", "wait 2", "tap " + enemy, "wait 1", "tap Level 001", "wait 1");
		game.Run("tap " + main, "wait 0.3", "tap Sub Fighter", "tap " + sub, "wait 0.3");
		return game.Run("tap Go", "wait 0.5", "tap Go", "wait 3");
	}

	// Frames until the condition holds (at most 20 s); the screen then.
	public static string Until(TestGame game, Func<bool> done)
	{
		for (int i = 0; i < 200 && !done(); i++) game.Run("wait 0.1");
		// A condition still false after the loop fails here, and the message carries the battle
		// state to show where the battle stalled.
		Assert.True(done(), "state " + BattleController.Manager.BattleState);
		return game.Run();
	}

	// Once the enemy's cards have turned into its actions, they are made these; then the player's
	// three picks through the menus (menu, action, ...).
	internal static void Round(TestGame game, ActionTypes[] enemy, params string[] picks)
	{
		// The copy is made only once the third slot is set, so it lands after the game has filled
		// the enemy's actions and the forced ones are what the round plays.
		Until(game, () => BattleController.P2Action[2] != ActionTypes.None);
		enemy.CopyTo(BattleController.P2Action, 0);
		// A menu name opens that menu for the actions after it: Defend, Block, Block, Block is
		// three blocks, while Attack, Normal Attack, Throw, Break, Attack, Charge Attack is three
		// picks from three menus.
		foreach (string pick in picks) game.Run("tap " + pick, "wait 0.3");
	}

	static readonly ActionTypes[] Attacks = { ActionTypes.Attack, ActionTypes.Attack, ActionTypes.Attack };

	/// <summary>
	/// Finds an object by name; the tests use it to tell which fighter is in play and which effects
	/// have spawned.
	/// </summary>
	static bool Exists(string name) { return GameObject.Find(name) != null; }

	/// <summary>
	/// The AnimationController on the object tagged P1 or P2, whose CurrentAnim the revive and
	/// camera tests read.
	/// </summary>
	static AnimationController Animator(string side) { return GameObject.FindWithTag(side).GetComponent<AnimationController>(); }

	[Fact]
	public void SubPortraitTagsTheFighterInAndOut()
	{
		using (TestGame game = new TestGame())
		{
			Campaign.Manager.Missions[1].Nodes[0].Finished = true;	// the story's first tutorial battle won
			Enter(game, "Golem", "Blaze", "Granite");
			// Health is set to 20 before the tag so the value kept for Blaze can be checked: after
			// the tag it sits in P1TempHealth while Granite's own health fills its bar (Health 1).
			Game.Manager.P1Health = 20;
			string screen = game.Run("tap P1/Sub", "wait 0.5");
			Assert.Contains("P1/Name: Granite", screen);
			Assert.Contains("P1/Portrait: Granite Hex", screen);
			Assert.Contains("P1/Sub: Blaze Hex", screen);
			Assert.Contains("P1/Type: DefenseType", screen);
			Assert.Contains("P1/Health: 1", screen);
			Assert.True(Exists("Granite") && !Exists("Blaze"));
			Assert.Equal("Granite", Game.Manager.P1.Name);
			Assert.Equal("Blaze", Game.Manager.P1Temp.Name);
			Assert.Equal(20, Game.Manager.P1TempHealth);

			// The second tap brings Blaze back with the 20 HP kept for it, its bar at 0.5, and
			// Granite returns to the sub slot.
			screen = game.Run("tap P1/Sub", "wait 0.5");
			Assert.Contains("P1/Name: Blaze", screen);
			Assert.Contains("P1/HP: HP: 20", screen);
			Assert.Contains("P1/Health: 0.5", screen);
			Assert.Equal("Granite", Game.Manager.P1Sub.Name);
			Assert.True(Exists("Blaze") && !Exists("Granite"));
		}
	}

	/// <summary>
	/// Without the campaign node the test above marks as won, both sub portraits stay grey and a
	/// tap on one is refused and logged to game.Output, so the main fighter stays Blaze.
	/// </summary>
	[Fact]
	public void SubPortraitsStayGreyAndLockedUntilTheFirstTutorialBattleIsWon()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			Assert.Equal(Color.gray, BattleController.Manager.P1SubPortrait.color);
			Assert.Equal(Color.gray, BattleController.Manager.P2SubPortrait.color);
			game.Run("tap P1/Sub", "wait 0.5");
			Assert.Contains("not tappable: P1/Sub", game.Output.ToString());
			Assert.Equal("Blaze", Game.Manager.P1.Name);
		}
	}

	[Fact]
	public void AHurtEnemyTagsInItsSubWhenItsCardsAreShown()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			// Cutting the enemy to 3 HP makes it tag its sub in; Until returns the screen of the
			// frame the swap is seen on.
			Game.Manager.P2Health = 3;
			string sub = Game.Manager.P2Sub.Name;
			int subHealth = Game.Manager.P2Sub.Health;
			string screen = Until(game, () => Game.Manager.P2.Name == sub);
			// The name label is read one 0.1 s step later, while the sub portrait already shows
			// Golem in the swap frame's screen.
			Assert.Contains("P2/Name: " + sub, game.Run("wait 0.1"));
			Assert.Contains("P2/Sub: Golem Hex", screen);
			// The sub arrives with its own health and the 3 HP stay with Golem in P2TempHealth.
			Assert.Equal(subHealth, Game.Manager.P2Health);
			Assert.Equal(3, Game.Manager.P2TempHealth);
			Assert.True(Exists(sub) && !Exists("Golem"));
		}
	}

	[Fact]
	public void ThreeCleanBlocksGiveABonusAttackOnATap()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			Round(game, Attacks, "Defend", "Block", "Block", "Block");
			string screen = Until(game, () => BattleController.Manager.BattleState == BattleStates.BonusChance);
			Assert.Contains("Banner/Text: Bonus Attack!", screen);
			Assert.Contains("Banner/Small Text: Tap Screen", screen);
			// The enemy's health is read before the tap, so the bonus strike shows as a drop by
			// the time round 2 is selecting.
			float health = Game.Manager.P2Health;
			game.Run("tap Screen");
			Assert.Equal(ActionStates.P1Attack, Game.BonusState);
			Assert.Contains("Banner/Text: Round 2", Until(game, () => BattleController.Manager.BattleState == BattleStates.Select));
			Assert.True(Game.Manager.P2Health < health);
		}
	}

	[Fact]
	public void AnUntappedBonusGoesToTheEnemy()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			// Three enemy defends against three normal attacks give the enemy the chance instead,
			// shown as Sudden Block!.
			Round(game, new[] { ActionTypes.Defend, ActionTypes.Defend, ActionTypes.Defend }, "Attack", "Normal Attack", "Normal Attack", "Normal Attack");
			Assert.Contains("Banner/Text: Sudden Block!", Until(game, () => BattleController.Manager.BattleState == BattleStates.BonusChance));
			float health = Game.Manager.P1Health;
			// With no tap the chance runs out into Bonus with the enemy as attacker and the screen
			// button off, and the player is hurt by the next selection.
			Until(game, () => BattleController.Manager.BattleState == BattleStates.Bonus);
			Assert.Equal(ActionStates.P2Attack, Game.BonusState);
			Assert.False(BattleController.Manager.BtnScreen.enabled);
			Until(game, () => BattleController.Manager.BattleState == BattleStates.Select);
			Assert.True(Game.Manager.P1Health < health);
		}
	}

	[Fact]
	public void PauseMenuUsesBuysShowsOptionsResumesAndQuits()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			Until(game, () => BattleController.P2Action[2] != ActionTypes.None);
			// Pausing is open during selection before any pick; health goes down to 10 so the
			// tonic has room to heal.
			Game.Manager.P1Health = 10;
			string screen = game.Run("tap Pause", "wait 1");
			Assert.Contains("Pause Menu/Item Panel/Small Tonic/Qty: x3", screen);
			Assert.DoesNotContain("Life Bars", screen);

			// Each item is used once: Small Tonic takes HP from 10 to 20 and its count from 3 to
			// 2, Charge Cell gives one special, Seer Lens one foresight and Power Shard raises
			// attack to 9, and the stored inventory and Blaze's character sheet hold the new
			// values.
			screen = game.Run("tap Small Tonic/Use", "tap Charge Cell/Use", "tap Seer Lens/Use", "tap Power Shard/Use", "wait 0.1");
			Assert.Contains("Small Tonic/Qty: x2", screen);
			Assert.Equal(20, Game.Manager.P1Health);
			Assert.Equal(1, Game.Manager.P1Special);
			Assert.Equal(1, Game.Manager.P1.Foresight);
			Assert.Equal(9, Game.Manager.P1.Attack);
			Assert.Equal(2, ArrayPrefs.GetIntArray("Inventory")[0]);
			Assert.Equal(9, ArrayPrefs.GetFloatArray("BlazeCharacterSheet")[1]);

			screen = game.Run("tap Options", "wait 1", "slide Music 0.3");
			Assert.Contains("Game/Version: English 1.0", screen);
			Assert.Contains("Option Panel/Sound: ", screen);
			Assert.Equal(0.3f, Audio.musicVolume);

			screen = game.Run("tap Get More", "wait 1", "tap Large Tonic", "wait 0.3");
			Assert.Contains("Buy Panel/Name: Large Tonic", screen);
			// Coins are read before buying, so the drop of 300 is the price of one Large Tonic;
			// with only 100 coins the next buy opens Not Enough Coins, which Cancel closes.
			int coins = Game.Coins;
			Assert.Contains("Buy Panel/Qty: x2", game.Run("tap Buy", "wait 0.3"));
			Assert.Equal(coins - 300, Game.Coins);
			Game.Coins = 100;
			Assert.Contains("Not Enough Coins/Message", game.Run("tap Buy"));
			Assert.DoesNotContain("Not Enough Coins", game.Run("tap Cancel"));

			// Back leaves the shop and Resume closes the menu: the life bars return with the
			// healed 20 HP and the version label is gone.
			screen = game.Run("tap Back", "wait 1", "tap Resume", "wait 1");
			Assert.Contains("Life Bars/P1/HP: HP: 20", screen);
			Assert.DoesNotContain("Pause Menu", screen);
			Assert.DoesNotContain("Version:", screen);
			// Back from the options through Items, Escape resumes.
			screen = game.Run("tap Pause", "wait 1", "tap Options", "wait 1", "tap Items", "wait 1", "key escape", "wait 1");
			Assert.DoesNotContain("Pause Menu", screen);
			Assert.DoesNotContain("Version:", screen);
			// Quit from the pause menu loads scene 1, the same scene Back reaches from the arcade
			// in ArcadeTests.
			game.Run("tap Pause", "wait 1", "tap Quit", "wait 3");
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void PauseIsRefusedOnceAnActionIsPicked()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			Until(game, () => BattleController.P2Action[2] != ActionTypes.None);
			Assert.DoesNotContain("Pause Menu", game.Run("tap Attack", "tap Normal Attack", "wait 0.3", "tap Pause", "wait 1"));
		}
	}

	[Fact]
	public void SecondWindRevivesTheFighterOnce()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			Until(game, () => BattleController.P2Action[2] != ActionTypes.None);
			// Second Wind is used from the pause menu, its count dropping to 0.
			Assert.Contains("Second Wind/Qty: x0", game.Run("tap Pause", "wait 1", "tap Second Wind/Use", "wait 0.1"));
			game.Run("tap Resume", "wait 1");
			// At 1 HP, taunting through three enemy attacks knocks the player out, and the revive
			// brings back 20 HP.
			Game.Manager.P1Health = 1;
			Round(game, Attacks, "Defend", "Taunt", "Taunt", "Taunt");
			Assert.Contains("P1 Damage/Amount: [00FF00]+20[-]", Until(game, () => Game.Manager.P1Health == 20));
			// ReviveHealth is spent, so the fight played on by BattleTests.Fight ends in a loss
			// without a second revive.
			Assert.Equal(0, Game.Manager.P1.ReviveHealth);
			Assert.Contains("Banner/Text: Round 2", Until(game, () => BattleController.Manager.BattleState == BattleStates.Select));
			Assert.Contains("Banner/Text: You Lose", BattleTests.Fight(game));
		}
	}

	[Fact]
	public void TheEnemysReviveDazesTheEnemy()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			Until(game, () => BattleController.P2Action[2] != ActionTypes.None);
			Game.Manager.P2.ReviveHealth = 10;	// as Item.RemoteUse gives it
			Game.Manager.P2Health = 1;
			// Three normal attacks against three taunts take the enemy from 1 HP into its revive.
			Round(game, new[] { ActionTypes.Taunt, ActionTypes.Taunt, ActionTypes.Taunt }, "Attack", "Normal Attack", "Normal Attack", "Normal Attack");
			Until(game, () => BattleController.Manager.BattleState == BattleStates.Revive);
			Assert.Equal(AnimGroup.Dazed, Animator("P2").CurrentAnim);
			Assert.NotEqual(AnimGroup.Dazed, Animator("P1").CurrentAnim);
			string screen = Until(game, () => Game.Manager.P2Health == 10);
			// Its gain shows on the enemy's side.
			Assert.Contains("P2 Damage/Amount: [00FF00]+10[-]", screen);
			Assert.DoesNotContain("P1 Damage/Amount: [00FF00]+10[-]", screen);
			// The turn ends, as after the player's revive: the knockout's strike is not replayed.
			Assert.Contains("Banner/Text: Round 2", Until(game, () => BattleController.Manager.BattleState == BattleStates.Select));
			Assert.Equal(10, Game.Manager.P2Health);
		}
	}

	[Fact]
	public void CamerasLoopTheIntermissionAndFollowTheExchanges()
	{
		using (TestGame game = new TestGame())
		{
			// The first tutorial node is marked won so that P1/Sub can be tapped later in this
			// test.
			Campaign.Manager.Missions[1].Nodes[0].Finished = true;
			// The Run output carries camera lines: the main camera at the start, then the intro of
			// Blaze's P1 rig 3.5 s in.
			Assert.Contains("camera Main Camera", BattleTests.Enter(game));
			Assert.Contains("camera Blaze/Blaze P1 Cameras(Clone)/Intro", game.Run("wait 3.5"));
			Assert.True(CameraController.Manager.isCamSetup);
			// The sub tagged in during its side's shot shows its own intro camera.
			Assert.Contains("camera Swift/Intro Cam", game.Run("tap P1/Sub", "wait 0.5"));
			// Three seconds on, the enemy rig's intro camera takes over.
			Assert.Contains("camera Golem/Golem P2 Cameras(Clone)/Intro", game.Run("wait 3"));
			// The main view comes back after every cycle while the player picks.
			for (int i = 0; i < 2; i++)
			{
				Until(game, () => CameraController.Manager.SelectedCamera.name == "Main Camera");
				Until(game, () => CameraController.Manager.SelectedCamera.name != "Main Camera");
			}

			// Swift's attack clip takes the camera over, then gives it back; the throw has its own.
			Round(game, new[] { ActionTypes.Defend, ActionTypes.Taunt, ActionTypes.Taunt }, "Attack", "Normal Attack", "Throw", "Break", "Throw", "Break");
			Assert.Contains("camera Swift/Override Cam", Until(game, () => BattleController.Manager.BattleState == BattleStates.Action && Exists("Override Cam")));
			Assert.Contains("camera Main Camera", Until(game, () => !Exists("Override Cam")));
			// The second exchange, ActionStateIndex 1, is the throw; its Break camera belongs to
			// Blaze's rig, now under Swift, and the main camera is not in use.
			string screen = Until(game, () => BattleController.ActionStateIndex == 1 && Animator("P1").CurrentAnim == AnimGroup.Throw);
			Assert.Contains("camera Swift/Blaze P1 Cameras(Clone)/Break", screen);
			Assert.DoesNotContain("Main Camera", screen);
		}
	}

	[Fact]
	public void AWideEnemyGivesThePlayerTheBigCameraRig()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);	// Golem is wide, made for its arcade level
			// Assert.Equal compares the float positions with these int values as floats, so the
			// depths must be exactly -10 and -6.
			Assert.Equal(-10, GameObject.FindWithTag("P1Intro").transform.localPosition.z);
			Assert.Equal(-6, GameObject.FindWithTag("P2Intro").transform.localPosition.z);
		}
	}

	[Fact]
	public void LandedHitsSpawnEffectsPlaySoundsShakeTheCameraAndRaiseDust()
	{
		using (TestGame game = new TestGame())
		{
			BattleTests.Enter(game);
			// The enemy defends the first exchange and taunts through the other two, against a
			// normal attack, a throw with Break and a charge attack.
			Round(game, new[] { ActionTypes.Defend, ActionTypes.Taunt, ActionTypes.Taunt }, "Attack", "Normal Attack", "Throw", "Break", "Attack", "Charge Attack");
			Until(game, () => Exists("Block FX(Clone)"));
			Assert.True(Playing("Block Hit"));
			Assert.False(Exists("Dust(Clone)") || Exists("Spray(Clone)"));	// a weak strike raises nothing

			Until(game, () => Exists("Hit FX(Clone)"));
			Assert.True(Playing("Low Hit"));
			Assert.True(Exists("Spray(Clone)"));
			float shake = CameraController.Manager.SelectedCamera.transform.localPosition.x;	// the rig's cameras sit at x 0
			// The shake moves the selected camera off x 0 by a small amount: not zero and at most
			// 0.04 either way.
			Assert.True(shake != 0 && Mathf.Abs(shake) <= 0.04f);

			// Dust and the strong hit sound come later in the round than the first two hits.
			Until(game, () => Exists("Dust(Clone)"));
			Assert.True(Playing("Strong Hit"));
		}
	}

	static bool Playing(string clip)
	{
		// True when any AudioSource on the Game.Manager object is playing a clip with that name.
		return Array.Exists(Game.Manager.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == clip);
	}
}
