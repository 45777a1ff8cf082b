using UnityEngine;

// Level 13: the Ultimatrix (UltimatrixController): the details of the browsed fighter with its
// 3D portrait and the locked panel, a button a fighter it steps through, Next and Back, Return
// (to the main menu), and the upgrades panel with the stat item rows.
public static class Ultimatrix
{
	[Level(13)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Ultimatrix");
		UltimatrixController u = root.AddComponent<UltimatrixController>();

		u.DetailsUI = Ui.Obj("Details", root);
		u.Name = Ui.Label(u.DetailsUI, "Name");
		u.Level = Ui.Label(u.DetailsUI, "Level");
		u.Health = Ui.Label(u.DetailsUI, "Health");
		u.Attack = Ui.Label(u.DetailsUI, "Attack");
		u.Defense = Ui.Label(u.DetailsUI, "Defense");
		u.Break = Ui.Label(u.DetailsUI, "Break");
		u.Type = Ui.Sprite(u.DetailsUI, "Type");
		u.Portrait = Ui.Sprite(u.DetailsUI, "Portrait");
		GameObject fighters = Ui.Obj("Fighters", u.DetailsUI);
		CharacterSheet[] roster = GameData.Load<CharacterSheet[]>("Characters");
		for (int i = 0; i < 8; i++) Ui.AnimatedButton(fighters, roster[i].Name, root, "OnCharacterSelect", i);
		Ui.Button(u.DetailsUI, "Upgrade", root, "OnUpgrade");

		u.UpgradesUI = Ui.Obj("Upgrades", root, false);
		for (int i = 22; i <= 26; i++) Home.ItemRow(u.UpgradesUI, i);
		Ui.Button(u.UpgradesUI, "Stats", root, "OnStats");

		u.character3dHolder = Ui.Obj("Model", root);
		u.lockedPanel = Ui.Obj("Locked", root);
		Ui.Label(u.lockedPanel, "Message", "This fighter is locked. Unlock it in the shop.");
		u.BackButton = Ui.Button(root, "Back", root, "Back");
		u.NextButton = Ui.Button(root, "Next", root, "Next");
		u.returnButton = Ui.Button(root, "Return", root, "OnBack");
	}
}
