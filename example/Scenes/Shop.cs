/*
 * Builds the whole shop screen at once. The "Shop" child carries ShopController and receives every
 * category, back, exit and notice button. Each category panel starts hidden and carries its own
 * buy controller, which receives its offer buttons and Buy. Labels and Offers give the alien,
 * item, mission and stat panels the same named children. The panel roots are handed to
 * ShopController only at the end.
 */
using UnityEngine;

// Level 10: the shop "HeroTime". ShopController (tag "ShopControl") with its categories, one panel
// a category with its buy controller on the panel root, the not-enough-coins notice, and the coin
// panel whose packs are the expandable rows of QuitsItemController.
public static class Shop
{
	/// <summary>
	/// Pack order is the pack index: a row's title and Buy button are named from Packs[i], and i
	/// itself goes to Select and GetCoins.
	/// </summary>
	public static readonly string[] Packs = { "3600 Coins", "13500 Coins", "30000 Coins", "90000 Coins", "360000 Coins" };

	[Level(10)]
	public static void Build()
	{
		GameObject root = Ui.Obj("HeroTime");
		GameObject s = Ui.Obj("Shop", root);
		// The tag lets other code find this object with Unity's tag lookup.
		s.tag = "ShopControl";
		ShopController shop = s.AddComponent<ShopController>();

		shop.CategoriesUI = Ui.Obj("Categories", root);
		// Each category button sends "On" plus its name to the Shop object, e.g. Coins sends
		// OnCoins, so renaming an entry changes the handler it calls.
		foreach (string name in new[] { "Aliens", "Items", "Missions", "Stats", "Coins" })
			Ui.Button(shop.CategoriesUI, name, s, "On" + name);
		Ui.Button(shop.CategoriesUI, "Exit", s, "OnExit");

		GameObject aliens = Ui.Obj("Alien Shop", root, false);
		AlienBuyController alien = aliens.AddComponent<AlienBuyController>();
		Labels(aliens, out alien.Name, out alien.Price, out alien.Desc, out alien.Coins, out alien.Pic);
		alien.character3dHolder = Ui.Obj("Model", aliens);
		Ui.AnimatedButton(aliens, "Fighter Pass", aliens, "OnItemSelect", 15);
		// The bundle selects its offer and character 0, whose purchase unlocks every fighter.
		Ui.AlsoSend(Ui.Button(aliens, "Fighter Bundle", aliens, "OnItemSelect", 30), aliens, "OnCharacterSelect");
		GameObject fighters = Ui.Obj("Fighters", aliens);
		CharacterSheet[] roster = GameData.Load<CharacterSheet[]>("Characters");
		// The loop starts at 1, so roster entry 0 gets no button of its own and is reached only
		// through the bundle.
		for (int i = 1; i < roster.Length; i++) Ui.AnimatedButton(fighters, roster[i].Name, aliens, "OnCharacterSelect", i);
		alien.BuyButton = Ui.Button(aliens, "Buy", aliens, "OnBuyCharacter");
		Ui.Button(aliens, "Back", s, "OnAliensExit");

		GameObject items = Ui.Obj("Item Shop", root, false);
		ItemBuyController item = items.AddComponent<ItemBuyController>();
		Labels(items, out item.Name, out item.Price, out item.Desc, out item.Coins, out item.Pic);
		item.Qty = Ui.Label(items, "Qty");
		// Offers is inclusive at both ends: 0 to 7 makes eight item buttons, 8 to 13 makes six
		// mission buttons, and 22 to 26 makes five stat buttons.
		Offers(items, 0, 7);
		Ui.Button(items, "Buy", items, "OnItemBuy");
		Ui.Button(items, "Back", s, "OnItemsExit");

		GameObject missions = Ui.Obj("Mission Shop", root, false);
		MissionBuyController mission = missions.AddComponent<MissionBuyController>();
		Labels(missions, out mission.Name, out mission.Price, out mission.Desc, out mission.Coins, out mission.Pic);
		Offers(missions, 8, 13);
		mission.Buy = Ui.Button(missions, "Buy", missions, "OnBuyMission");
		Ui.Button(missions, "Back", s, "OnMissionsExit");

		GameObject stats = Ui.Obj("Stat Shop", root, false);
		StatBuyController stat = stats.AddComponent<StatBuyController>();
		Labels(stats, out stat.Name, out stat.Price, out stat.Desc, out stat.Coins, out stat.Pic);
		stat.Qty = Ui.Label(stats, "Qty");
		Offers(stats, 22, 26);
		Ui.Button(stats, "Buy", stats, "OnBuyStat");
		Ui.Button(stats, "Back", s, "OnStatsExit");

		GameObject coins = Ui.Obj("Coin Shop", root, false);
		coins.AddComponent<CoinsController>().Coins = Ui.Label(coins, "Coins");
		QuitsItemController list = Ui.Add<QuitsItemController>("Packs", coins);
		list.Grid = Ui.Add<UIGrid>("Grid", list.gameObject).gameObject;
		// One processing window is built and shared by every pack row. Ui.Label returns the label,
		// so its parent is the "Processing" object made inline.
		GameObject window = Host.BuildAsset(() => Ui.Label(Ui.Obj("Processing"), "Label", "Processing your purchase...").transform.parent.gameObject);
		list.Items = new GameObject[Packs.Length];
		for (int i = 0; i < Packs.Length; i++) list.Items[i] = PackRow(i, list.gameObject, coins, window);
		Ui.Obj("ProcessPanel", coins);
		Ui.Button(coins, "Free Coins", s, "OnFreeCoins");
		Ui.Button(coins, "Back", s, "OnCoinsExit");

		shop.NoticeUI = Ui.Obj("Notice", root, false);
		// While the notice is active, Session.Tap refuses any button outside it.
		shop.NoticeUI.AddComponent<ModalPanel>();
		Ui.Label(shop.NoticeUI, "Message", "Not enough coins. Get more coins?");
		Ui.Button(shop.NoticeUI, "Yes", s, "OnYes");
		Ui.Button(shop.NoticeUI, "Cancel", s, "OnCancel");
		shop.AliensUI = aliens;
		shop.ItemsUI = items;
		shop.MissionsUI = missions;
		shop.StatsUI = stats;
		shop.CoinsUI = coins;
	}

	/// <summary>
	/// Out parameters let one helper fill each buy controller's own fields. Every panel gets
	/// children named Name, Price, Desc, Coins and Pic.
	/// </summary>
	public static void Labels(GameObject panel, out UILabel name, out UILabel price, out UILabel desc, out UILabel coins, out UISprite pic)
	{
		name = Ui.Label(panel, "Name");
		price = Ui.Label(panel, "Price");
		desc = Ui.Label(panel, "Desc");
		coins = Ui.Label(panel, "Coins");
		pic = Ui.Sprite(panel, "Pic");
	}

	// One button an item of the panel, named after the item, passing its index to OnItemSelect.
	public static void Offers(GameObject panel, int first, int last)
	{
		GameObject offers = Ui.Obj("Offers", panel);
		// The index is both the Item.Manager.Items entry the button is named after and the value
		// sent to OnItemSelect.
		for (int i = first; i <= last; i++) Ui.AnimatedButton(offers, Item.Manager.Items[i].Name, panel, "OnItemSelect", i);
	}

	// A coin pack row (prefab): its title expands it (Select), its Buy shows the processing window
	// and buys the pack (GetCoins).
	static GameObject PackRow(int i, GameObject list, GameObject coins, GameObject window)
	{
		// i is a parameter, so each row's lambda keeps its own index, not Build's shared loop
		// variable.
		return Host.BuildAsset(() =>
		{
			GameObject row = Ui.Obj("Pack " + i);
			row.AddComponent<UIDragObject>();
			Expand expand = row.AddComponent<Expand>();
			Ui.AnimatedButton(row, Packs[i], list, "Select", i);
			expand.Info = Ui.Label(row, "Info", Packs[i] + " for your account.");
			// AlsoSend gives Buy a second target: it sends ProcessPurchase to the row and GetCoins
			// with the pack index to the coin panel.
			GameObject buy = Ui.AlsoSend(Ui.Button(row, "Buy " + Packs[i], row, "ProcessPurchase"), coins, "GetCoins", i);
			expand.ButtonImage = buy.AddComponent<UISprite>();
			expand.BuyLabel = buy.transform.Find("Label").GetComponent<UILabel>();
			expand.ProcessWindow = window;
			// The info text, button image and buy label start fully transparent, leaving only the
			// title button visible at first.
			foreach (UIWidget w in new UIWidget[] { expand.Info, expand.ButtonImage, expand.BuyLabel }) w.color = new Color(1, 1, 1, 0);
			return row;
		});
	}
}
