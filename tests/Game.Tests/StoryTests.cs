/*
 * Walks through story mode: the mission list, locked missions, dialogue scenes, each mission's
 * node map, the world map, node battles, and the actions at the end of a mission such as reports,
 * the completed count and the rate-us panel. StartMission goes from the start screen to a
 * mission's opening dialogue. ToWorldMap sets the state a finished mission 2 leaves and plays its
 * end dialogue. Win drops both enemies to 1 health before fighting. Many tests set Campaign or
 * Game static fields to reach a state without playing to it, then use Restart to check what the
 * save kept.
 */
using UnityEngine;
using Xunit;

public class StoryTests
{
	/// <summary>
	/// Returns the current text of the UILabel on the object that Session.Find resolves for path,
	/// so partly typed dialogue can be compared as a plain string.
	/// </summary>
	static string Text(string path)
	{
		return Session.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Counts whole report lines, including the trailing newline, so "FINISH_MISSION[Mission 3]"
	/// does not also match "FINISH_MISSION[Mission 3][Raptor]".
	/// </summary>
	static int Reports(TestGame game, string line)
	{
		return TestGame.Count(game.Output.ToString(), "[plug-in] Report: " + line + "\n");
	}

	// The story from the main menu to mission n's starting dialogue.
	static void StartMission(TestGame game, int n)
	{
		// The "#n" suffix picks the nth Mission(Clone) Go button, counting from 1: Go#2 leads to
		// Mission2Start. The scene ends at the dialogue, level 11.
		game.Run("tap Story", "wait 2.5", "tap Mission(Clone)/Go#" + n, "wait 2.5");
	}

	// The world map, as a mission's end dialogue leads there (after the won battle that sets it).
	static void ToWorldMap(TestGame game)
	{
		game.Run("tap Story", "wait 2.5");
		// What the won battles before it leave: both sides' subs.
		Game.Manager.P1Sub = Character.Manager.GetCharacter(3);
		Game.Manager.P2Sub = Character.Manager.GetCharacter(11);
		Game.DialogueState = DialogueStates.Mission2End;
		// Loading level 11 with Mission2End plays that end dialogue, and Skip then moves on to the
		// world map.
		Game.Manager.LoadLevel(11);
		game.Run("wait 2.5", "tap Skip", "wait 2.5");
	}

	// A node battle won: both enemies are left one hit from the end (the fight itself is BattleTests'),
	// then the reels are stopped until it is down.
	static string Win(TestGame game)
	{
		// Both values are set after the battle has been entered, as every caller does after Go and
		// a wait, so the battle's own setup cannot reset them.
		Game.Manager.P2Health = Game.Manager.P2SubHealth = 1;
		return BattleTests.Fight(game);
	}

	[Fact]
	public void MissionListShowsEveryMissionAndGoStartsItsDialogue()
	{
		using (TestGame game = new TestGame())
		{
			string screen = game.Run("tap Story", "wait 2.5", "show");
			Assert.Contains("Mission List/Header/Title: Story", screen);
			// A fresh save lists 15 missions: 3 unlocked, with a green Go and a Go label, and 12
			// grey and locked. None shows a Check, because none is finished.
			Assert.Equal(15, TestGame.Count(screen, "/Number: Mission "));
			// Mission 2's entry lists its number, name, setting, boss portrait and Go sprite, in
			// this order in the shown output.
			Assert.Contains("Mission(Clone)/Number: Mission 2:\n  label  Mission List/Grid/Mission(Clone)/Name: Training Day\n  label  Mission List/Grid/Mission(Clone)/Setting: The Academy\n  sprite Mission List/Grid/Mission(Clone)/Boss: Harbor Docks Portrait\n  sprite Mission List/Grid/Mission(Clone)/Go: btn_green2", screen);
			Assert.Equal(3, TestGame.Count(screen, "Go: btn_green2"));
			Assert.Equal(12, TestGame.Count(screen, "Go: btn_grayllocked"));
			Assert.Equal(3, TestGame.Count(screen, "Mission(Clone)/Go/Label: Go"));
			Assert.DoesNotContain("Check", screen);

			game.Run("tap Exit", "wait 2.5");
			Assert.Equal(1, Application.loadedLevel);
			// Escape on the mission list returns to level 1, the same as Exit.
			game.Run("tap Story", "wait 2.5", "key escape", "wait 2.5");
			Assert.Equal(1, Application.loadedLevel);

			StartMission(game, 2);
			// Go on mission 2 opens the dialogue scene with both the dialogue state and the map
			// state set to mission 2.
			Assert.Equal(11, Application.loadedLevel);
			Assert.Equal(DialogueStates.Mission2Start, Game.DialogueState);
			Assert.Equal(MapStates.Mission2, Game.MapState);
		}
	}

	[Fact]
	public void ALockedMissionOffersUnlockOrCancel()
	{
		using (TestGame game = new TestGame())
		{
			// Mission 4 is locked on a fresh save, so its Go opens the popup and leaves the scene
			// (9) and the dialogue state unchanged.
			game.Run("tap Story", "wait 2.5", "tap Mission(Clone)/Go#4", "wait 1");
			Assert.Contains("Locked Popup/Message: This mission is locked.", game.Run("show"));
			Assert.Equal(9, Application.loadedLevel);
			Assert.Equal(DialogueStates.Mission1Start, Game.DialogueState);
			game.Run("tap Cancel");
			Assert.DoesNotContain("Locked Popup", game.Run("show"));
			// Unlock in the popup goes to level 10 in the world map state.
			game.Run("wait 0.3", "tap Mission(Clone)/Go#4", "tap Unlock", "wait 2.5");
			Assert.Equal(10, Application.loadedLevel);
			Assert.Equal(MapStates.WorldMap, Game.MapState);
		}
	}

	[Fact]
	public void AFinishedMissionSendsTheAdOnceAndASecondStartShowsTheSavedProgress()
	{
		using (TestGame game = new TestGame())
		{
			// What won battles (the results' ProcessActions) and the shop's mission pack leave.
			Campaign.Manager.Missions[0].Finished = true;
			Campaign.Manager.Missions[3].Unlocked = true;
			Campaign.Manager.Missions[2].Nodes[0].Finished = true;
			Campaign.Manager.Missions[2].Nodes[1].Unlocked = true;
			Campaign.DisplayAd = true;
			game.Run("tap Story", "wait 2.5");
			// With DisplayAd set, the first visit to the list sends the "story" report twice and a
			// second visit adds only one. The extra report is therefore sent once, not on every
			// visit.
			Assert.Equal(2, Reports(game, "story"));
			game.Run("tap Exit", "wait 2.5", "tap Story", "wait 2.5");
			Assert.Equal(3, Reports(game, "story"));

			using (TestGame again = game.Restart())
			{
				string screen = again.Run("tap Story", "wait 2.5", "show");
				// After the restart, mission 1 shows its Check and four missions are green, the
				// starting three plus mission 4.
				Assert.Contains("Mission(Clone)/Check: Check\n  sprite Mission List/Grid/Mission(Clone)/Go: btn_green2\n  label  Mission List/Grid/Mission(Clone)/Number: Mission 2:", screen);
				Assert.Equal(4, TestGame.Count(screen, "Go: btn_green2"));
				screen = again.Run("tap Mission(Clone)/Go#3", "wait 2.5", "tap Skip", "wait 2.5", "show");
				// Mission 3's map shows node 1 checked and no lock, because node 2 was unlocked in
				// the save.
				Assert.Contains("Node 1/Check: Check", screen);
				Assert.DoesNotContain("Lock", screen);
				// Escape from the map returns to the list, where mission 4 can now start its own
				// dialogue.
				again.Run("key escape", "wait 2.5", "tap Mission(Clone)/Go#4", "wait 2.5");
				Assert.Equal(11, Application.loadedLevel);
				Assert.Equal(DialogueStates.Mission4Start, Game.DialogueState);
			}
		}
	}

	[Fact]
	public void DialogueTypesItsLinesAndTapsLeadToTheMap()
	{
		using (TestGame game = new TestGame())
		{
			StartMission(game, 2);
			string line = "The training ground behind the academy.";
			string typed = Text("Dialogue Text");
			// Right after the scene loads, only a non-empty prefix of the first line has been
			// typed; half a second later more of it is.
			Assert.True(typed.Length > 0 && typed.Length < line.Length && line.StartsWith(typed), typed);
			game.Run("wait 0.5");
			Assert.True(Text("Dialogue Text").Length > typed.Length);
			// Only the left text box is in use for this first line.
			Assert.DoesNotContain("Dialogue RightText", game.Run("show"));

			game.Run("tap Next", "wait 0.3", "tap Next", "wait 6");
			string screen = game.Run("show");
			Assert.Contains("Character Left: Pell", screen);
			Assert.Contains("Character Right: Mira", screen);
			Assert.Contains("Name Left: Mira", screen);
			Assert.Contains("Dialogue RightText: Today you learn the cards and the reels.", screen);
			Assert.DoesNotContain("Dialogue Text:", screen);
			// The right header background has x scale 466 here and -466 once the left name changes
			// to Pell; a negative scale mirrors the sprite.
			Assert.Equal(466, Session.Find("Sprite Right(DialogueHeaderBG)").transform.localScale.x);

			game.Run("wait 0.3", "tap Next", "wait 0.5");
			Assert.Contains("Name Left: Pell", game.Run("show"));
			Assert.Equal(-466, Session.Find("Sprite Right(DialogueHeaderBG)").transform.localScale.x);
			game.Run("wait 0.3", "tap Next", "wait 2.5");
			// The last Next leaves the dialogue for mission 2's map, level 8.
			Assert.Equal(8, Application.loadedLevel);
			Assert.Equal(MapStates.Mission2, Game.MapState);
		}
	}

	[Fact]
	public void ATapWhileTypingCompletesTheLineBeforeItAdvances()
	{
		using (TestGame game = new TestGame())
		{
			StartMission(game, 3);
			game.Run("tap Next");
			// A tap while the line is typing shows the whole line at once instead of moving on.
			Assert.Equal("Sevrik's crew is back on the streets.", Text("Dialogue Text"));
			game.Run("wait 0.3", "tap Next");
			// The next tap starts the following line, typed again from its first letter, and the
			// scene stays at level 11.
			Assert.Equal("T", Text("Dialogue RightText"));
			Assert.Contains("Name Left: Pell", game.Run("wait 0.2", "show"));
			Assert.Equal(11, Application.loadedLevel);
		}
	}

	[Fact]
	public void TheFirstMissionsDialogueStartsTheStepTutorial()
	{
		using (TestGame game = new TestGame())
		{
			// Starting from Tutorial19, the mission 1 dialogue leaves the tutorial state at
			// Tutorial0, its first step.
			Game.TutorialState = TutorialStates.Tutorial19;
			StartMission(game, 1);
			Assert.Contains("Scene BG: Downtown BG", game.Run("show"));
			game.Run("tap Skip", "wait 2.5");
			Assert.Equal(8, Application.loadedLevel);	// its first node is the step tutorial (TutorialTests)
			Assert.Equal(TutorialStates.Tutorial0, Game.TutorialState);
			Assert.Equal(MapStates.Mission1, Game.MapState);
		}
	}

	[Fact]
	public void BattleMapNodesOpenCharacterSelectAndGoToTheirArena()
	{
		using (TestGame game = new TestGame())
		{
			StartMission(game, 3);
			string screen = game.Run("tap Skip", "wait 2.5", "show");
			// Node 1 is the open Raptor node at level 3; node 2 is Sludge at level 4 and still
			// shows its Lock.
			Assert.Contains("Mission3 Map(Clone)/Node 1/Hex: Raptor Hex\n  label  Mission3 Map(Clone)/Node 1/Level: LV 3\n  label  Mission3 Map(Clone)/Node 2", screen);
			Assert.Contains("Node 2/Hex: Sludge Hex\n  label  Mission3 Map(Clone)/Node 2/Level: LV 4\n  sprite Mission3 Map(Clone)/Node 2/Lock: Lock", screen);

			game.Run("tap Node 2", "wait 1");
			// Tapping the locked node opens nothing.
			Assert.DoesNotContain("Character Select", game.Run("show"));
			screen = game.Run("tap Node 1", "wait 1", "show");
			Assert.Contains("Character Select/P2/Name: Raptor", screen);
			Assert.DoesNotContain("Mission3 Map", screen);
			// Escape from character select goes back to the mission map (level 8), not to the
			// mission list.
			game.Run("key escape", "wait 1");
			Assert.Equal(8, Application.loadedLevel);
			Assert.Contains("Mission3 Map(Clone)/Node 1", game.Run("show"));

			game.Run("tap Node 1", "wait 1", "tap Character Select/Go", "wait 2.5");
			// Go loads Bellwood City as level 3 and records mission index 2 and its first node as
			// the current node, with Raptor as the enemy.
			Assert.Equal(3, Application.loadedLevel);
			Assert.Equal("Bellwood City", Game.BattleArena.Name);
			Assert.Equal(2, Campaign.CurrentMissionIndex);
			Assert.Same(Campaign.Manager.Missions[2].Nodes[0], Campaign.CurrentNode);
			Assert.Equal("Raptor", Game.Manager.P2.Name);
		}
	}

	[Fact]
	public void APresetNodeGoesStraightToItsArenaAndBackLeavesTheMap()
	{
		using (TestGame game = new TestGame())
		{
			Campaign.Manager.Missions[1].Nodes[0].Unlocked = true;	// what finishing mission 1 leaves
			StartMission(game, 2);
			// Back on the map returns to the mission list, level 9; escape does the same on the
			// next visit.
			game.Run("tap Skip", "wait 2.5", "tap Back", "wait 2.5");
			Assert.Equal(9, Application.loadedLevel);
			game.Run("tap Mission(Clone)/Go#2", "wait 2.5", "tap Skip", "wait 2.5", "key escape", "wait 2.5");
			Assert.Equal(9, Application.loadedLevel);

			game.Run("tap Mission(Clone)/Go#2", "wait 2.5", "tap Skip", "wait 2.5", "tap Node 1", "wait 2.5");
			// This node skips character select: it loads level 2 straight away with its own
			// fighters, Swift and Blaze against Brute.
			Assert.Equal(2, Application.loadedLevel);
			Assert.Equal("Swift", Game.Manager.P1.Name);
			Assert.Equal("Blaze", Game.Manager.P1Sub.Name);
			Assert.Equal("Brute", Game.Manager.P2.Name);
			Assert.Same(Campaign.Manager.Missions[1].Nodes[0], Campaign.CurrentNode);
		}
	}

	[Fact]
	public void TheRandomMissionFightsItsEnemyInItsArena()
	{
		using (TestGame game = new TestGame())
		{
			// A fixed seed keeps the random mission the same between runs; the asserts still
			// accept either enemy and any level from 1 to 4.
			Host.Seed(3);
			game.Run("tap Story", "wait 2.5");
			string name = Text("Random Mission/Name");
			// Substring(3) drops the three-character prefix before the level number.
			int level = int.Parse(Text("Random Mission/Level").Substring(3));
			string arena = Text("Random Mission/Arena");
			Assert.Contains(name, new[] { "Brute", "Golem" });
			Assert.InRange(level, 1, 4);
			Assert.Matches("^Lv:[0-9]+$", Text("Random Mission/Random Level"));
			game.Run("tap Random Mission/Go", "wait 2.5");
			// One of the stage select's two arenas, never a training one of the story's tutorials.
			Assert.Equal(arena == "Bellwood City" ? 3 : 6, Application.loadedLevel);
			Assert.Equal(arena, Game.BattleArena.Name);
			Assert.Equal(name, Game.Manager.P2.Name);
			Assert.Equal(level, Game.Manager.P2.Level);
			Assert.Contains("Banner/Text: You Win", Win(game));
			game.Run("wait 1", "tap Exit", "wait 3");
			// After a random mission is won, Exit leads to level 4.
			Assert.Equal(4, Application.loadedLevel);
		}
	}

	[Fact]
	public void OnlyTheBellwoodCityStageLoadsItsLevel()
	{
		using (TestGame game = new TestGame())
		{
			ToWorldMap(game);
			string screen = game.Run("show");
			Assert.Contains("World Map(Clone)/Menu/Story/Label: Story", screen);
			Assert.Contains("World Map(Clone)/Bellwood City/Label: Bellwood City", screen);
			// Harbor Docks leaves the game on level 8, while Bellwood City loads its arena, level
			// 3.
			game.Run("tap Harbor Docks", "wait 2.5");
			Assert.Equal(8, Application.loadedLevel);
			game.Run("tap Bellwood City", "wait 2.5");
			Assert.Equal(3, Application.loadedLevel);
		}
	}

	[Theory]
	[InlineData("Story", 9, GameModes.Story)]
	[InlineData("Back", 9, GameModes.Arcade)]
	public void WorldMapButtonsLoadTheirLevel(string button, int level, GameModes mode)
	{
		using (TestGame game = new TestGame())
		{
			ToWorldMap(game);
			// Mode is set to Arcade first, so the Story button's switch to Story mode shows, while
			// Back leaves the mode as Arcade.
			Game.Mode = GameModes.Arcade;
			game.Run("tap Menu/" + button, "wait 2.5");
			Assert.Equal(level, Application.loadedLevel);
			Assert.Equal(mode, Game.Mode);
		}
	}

	[Fact]
	public void AWonNodeIsFinishedItsActionsLeadOnAndASecondStartShowsIt()
	{
		using (TestGame game = new TestGame())
		{
			StartMission(game, 3);
			game.Run("tap Skip", "wait 2.5", "tap Node 1", "wait 1", "tap Character Select/Go", "wait 3");
			Assert.Contains("Banner/Text: You Win", Win(game));
			// The win marks mission 3's first node finished at once, before the results' Exit.
			Assert.True(Campaign.Manager.Missions[2].Nodes[0].Finished);
			string screen = game.Run("tap Exit", "wait 3", "show");
			// Exit sends a finish report that names the mission and the enemy, exactly once.
			Assert.Equal(1, Reports(game, "FINISH_MISSION[Mission 3][Raptor]"));
			Assert.Equal(MapStates.Mission3, Game.MapState);
			Assert.Contains("Mission3 Map(Clone)/Node 1/Check: Check", screen);
			Assert.DoesNotContain("Lock", screen);
			// The save keys use the zero-based index, so Mission2 is mission 3. Unlocked {1, 1}
			// means both nodes are open, and Finished {1, 0} means only the first is done.
			Assert.Equal(new float[] { 1, 1 }, ArrayPrefs.GetFloatArray("Mission2NodesUnlocked"));
			Assert.Equal(new float[] { 1, 0 }, ArrayPrefs.GetFloatArray("Mission2NodesFinished"));

			// The mission's last node ends it: the report, the count, the rate-us panel, its end dialogue.
			game.Run("tap Node 2", "wait 1", "tap Character Select/Go", "wait 3");
			Win(game);
			screen = game.Run("tap Exit", "wait 3", "show");
			Assert.Equal(11, Application.loadedLevel);
			Assert.Equal(DialogueStates.Mission3End, Game.DialogueState);
			// The last node ends the mission: each report is sent once, MissionsCompleted becomes
			// 1, and the rate-us panel shows over the end dialogue.
			Assert.Equal(1, Reports(game, "Finish3rdMission"));
			Assert.Equal(1, Reports(game, "FINISH_MISSION[Mission 3]"));
			Assert.Equal(1, PlayerPrefs.GetInt("MissionsCompleted"));
			Assert.Contains("Rate Us/Message: Like this game? Please rate it.", screen);
			Assert.DoesNotContain("Rate Us", game.Run("tap Close", "show"));

			using (TestGame again = game.Restart())
			{
				screen = again.Run("tap Story", "wait 2.5", "show");
				Assert.Contains("Mission(Clone)/Check: Check\n  sprite Mission List/Grid/Mission(Clone)/Go: btn_green2\n  label  Mission List/Grid/Mission(Clone)/Number: Mission 4:", screen);
				// Only mission 3 has a Check, and mission 4 follows it in green.
				Assert.Equal(1, TestGame.Count(screen, "Check: Check"));
				screen = again.Run("tap Mission(Clone)/Go#3", "wait 2.5", "tap Skip", "wait 2.5", "show");
				Assert.Contains("Node 1/Check: Check", screen);
				Assert.Contains("Node 2/Check: Check", screen);
				// Restarting and viewing the map does not count the mission a second time.
				Assert.Equal(1, PlayerPrefs.GetInt("MissionsCompleted"));
			}
		}
	}

	[Fact]
	public void ALostBattleLeavesItsNodeAsItWasAndGoesToTheMainMenu()
	{
		using (TestGame game = new TestGame())
		{
			StartMission(game, 3);
			game.Run("tap Skip", "wait 2.5", "tap Node 1", "wait 1", "tap Character Select/Go", "wait 3");
			// Setting player health to 1 makes the fight a loss.
			Game.Manager.P1Health = 1;
			Assert.Contains("Banner/Text: You Lose", BattleTests.Fight(game));
			game.Run("tap Exit", "wait 3");
			Assert.Equal(1, Application.loadedLevel);
			// A loss leaves node 1 unfinished and node 2 locked, keeps the map state, and sends no
			// finish report.
			Assert.False(Campaign.Manager.Missions[2].Nodes[0].Finished);
			Assert.False(Campaign.Manager.Missions[2].Nodes[1].Unlocked);
			Assert.Equal(MapStates.Mission3, Game.MapState);
			Assert.Equal(0, Reports(game, "FINISH_MISSION[Mission 3][Raptor]"));
		}
	}

	[Fact]
	public void TheRateUsPanelOpensTheStoreAndIsNotShownAgainOnceRated()
	{
		using (TestGame game = new TestGame())
		{
			// Mission 3's last node won: the results' Exit runs its end actions.
			Campaign.CurrentMission = Campaign.Manager.Missions[2];
			Campaign.CurrentMissionIndex = 2;
			Campaign.CurrentNode = Campaign.Manager.Missions[2].Nodes[1];
			Campaign.ProcessActions();
			// ProcessActions on mission 3's last node brings up the rate-us panel within 3 s. Rate
			// closes it, opens the store link and stores RateUs as 1.
			Assert.Contains("Rate Us/Message", game.Run("wait 3", "show"));
			Assert.DoesNotContain("Rate Us", game.Run("tap Rate", "show"));
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=PLAY_STORE_PACKAGE_ID", game.Output.ToString());
			Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));

			// Running the actions again counts a second completed mission, but with RateUs already
			// set, no panel appears.
			Campaign.ProcessActions();
			Assert.DoesNotContain("Rate Us", game.Run("wait 3", "show"));
			Assert.Equal(2, PlayerPrefs.GetInt("MissionsCompleted"));
		}
	}
}
