using UnityEngine;

// Level 5: the multiplayer lobby (MultiplayerController): the scan panel, whose Scan button sends
// OnScan to Game's object, where the peer plug-in scans (Game.OnScan is empty), and Back; the
// shared character select and the arcade's stage select, whose Go labels show Ready, Wait and Go.
public static class Lobby
{
	[Level(5)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Lobby");
		MultiplayerController lobby = root.AddComponent<MultiplayerController>();
		lobby.ScanUI = Ui.Obj("Scan", root);
		Ui.Button(lobby.ScanUI, "Scan", Game.Manager.gameObject, "OnScan");
		Ui.Button(lobby.ScanUI, "Back", root, "OnBack");
		lobby.StageSelectUI = Arcade.StageSelectUi(root, root, "OnStageBack");
		lobby.StageSelectUI.SetActive(false);
		lobby.CharSelectUI = CharacterSelectUi.Build(root, root, "OnCharacterGo", "OnCharacterBack").gameObject;
		lobby.CharSelectUI.SetActive(false);
		lobby.CharacterGoText = lobby.CharSelectUI.transform.Find("Go/Label").GetComponent<UILabel>();
		lobby.StageGoText = lobby.StageSelectUI.transform.Find("Go/Label").GetComponent<UILabel>();
	}
}
