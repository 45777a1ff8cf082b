/*
 * Drives the game through TestGame scripts of taps, waits and key presses, and checks scene-level
 * behaviour: play time recorded after returning to the foreground, number buttons, menu click
 * audio, mode captions, the rate-us panel, fighter shadows and Volt's missile. Each test creates
 * its own TestGame in a using block, so each session is disposed when the test ends. The string
 * that Run returns is searched for node paths and texts. Battles are reached through the
 * BattleTests and BattleExtrasTests helpers, and the static Game, Campaign and Host state is set
 * or read directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScenePartsTests
{
	[Fact]
	public void ComingBackToTheForegroundRecordsThePlayTime()
	{
		using (TestGame game = new TestGame())
		{
			// Going to the background and back, then 4.5 seconds, does not record the play time;
			// one more second does. The recording therefore happens between 4.5 and 5.5 seconds
			// after the return.
			game.Run("background", "foreground", "wait 4.5");
			Assert.False(PlayerPrefs.HasKey("FirstPlayTime"));
			game.Run("wait 1");
			Assert.True(PlayerPrefs.HasKey("FirstPlayTime"));
			// Recording the play time also writes a line starting "Hours: " to Host.Logs.
			Assert.Contains(Host.Logs, line => line.StartsWith("Hours: "));
		}
	}

	[Fact]
	public void NumberButtonsPlayTheirFramesBackThenSendTheirNumber()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap Arcade", "wait 2.5", "tap Golem");
			// Right after the tap the button shows its "Button 3" frame and P2Index is not yet 10;
			// the number is only sent once the frames have played.
			Assert.Contains("sprite Arcade/Enemies/Golem: Button 3", game.Run("show"));
			Assert.NotEqual(10, Game.P2Index);
			// After 0.2 more seconds the frames are back at "Button 1" and P2Index holds 10.
			Assert.Contains("sprite Arcade/Enemies/Golem: Button 1", game.Run("wait 0.2", "show"));
			Assert.Equal(10, Game.P2Index);
		}
	}

	[Fact]
	public void MenuButtonsPlayTheirClickThroughAudio()
	{
		using (TestGame game = new TestGame())
		{
			// Counts the sources before the tap, because the click adds a new AudioSource to
			// Game.Manager; Last() is taken as that new one.
			int sources = Game.Manager.GetComponents<AudioSource>().Length;
			game.Run("tap Options");
			AudioSource click = Game.Manager.GetComponents<AudioSource>().Last();
			Assert.Equal(sources + 1, Game.Manager.GetComponents<AudioSource>().Length);
			Assert.True(click.isPlaying);
			Assert.Equal("Click", click.clip.name);
		}
	}

	[Fact]
	public void ModeCaptionsShowOnlyInTheirMode()
	{
		using (TestGame game = new TestGame())
		{
			// The Arcade route to character select: mode, fighter, then level, each followed by a
			// wait for its transition.
			string screen = game.Run("tap Arcade", "wait 2", "tap Golem", "wait 1", "tap Level 001", "wait 1");
			Assert.Contains("Character Select/Arcade Caption: Arcade Mode", screen);
			Assert.DoesNotContain("Survival Caption", screen);
			game.Run("tap Go", "wait 0.5", "tap Go", "wait 3");
			// Fight plays the battle to its results and returns that screen, which holds the
			// results captions checked below.
			screen = BattleTests.Fight(game);
			Assert.Contains("Results/Arcade Caption: Arcade Result", screen);
			Assert.DoesNotContain("Story Caption", screen);
		}
	}

	[Fact]
	public void RateUsShowsAfterTheTutorialsLastBattle()
	{
		using (TestGame game = new TestGame())
		{
			// What the map leaves for the third battle of the second mission.
			Campaign.CurrentMissionIndex = 1;
			Campaign.CurrentNodeIndex = 2;
			// Enter and Fight start from the mission and node indices set above, so the rate-us
			// check runs on the tutorial's final battle.
			BattleTests.Enter(game);
			BattleTests.Fight(game);
			Assert.Contains("Game/Rate Us/Message: Like this game? Please rate it.", game.Run("tap Exit", "wait 3"));
		}
	}

	[Fact]
	public void FightersKeepTheirShadowsUnderThem()
	{
		using (TestGame game = new TestGame())
		{
			Campaign.Manager.Missions[1].Nodes[0].Finished = true;
			BattleTests.Enter(game);
			GameObject blaze = GameObject.Find("Blaze"), golem = GameObject.Find("Golem");
			// Blaze's blob shadow follows it; the wide Golem's shadow is cast down to the floor.
			blaze.transform.position = new Vector3(1, 2, 0);
			golem.transform.position = new Vector3(4, 2, 0);
			game.Run("wait 0.1");
			GameObject blob = GameObject.Find("Blob Shadow(Clone)");
			Assert.Equal(new Vector3(1, 2, 0), blob.transform.position);
			// The Golem stands at y 2, but its Shadow child is at y 0.1 (to three decimal places),
			// so it is placed on the floor rather than following the body.
			Assert.Equal(0.1f, golem.transform.Find("Shadow").position.y, 3);
			// Tagged out, Blaze's shadow goes with it.
			game.Run("tap P1/Sub", "wait 0.5");
			// The blob object still exists but is inactive, so the reference found earlier can
			// still be checked.
			Assert.False(blob.activeSelf);
		}
	}

	[Fact]
	public void VoltsAttackLaunchesAMissileThatHitsItsTarget()
	{
		using (TestGame game = new TestGame())
		{
			BattleExtrasTests.Enter(game, "Golem", "Volt", "Swift");
			BattleExtrasTests.Round(game, new[] { ActionTypes.Taunt, ActionTypes.Taunt, ActionTypes.Taunt }, "Attack", "Normal Attack", "Normal Attack", "Normal Attack");
			// Polls until the missile object exists, since the attack spawns it only partway
			// through the round.
			BattleExtrasTests.Until(game, () => GameObject.Find("Volt Missile(Clone)") != null);
			Transform missile = GameObject.Find("Volt Missile(Clone)").transform;
			// The forward vector's x above 0.9 means the missile points almost along +x, the
			// direction of the Golem.
			Assert.True(missile.forward.x > 0.9f);	// turned to Golem
			float x = missile.position.x;
			game.Run("wait 0.2");
			Assert.True(missile.position.x > x);
			BattleExtrasTests.Until(game, () => GameObject.Find("Missile FX(Clone)") != null);
			// The hit spawns the "Missile FX" effect and plays the "Missile Hit" clip on one of
			// Game.Manager's sources.
			Assert.Contains(Game.Manager.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Missile Hit");
			game.Run("wait 0.1");
			// Unity's overloaded == treats a destroyed object as null, so the test compares with
			// == instead of Assert.Null.
			Assert.True(missile == null);
		}
	}

	[Fact]
	public void AMissileThatMissesIsGoneAfterThreeSeconds()
	{
		using (TestGame game = new TestGame())
		{
			BattleExtrasTests.Enter(game, "Golem", "Volt", "Swift");
			BattleExtrasTests.Round(game, new[] { ActionTypes.Taunt, ActionTypes.Taunt, ActionTypes.Taunt }, "Attack", "Normal Attack", "Normal Attack", "Normal Attack");
			BattleExtrasTests.Until(game, () => GameObject.Find("Volt Missile(Clone)") != null);
			GameObject missile = GameObject.Find("Volt Missile(Clone)");
			// Moves the Golem 50 units along z so the missile cannot reach it.
			GameObject.Find("Golem").transform.position = new Vector3(0, 0, 50);
			game.Run("wait 2.8");
			// The missile still exists at 2.8 s and is gone by 3.1 s, and no hit effect was
			// spawned.
			Assert.False(missile == null);
			game.Run("wait 0.3");
			Assert.True(missile == null);
			Assert.Null(GameObject.Find("Missile FX(Clone)"));
		}
	}
}
