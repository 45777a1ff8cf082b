using UnityEngine;

// Level 9: the story's mission list (MissionManager) under its header (MissionHeader), one
// CampaignMission card a mission made from its grid item, the locked-mission popup, Exit, and
// beside the list the random mission (MissionController, with a RandomLevel label).
public static class MissionList
{
	[Level(9)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Mission List");
		MissionManager manager = root.AddComponent<MissionManager>();
		GameObject header = Ui.Obj("Header", root);
		header.AddComponent<MissionHeader>();
		Ui.Label(header, "Title", "Story");

		GameObject grid = Ui.Obj("Grid", root);
		grid.AddComponent<UIGrid>();
		manager.gridParent = grid.transform;
		manager.gridPanel = root.AddComponent<UIPanel>();
		manager.gridItem = Host.BuildAsset(Card);

		manager.PopupUI = Ui.Obj("Locked Popup", root, false);
		Ui.Label(manager.PopupUI, "Message", "This mission is locked.");
		Ui.Button(manager.PopupUI, "Unlock", root, "OnUnlock");
		Ui.Button(manager.PopupUI, "Cancel", root, "OnCancel");
		Ui.Button(root, "Exit", root, "OnExit");

		GameObject random = Ui.Obj("Random Mission", root);
		MissionController mission = random.AddComponent<MissionController>();
		mission.displayName = Ui.Label(random, "Name");
		mission.displayImage = Ui.Sprite(random, "Image");
		mission.displayLevel = Ui.Label(random, "Level");
		mission.displayArena = Ui.Label(random, "Arena");
		Ui.Label(random, "Random Level").gameObject.AddComponent<RandomLevel>();
		Ui.Button(random, "Go", random, "LoadLevel");
	}

	// The grid item: a mission card whose Go button selects it.
	static GameObject Card()
	{
		GameObject card = Ui.Obj("Mission");
		CampaignMission mission = card.AddComponent<CampaignMission>();
		card.AddComponent<UIDragPanelContents>();
		mission.MissionID = Ui.Label(card, "Number");
		mission.Name = Ui.Label(card, "Name");
		mission.Setting = Ui.Label(card, "Setting");
		mission.Boss = Ui.Sprite(card, "Boss");
		mission.Check = Ui.Sprite(card, "Check", "Check").gameObject;
		GameObject go = Ui.Button(card, "Go", card, "OnSelectMission");
		mission.GOButtonSprite = go.AddComponent<UISprite>();
		mission.GoText = go.transform.Find("Label").GetComponent<UILabel>();
		return card;
	}
}
