using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static PeerPlugin Peer { get { return (PeerPlugin)Object.FindObjectOfType(typeof(PeerPlugin)); } }

	// From the main menu: the lobby, Scan, and the peer connected with its fighter shown (it picks
	// a second after the character select opens, and goes a second later).
	public static string Connect(TestGame game, string local = "1", string remote = "2")
	{
		Peer.localId = local;
		Peer.remoteId = remote;
		return game.Run("tap Multiplayer", "wait 2", "tap Scan", "wait 2.5");
	}

	// On the P1 side, Go before the peer's: stage select, Harbor Docks and Go; the battle begins.
	public static string ToBattle(TestGame game)
	{
		return game.Run("tap Go", "wait 1.5", "tap Harbor Docks", "wait 0.5", "tap Go", "wait 3");
	}

	[Fact]
	public void LobbyOnTheP1Side()
	{
		using (TestGame game = new TestGame())
		{
			Peer.localId = "1";
			Peer.remoteId = "2";
			string screen = game.Run("tap Multiplayer", "wait 2");
			Assert.Equal(GameModes.Multiplayer, Game.Mode);
			Assert.Contains("Lobby/Scan/Scan/Label: Scan", screen);
			Assert.DoesNotContain("Character Select", screen);

			screen = game.Run("tap Scan", "wait 2.5");
			Assert.True(Game.isConnected);
			Assert.Equal("1", Game.LocalID);
			Assert.Equal("2", Game.RemoteID);
			Assert.Equal(PlayerSides.P1, Game.PlayerSide);
			Assert.DoesNotContain("Lobby/Scan/", screen);
			Assert.Contains("Character Select/P2/Name: Volt", screen);
			Assert.Contains("Character Select/P2/Health: 42", screen);
			Assert.Contains("Character Select/Go/Label: Ready", screen);

			// Go before the peer's waits; the peer's Go then takes both to stage select.
			screen = game.Run("tap Granite", "wait 0.3", "tap Go");
			Assert.Contains("Character Select/P1/Name: Granite", screen);
			Assert.Contains("Character Select/Go/Label: Wait", screen);
			screen = game.Run("wait 1.5");
			Assert.DoesNotContain("Character Select", screen);
			Assert.Contains("Stage Select/Go/Label: Go", screen);

			screen = game.Run("tap Harbor Docks", "wait 0.5");
			Assert.Contains("Stage Select/Name: Harbor Docks", screen);
			screen = game.Run("tap Go", "wait 3");
			Assert.StartsWith("level 6", screen);
			Assert.Contains("Life Bars/P1/Name: Granite", screen);
			Assert.Contains("Life Bars/P2/Name: Volt", screen);
		}
	}

	[Fact]
	public void LobbyOnTheP2Side()
	{
		using (TestGame game = new TestGame())
		{
			Connect(game, "2", "1");
			Assert.Equal(PlayerSides.P2, Game.PlayerSide);
			// The peer is ready first: Go turns to Go, and the player's Go goes on at once.
			string screen = game.Run("wait 1");
			Assert.Contains("Character Select/P2/Name: Volt", screen);
			screen = game.Run("tap Go", "wait 0.7");
			Assert.Contains("Stage Select/Go/Label: Wait", screen);
			Assert.DoesNotContain("Stage Select/Name", screen);

			// The arena is the peer's: a tap here changes nothing, and its Go loads it.
			screen = game.Run("tap Bellwood City", "wait 1");
			Assert.Contains("Stage Select/Name: Harbor Docks", screen);
			Assert.Equal("Harbor Docks", Game.BattleArena.Name);
			CharacterSheet[] roster = Character.Manager.Characters;
			screen = game.Run("wait 4");
			Assert.StartsWith("level 6", screen);
			Assert.Contains("Life Bars/P2/Name: Volt", screen);
			// RemoteGo destroyed the roster's component; its fields still serve the battle.
			Assert.True(Character.Manager == null);
			Assert.Same(roster, Character.Manager.Characters);
			// and the lobby's character select after it, as the game paused goes back there.
			screen = game.Run("background", "foreground", "wait 4");
			Assert.Contains("Character Select/P1/Name: Blaze", screen);
			Assert.Contains("Character Select/P2/Name: Volt", screen);
		}
	}

	[Fact]
	public void BackButtonsAndThePeersBacksStepBack()
	{
		using (TestGame game = new TestGame())
		{
			string screen = game.Run("tap Multiplayer", "wait 2", "tap Back", "wait 2");
			Assert.StartsWith("level 1", screen);
			Assert.Equal(GameModes.Arcade, Game.Mode);

			Connect(game);
			screen = game.Run("tap Go", "wait 1.5", "tap Back", "wait 0.7");
			Assert.Contains("Character Select/Go/Label: Ready", screen);
			// The panel's OnEnable cleared the player's ready, so the peer's Go again is RemoteReady.
			Assert.Contains("Character Select/Go/Label: Go", game.Run("wait 2.5"));
			screen = game.Run("tap Go", "wait 0.7");
			Assert.Contains("Stage Select/Go/Label: Go", screen);
			screen = game.Run("peer back", "wait 0.7");
			Assert.DoesNotContain("Stage Select", screen);
			Assert.Contains("Character Select/Go/Label: Ready", screen);

			// Back to scanning; the link is still up, so the lobby fades straight back
			// (MultiplayerController.Update), after the player's Back as after the peer's.
			screen = game.Run("tap Back", "wait 0.5");
			Assert.Contains("Lobby/Scan/Scan/Label: Scan", screen);
			Assert.Contains("Character Select", game.Run("wait 1"));
			screen = game.Run("peer back", "wait 0.5");
			Assert.Contains("Lobby/Scan/Scan/Label: Scan", screen);
			Assert.Contains("Character Select", game.Run("wait 1"));
		}
	}

	[Fact]
	public void MultiplayerBattleIsFoughtToItsEnd()
	{
		using (TestGame game = new TestGame())
		{
			Connect(game);
			ToBattle(game);
			BattleController battle = BattleController.Manager;
			Assert.Contains("not tappable: Pause", game.Run("wait 0.5", "tap Pause") + game.Output);
			Assert.Equal(BattleStates.Select, battle.BattleState);

			// The move timer counts down once a second and picks for a player who waits.
			Assert.Contains("P1 Damage/Amount: 9", game.Run("wait 1.2"));
			game.Run("wait 9");
			Assert.NotEqual(ActionTypes.None, BattleController.P1Action[0]);

			// Round 2, against a slower peer: the player's three picks wait for the peer's third.
			game.Run("tap Defend", "tap Block", "tap Throw", "tap Break");
			Peer.moveTime = 2;
			for (int i = 0; i < 900 && battle.BattleState == BattleStates.Select; i++) game.Run("wait 0.1");
			for (int i = 0; i < 900 && battle.BattleState != BattleStates.Select; i++) game.Run("wait 0.1");
			game.Run("wait 1.6", "tap Spin", "wait 0.3", "tap Spin", "wait 0.3", "tap Spin", "wait 0.3");
			Assert.DoesNotContain(ActionTypes.None, BattleController.P1Action);
			Assert.Equal(BattleStates.Select, battle.BattleState);
			Assert.Equal(ActionTypes.None, BattleController.P2Action[2]);
			game.Run("wait 4");
			Assert.Equal(BattleStates.Action, battle.BattleState);
			Assert.DoesNotContain(ActionTypes.None, BattleController.P2Action);

			string screen = BattleTests.Fight(game);
			Assert.Matches("Banner/Text: You (Win|Lose)", screen);
			Assert.Contains("Results/Details/Name: Blaze", screen);

			// Exit pays the battle's coins once and leaves for the lobby, still linked to the peer.
			int coins = Game.Coins;
			screen = game.Run("tap Exit", "wait 3", "tap Exit");
			Assert.StartsWith("level 5", screen);
			Assert.Equal(coins + (int)(Game.CoinsGained * (BattleController.HasWon ? 1 : 0.5f)), Game.Coins);
			Assert.Contains("Character Select/P2/Name: Volt", screen);
		}
	}

	[Fact]
	public void TheBattleWaitsForTheRemoteOpponentsReady()
	{
		using (TestGame game = new TestGame())
		{
			Connect(game);
			game.Run("tap Go", "wait 1.5", "tap Harbor Docks", "wait 0.5");
			Peer.moveTime = 4;	// the peer's battle gets ready after the player's
			game.Run("tap Go");
			BattleExtrasTests.Until(game, () => BattleController.Manager != null && BattleController.Manager.BattleState == BattleStates.Start);
			Animation banner = BattleController.Manager.BattleTextHolder.animation;
			float start = Time.time;
			int plays = 0;
			for (bool was = false; Time.time - start < 10 && BattleController.Manager.BattleState == BattleStates.Start; was = banner.isPlaying)
			{
				game.Run("wait 0.1");
				if (banner.isPlaying && !was) plays++;
			}
			// The round begins once the peer is ready too, after one intro.
			Assert.Equal(BattleStates.Select, BattleController.Manager.BattleState);
			Assert.True(Time.time - start > 4, "began after " + (Time.time - start) + " s");
			Assert.Equal(1, plays);
		}
	}

	[Fact]
	public void DisconnectAndPauseReloadTheLobby()
	{
		using (TestGame game = new TestGame())
		{
			Connect(game);
			// Paused: level 5 again, still linked, so back at character select with the peer's fighter.
			string screen = game.Run("background", "foreground", "wait 4");
			Assert.StartsWith("level 5", screen);
			Assert.Contains("Character Select/P2/Name: Volt", screen);

			// The peer leaves during the battle: the lobby, scanning again.
			ToBattle(game);
			screen = game.Run("peer drop", "wait 3");
			Assert.StartsWith("level 5", screen);
			Assert.False(Game.isConnected);
			Assert.Equal(GameModes.Multiplayer, Game.Mode);
			Assert.Contains("Lobby/Scan/Scan/Label: Scan", screen);
		}
	}
}
