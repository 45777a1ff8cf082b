/*
 * Tests the Home level and the Ultimatrix screen by tapping through their panels, item and fighter
 * lists, card grid and exits. Each test gets its game from one of two helpers and disposes it with
 * using, and Restart checks which changes come back after a new start.
 */
using UnityEngine;
using Xunit;

public class HomeTests
{
	/// <summary>
	/// Taps Home on the main menu and waits 2.5 s for the level to load. If a panel name is given,
	/// it also taps that button and waits 1 s for the panel to open. The caller owns the returned
	/// game and must dispose it.
	/// </summary>
	static TestGame Home(string panel = null)
	{
		TestGame game = new TestGame();
		game.Run("tap Home", "wait 2.5");
		if (panel != null) game.Run("tap " + panel, "wait 1");
		return game;
	}

	// The world map's Home button (the map itself is the story's level 8), placed on the menu.
	static TestGame Ultimatrix()
	{
		TestGame game = new TestGame();
		// The Home button is wired to WorldMap.OnHome on a World Map object built under a Map
		// object. Tapping it runs that handler, which is expected to load level 13.
		GameObject map = Ui.Obj("World Map", Ui.Obj("Map"));
		map.AddComponent<WorldMap>();
		Ui.Button(map, "Home", map, "OnHome");
		game.Run("tap World Map/Home", "wait 2.5");
		Assert.Equal(13, Application.loadedLevel);
		return game;
	}

	[Fact]
	public void TheHomeScreenOpensItsListsAndExits()
	{
		using (TestGame game = Home())
		{
			// P1 is set to the third fighter first, so the next assert shows that opening the item
			// list resets P1 to the first fighter.
			Game.Manager.P1 = Character.Manager.Characters[2];
			Assert.Contains("Home/Item List/Back", game.Run("tap Items", "wait 1", "show"));
			Assert.Same(Character.Manager.Characters[0], Game.Manager.P1);
			Assert.Contains("Home/Main/Aliens", game.Run("tap Back", "wait 1", "show"));
			Assert.Contains("Home/Alien List/Back", game.Run("tap Aliens", "wait 1", "show"));
			Assert.Contains("Home/Main/Exit", game.Run("tap Back", "wait 1", "show"));
			game.Run("tap Exit", "wait 2.5");
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void AStatItemIsUsedOnTheFirstFighterAndSaved()
	{
		using (TestGame game = Home("Items"))
		{
			string screen = game.Run("show");
			Assert.Contains("Item List/Small Tonic/Name: Small Tonic", screen);
			Assert.Contains("Item List/Small Tonic/Desc: Restores a quarter of your fighter's health.", screen);
			Assert.Contains("Item List/Small Tonic/Icon: Small Tonic", screen);
			Assert.Contains("Item List/Small Tonic/Qty: x3", screen);
			// One use takes the Power Shard from 1 to 0 and raises the first fighter's Attack to 9
			// and Level to 2.
			Assert.Contains("Item List/Power Shard/Qty: x0", game.Run("tap Power Shard/Use", "wait 0.2", "show"));
			Assert.Equal(9f, Character.Manager.Characters[0].Attack);
			Assert.Equal(2, Character.Manager.Characters[0].Level);
			game.Run("tap Back", "wait 1");
			// Items[22] is the Power Shard, so the x4 shows that the list rereads counts each time
			// it opens. The count is put back to 0 before the restart, which then expects zero,
			// Attack 9 and Level 2.
			Item.Manager.Items[22].Quantity = 4;
			Assert.Contains("Item List/Power Shard/Qty: x4", game.Run("tap Items", "wait 1", "show"));
			Item.Manager.Items[22].Quantity = 0;
			using (TestGame again = game.Restart())
			{
				Assert.Equal(0, Item.Manager.Items[22].Quantity);
				Assert.Equal(9f, Character.Manager.Characters[0].Attack);
				Assert.Equal(2, Character.Manager.Characters[0].Level);
			}
		}
	}

	[Fact]
	public void AStatItemIsRefusedAtLevel99()
	{
		using (TestGame game = Home("Items"))
		{
			Character.Manager.Characters[0].Level = 99;
			// At level 99 the Guard Shard is refused, so its count stays at x1 and Defense at 5.
			// The Small Tonic is still used, going from 3 to 2.
			Assert.Contains("Item List/Guard Shard/Qty: x1", game.Run("tap Guard Shard/Use", "wait 0.2", "show"));
			Assert.Equal(5f, Character.Manager.Characters[0].Defense);
			Assert.Contains("Item List/Small Tonic/Qty: x2", game.Run("tap Small Tonic/Use", "wait 0.2", "show"));
		}
	}

	[Fact]
	public void TheAlienListShowsAFighter()
	{
		using (TestGame game = Home("Aliens"))
		{
			string screen = game.Run("tap Granite", "wait 0.3", "show");
			foreach (string line in new[] { "Name: Granite", "Level: 1", "Health: 44", "Attack: 5", "Defense: 8", "Break: 6", "Type: Alien type_Defense", "Portrait: Granite Portrait" })
				Assert.Contains("Home/Alien List/" + line, screen);
		}
	}

	[Fact]
	public void TheCardGridIsFilledAndItsMenuButtonExits()
	{
		using (TestGame game = Home())
		{
			// Four Element-tagged objects are expected, each one a child of Grid.
			GameObject[] cards = GameObject.FindGameObjectsWithTag("Element");
			Assert.Equal(4, cards.Length);
			Assert.All(cards, c => Assert.Equal("Grid", c.transform.parent.name));
			game.Run("tap Menu", "wait 2.5");
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void TheUltimatrixStepsThroughTheFightersAndReturns()
	{
		using (TestGame game = Ultimatrix())
		{
			// Next and Back step the shown fighter: Blaze, then Volt, back to Blaze, and back once
			// more to Shade. The 0.3 s waits let each step finish before the next tap.
			Assert.Contains("Details/Name: Blaze", game.Run("show"));
			Assert.Contains("Details/Name: Volt", game.Run("tap Next", "show"));
			Assert.Contains("Details/Name: Blaze", game.Run("wait 0.3", "tap Back", "show"));
			Assert.Contains("Details/Name: Shade", game.Run("wait 0.3", "tap Back", "show"));
			string screen = game.Run("tap Cannonbolt", "wait 0.3", "show");
			foreach (string line in new[] { "Name: Cannonbolt", "Level: 1", "Health: 44", "Attack: 8", "Defense: 5", "Break: 6", "Type: PowerType" })
				Assert.Contains("Ultimatrix/Details/" + line, screen);
			// Cannonbolt is locked: the message shows, its portrait model is spawned and an audio
			// clip named after it is set on one of Game's sources. Swift shows no Locked text.
			Assert.Contains("Ultimatrix/Locked/Message", screen);
			Assert.NotNull(Session.Find("Model/Cannonbolt Portrait(Clone)"));
			Assert.Contains(Game.Manager.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Cannonbolt");
			Assert.DoesNotContain("Locked", game.Run("tap Swift", "wait 0.3", "show"));
			game.Run("tap Return", "wait 2.5");
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void AnUpgradeShowsInTheStatsAndEscapeLeaves()
	{
		using (TestGame game = Ultimatrix())
		{
			// The Upgrade panel hides Next. Escape closes it and brings Next back, with Break
			// raised to 7 and Level to 2 by the Break Shard. A second Escape leaves for level 1.
			Assert.Contains("Upgrades/Prime Shard/Use", game.Run("tap Upgrade", "wait 1", "show"));
			Assert.DoesNotContain("Ultimatrix/Next", game.Run("show"));
			string screen = game.Run("tap Break Shard/Use", "wait 0.2", "key escape", "wait 1", "show");
			Assert.Contains("Details/Break: 7", screen);
			Assert.Contains("Details/Level: 2", screen);
			Assert.Contains("Ultimatrix/Next", screen);
			game.Run("key escape", "wait 2.5");
			Assert.Equal(1, Application.loadedLevel);
		}
	}
}
