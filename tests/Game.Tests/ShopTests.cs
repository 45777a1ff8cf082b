/*
 * Covers the shop: opening each category panel and returning, buying fighters, items, stat items
 * and mission packs with coins, the notice shown when coins are short, and coin packs that go
 * through the purchase plug-in. Shop starts a TestGame already in the shop, optionally inside one
 * panel, and the caller owns and disposes it. Most purchases are checked twice, once in the live
 * session and again after Restart, which loads the saved state. Plug-in traffic is checked through
 * the "[plug-in]" lines in game.Output.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Opens the shop from the start screen and waits out the 2.5 s transition. When panel is given
	/// it also taps that category; with null it stays on the category list.
	/// </summary>
	static TestGame Shop(string panel = null)
	{
		TestGame game = new TestGame();
		game.Run("tap Shop", "wait 2.5");
		if (panel != null) game.Run("tap " + panel, "wait 1");
		return game;
	}

	/// <summary>
	/// Reads the live campaign data, so after Restart it shows what was loaded from the save.
	/// </summary>
	static bool Unlocked(int mission) { return Campaign.Manager.Missions[mission].Unlocked; }

	[Fact]
	public void CategoriesOpenTheirPanelsAndExitsComeBack()
	{
		using (TestGame game = Shop())
		{
			// Each pair is the category button and the panel it opens. Every panel must show its
			// Back button, and Back must return to the categories and their Exit.
			string[][] panels = { new[] { "Aliens", "Alien Shop" }, new[] { "Items", "Item Shop" }, new[] { "Missions", "Mission Shop" }, new[] { "Stats", "Stat Shop" }, new[] { "Coins", "Coin Shop" } };
			foreach (string[] p in panels)
			{
				Assert.Contains("HeroTime/" + p[1] + "/Back", game.Run("tap " + p[0], "wait 1", "show"));
				Assert.Contains("HeroTime/Categories/Exit", game.Run("tap Back", "wait 1", "show"));
			}
			// Escape inside a panel returns to the categories just as Back does.
			Assert.Contains("HeroTime/Categories/Exit", game.Run("tap Stats", "wait 1", "key escape", "wait 1", "show"));
			game.Run("tap Exit", "wait 2.5");
			// Exit leaves the shop for level 1, the scene the Shop helper started from.
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void AnAlienIsShownAndBoughtAndStaysUnlocked()
	{
		using (TestGame game = Shop("Aliens"))
		{
			// Selecting Tremor shows the Fighter Pass at 3000 coins, spawns its portrait model and
			// plays an audio clip named Tremor.
			string screen = game.Run("tap Tremor", "wait 0.3", "show");
			Assert.Contains("Alien Shop/Name: Fighter Pass", screen);
			Assert.Contains("Alien Shop/Price: 3000", screen);
			Assert.Contains("Alien Shop/Desc: Unlocks the fighter you choose.", screen);
			Assert.Contains("Alien Shop/Buy/Label", screen);
			Assert.NotNull(Session.Find("Model/Tremor Portrait(Clone)"));
			Assert.Contains(Game.Manager.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Tremor");
			int coins = Game.Coins;
			// After buying, the Buy label disappears and exactly 3000 coins are taken; selecting
			// Volt afterwards also shows no Buy label.
			Assert.DoesNotContain("Alien Shop/Buy/Label", game.Run("tap Buy", "wait 0.3", "show"));
			Assert.Equal(coins - 3000, Game.Coins);
			Assert.DoesNotContain("Alien Shop/Buy/Label", game.Run("tap Volt", "wait 0.3", "show"));
			using (TestGame again = game.Restart())
			{
				// After the restart, character 5 is unlocked and character 6 is not, so the pass
				// unlocked one fighter, and the save kept both that and the reduced coin total.
				Assert.True(Character.Manager.Characters[5].Unlocked);
				Assert.False(Character.Manager.Characters[6].Unlocked);
				Assert.Equal(coins - 3000, Game.Coins);
			}
		}
	}

	[Fact]
	public void TheBundleUnlocksEveryFighter()
	{
		using (TestGame game = Shop("Aliens"))
		{
			Assert.Contains("Alien Shop/Pic: Fighter Bundle Portrait", game.Run("tap Fighter Bundle", "wait 0.3", "show"));
			game.Run("tap Buy", "wait 0.3");
			// Every character is unlocked in the reloaded session, not only the one that was
			// selected.
			using (TestGame again = game.Restart())
				Assert.All(Character.Manager.Characters, c => Assert.True(c.Unlocked));
		}
	}

	[Fact]
	public void WithoutEnoughCoinsTheNoticeLeadsToTheCoinsOrCloses()
	{
		using (TestGame game = Shop("Aliens"))
		{
			// 100 coins is below the price that Buy asks, so the notice appears and neither the
			// unlock state nor the coins change.
			Game.Coins = 100;
			Assert.Contains("HeroTime/Notice/Message: Not enough coins.", game.Run("tap Buy", "wait 0.3", "show"));
			Assert.False(Character.Manager.Characters[6].Unlocked);
			Assert.Equal(100, Game.Coins);
			Assert.DoesNotContain("Notice", game.Run("tap Cancel", "show"));
			// Choosing Yes on the notice leads to the Coin Shop panel.
			Assert.Contains("HeroTime/Coin Shop/Back", game.Run("wait 0.3", "tap Buy", "wait 0.3", "tap Yes", "wait 1", "show"));
		}
	}

	/// <summary>
	/// index is the item's slot in Item.Manager.Items. Price and quantity are read from there, so
	/// the expected values follow the item data rather than fixed numbers.
	/// </summary>
	[Theory]
	[InlineData("Items", "Large Tonic", 1)]
	[InlineData("Stats", "Prime Shard", 26)]
	public void ItemsAndStatItemsAreBoughtAndSaved(string panel, string item, int index)
	{
		using (TestGame game = Shop(panel))
		{
			int price = Item.Manager.Items[index].Price;
			int quantity = Item.Manager.Items[index].Quantity;
			int coins = Game.Coins;
			Assert.Contains("Qty: x" + (quantity + 1), game.Run("tap " + item, "wait 0.3", "tap Buy", "wait 0.3", "show"));
			Assert.Equal(coins - price, Game.Coins);
			// One coin short of the price: the second Buy shows the notice, and the quantity stays
			// at quantity + 1.
			Game.Coins = price - 1;
			Assert.Contains("HeroTime/Notice/Message", game.Run("wait 0.3", "tap Buy", "show"));
			Assert.Equal(quantity + 1, Item.Manager.Items[index].Quantity);
			using (TestGame again = game.Restart())
			{
				// The quantity and the coin total both survive a restart.
				Assert.Equal(quantity + 1, Item.Manager.Items[index].Quantity);
				Assert.Equal(coins - price, Game.Coins);
			}
		}
	}

	/// <summary>
	/// first and last are the inclusive mission indices the pack unlocks; indices 0 to 2 are open
	/// from the start.
	/// </summary>
	[Theory]
	[InlineData("Chapter Two Pack", 3, 6)]
	[InlineData("Double Pack A", 3, 10)]
	[InlineData("Double Pack B", 7, 14)]
	[InlineData("Full Story Pack", 3, 14)]
	public void AMissionPackUnlocksItsMissionsAndSavesThem(string pack, int first, int last)
	{
		using (TestGame game = Shop("Missions"))
		{
			Assert.Contains("Mission Shop/Buy/Label", game.Run("tap " + pack, "wait 0.3", "show"));
			Assert.DoesNotContain("Mission Shop/Buy/Label", game.Run("tap Buy", "wait 0.3", "show"));
			using (TestGame again = game.Restart())
			{
				// For Double Pack B (7, 14), indices 0–2 and 7–14 are expected unlocked, while 3–6
				// stay locked.
				for (int i = 0; i < 15; i++) Assert.Equal(i < 3 || i >= first && i <= last, Unlocked(i));
				// In the new session the bought pack offers no Buy label.
				Assert.DoesNotContain("Mission Shop/Buy/Label", again.Run("tap Shop", "wait 2.5", "tap Missions", "wait 1", "tap " + pack, "wait 0.3", "show"));
			}
		}
	}

	[Fact]
	public void ACoinPackIsAnsweredUnpaidAndGrantsNothing()
	{
		using (TestGame game = Shop("Coins"))
		{
			int coins = Game.Coins;
			// Escape is pressed while the purchase, sent to the plug-in as package0, is pending.
			game.Run("tap Buy 3600 Coins", "wait 0.2", "key escape", "wait 0.5");
			Assert.Contains("[plug-in] Purchase: package0", game.Output.ToString());
			game.Run("tap Back");
			// While the failure notification is up, TestGame refuses the Back tap and logs
			// "blocked: Back" as its last output line.
			Assert.EndsWith("blocked: Back", game.Output.ToString().TrimEnd());
			string screen = game.Run("wait 1", "show");
			Assert.Contains("Game/Notification/UI Panel/Label: Purchase was not completed.", screen);
			Assert.Contains("HeroTime/Coin Shop/Back", screen);
			Assert.DoesNotContain("Notification", game.Run("tap OK", "show"));
			Assert.Contains("HeroTime/Categories/Exit", game.Run("key escape", "wait 1", "show"));
			// No coins are added for a purchase that was not completed.
			Assert.Equal(coins, Game.Coins);
		}
	}

	[Fact]
	public void OfflineNoPurchaseIsSent()
	{
		using (TestGame game = Shop("Coins"))
		{
			// With no network, the Buy tap sends nothing to the plug-in and raises no
			// notification.
			Host.Reachability = NetworkReachability.NotReachable;
			string screen = game.Run("tap Buy 3600 Coins", "wait 1.5", "show");
			Assert.DoesNotContain("[plug-in] Purchase", game.Output.ToString());
			Assert.DoesNotContain("Notification", screen);
		}
	}

	[Fact]
	public void FreeCoinsReportOffersThenTheOfferWall()
	{
		using (TestGame game = Shop("Coins"))
		{
			int coins = Game.Coins;
			// The "offers" report goes out within 0.3 s and the "offerwall" report 0.3 s after it,
			// and the coins stay unchanged.
			game.Run("tap Free Coins", "wait 0.3");
			Assert.EndsWith("[plug-in] Report: offers\n", game.Output.ToString());
			game.Run("wait 0.3");
			Assert.EndsWith("[plug-in] Report: offers\n[plug-in] Report: offerwall\n", game.Output.ToString());
			Assert.Equal(coins, Game.Coins);
		}
	}

	[Fact]
	public void ThePackRowsExpandOneAtATimeAndBuyShowsTheProcessingWindow()
	{
		using (TestGame game = Shop("Coins"))
		{
			// The five coin-pack rows are tagged Element, and they are indexed below in the order
			// FindGameObjectsWithTag returns them.
			GameObject[] rows = GameObject.FindGameObjectsWithTag("Element");
			Assert.Equal(5, rows.Length);
			game.Run("tap 3600 Coins", "wait 0.3");
			Assert.True(rows[0].GetComponent<Expand>().Info.color.a >= 1);
			game.Run("tap 13500 Coins", "wait 0.3");
			// Expanding the second row collapses the first: the first row's info alpha drops to 0
			// while the second row's Buy label becomes fully visible.
			Assert.Equal(0f, rows[0].GetComponent<Expand>().Info.color.a);
			Assert.True(rows[1].GetComponent<Expand>().BuyLabel.color.a >= 1);
			// The processing window shows right after the Buy tap, with no wait; after 1.5 s, OK
			// closes the result.
			Assert.Contains("ProcessPanel/Processing(Clone)/Label: Processing your purchase...", game.Run("tap Buy 13500 Coins", "show"));
			game.Run("wait 1.5", "tap OK");
		}
	}
}
