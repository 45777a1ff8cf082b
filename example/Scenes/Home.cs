using UnityEngine;

// Level 12: the home screen (BensHomeController) with its item list (one ItemController row an
// item), its alien list (AlienListController) and the fighter cards of LevelController's grid.
public static class Home
{
	// The items the player can use: the battle items and the stat items.
	public static readonly int[] UsableItems = { 0, 1, 2, 3, 4, 5, 6, 7, 22, 23, 24, 25, 26 };

	[Level(12)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Home");
		BensHomeController home = root.AddComponent<BensHomeController>();

		home.BenHome = Ui.Obj("Main", root);
		Ui.Button(home.BenHome, "Items", root, "HomeToItemsList");
		Ui.Button(home.BenHome, "Aliens", root, "HomeToAlienList");
		Ui.Button(home.BenHome, "Exit", root, "OnExit");
		LevelController cards = Ui.Add<LevelController>("Cards", home.BenHome);
		cards.Grid = Ui.Add<UIGrid>("Grid", cards.gameObject).gameObject;
		CharacterSheet[] roster = GameData.Load<CharacterSheet[]>("Characters");
		cards.Items = new GameObject[4];
		for (int i = 0; i < cards.Items.Length; i++) cards.Items[i] = Card(roster[i].Name);
		Ui.Button(cards.gameObject, "Menu", cards.gameObject, "Exit");

		home.ItemList = Ui.Obj("Item List", root, false);
		foreach (int i in UsableItems) ItemRow(home.ItemList, i);
		Ui.Button(home.ItemList, "Back", root, "ItemListBack");

		home.AlienList = Ui.Obj("Alien List", root, false);
		AlienListController aliens = home.AlienList.AddComponent<AlienListController>();
		aliens.P1Name = Ui.Label(home.AlienList, "Name");
		aliens.P1Level = Ui.Label(home.AlienList, "Level");
		aliens.P1HP = Ui.Label(home.AlienList, "Health");
		aliens.P1Attack = Ui.Label(home.AlienList, "Attack");
		aliens.P1Defense = Ui.Label(home.AlienList, "Defense");
		aliens.P1Break = Ui.Label(home.AlienList, "Break");
		aliens.P1type = Ui.Sprite(home.AlienList, "Type");
		aliens.P1Image = Ui.Sprite(home.AlienList, "Portrait");
		GameObject fighters = Ui.Obj("Fighters", home.AlienList);
		for (int i = 0; i < roster.Length; i++) Ui.AnimatedButton(fighters, roster[i].Name, home.AlienList, "OnSelect", i);
		Ui.Button(home.AlienList, "Back", root, "AlienListBack");
	}

	// One item row (ItemController), named after the item: its name, description, icon and
	// quantity, and Use (OnUse). The battle's pause menu builds its item rows with it too.
	public static ItemController ItemRow(GameObject parent, int index)
	{
		GameObject row = Ui.Obj(Item.Manager.Items[index].Name, parent);
		ItemController item = row.AddComponent<ItemController>();
		item.itemIndex = index;
		item.itemName = Ui.Label(row, "Name");
		item.itemDesc = Ui.Label(row, "Desc");
		item.itemIcon = Ui.Sprite(row, "Icon");
		item.itemQuantity = Ui.Label(row, "Qty");
		Ui.Button(row, "Use", row, "OnUse");
		return item;
	}

	// A fighter card (prefab) of the grid: its name and picture, draggable.
	static GameObject Card(string name)
	{
		return Host.BuildAsset(() =>
		{
			GameObject card = Ui.Obj(name + " Card");
			card.AddComponent<UIDragObject>();
			Ui.Label(card, "Name", name);
			Ui.Sprite(card, "Picture", name + " Portrait");
			return card;
		});
	}
}
