using UnityEngine;

// Level 8: the battle map (MapScreen, with the shared character select panel) and the map
// prefabs Maps/<name> (src/Data/Maps.json): the world map (WorldMap's buttons and the Stage
// buttons) and one map a mission, a NodeController button a node of src/Data/Campaign.json with
// its hex, level, lock (a cover that takes the tap) and check. Each map carries its
// BattlemapController (Escape, and Back on a mission map, return to the mission list).
public static class BattleMap
{
	[Level(8)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Battle Map");
		MapScreen screen = root.AddComponent<MapScreen>();
		screen.Maps = GameData.Load<string[]>("Maps");
		screen.CharacterSelectUI = CharacterSelectUi.Build(root, root, "OnCharacterGo", "OnCharacterBack").gameObject;
		screen.CharacterSelectUI.SetActive(false);
	}

	[Resources]
	public static void Register()
	{
		string[] maps = GameData.Load<string[]>("Maps");
		CampaignEntry[] missions = GameData.Load<CampaignEntry[]>("Campaign");
		Host.RegisterResource("Maps/" + maps[0], () => World(maps[0]));
		for (int i = 1; i < maps.Length; i++)
		{
			string name = maps[i];
			int mission = i - 1;
			Host.RegisterResource("Maps/" + name, () => Mission(name, mission, missions[mission].Nodes.Length));
		}
	}

	static GameObject World(string name)
	{
		GameObject map = Ui.Obj(name);
		map.AddComponent<BattlemapController>();
		GameObject menu = Ui.Obj("Menu", map);
		menu.AddComponent<WorldMap>();
		foreach (string button in new[] { "Random", "Multi", "Back", "Shop", "Story", "Home" })
			Ui.Button(menu, button, menu, "On" + button);
		foreach (string stage in new[] { "Bellwood City", "Harbor Docks" })
		{
			GameObject button = Ui.AnimatedButton(map, stage, null, "LoadLevel");
			button.GetComponent<UIAnimatedButton>().target = button;
			button.AddComponent<Stage>().stageName = stage;
		}
		return map;
	}

	static GameObject Mission(string name, int mission, int nodes)
	{
		GameObject map = Ui.Obj(name);
		map.AddComponent<BattlemapController>();
		for (int i = 0; i < nodes; i++)
		{
			GameObject button = Ui.Button(map, "Node " + (i + 1), null, "OnEnter");
			button.GetComponent<UIButtonEvent>().targets[0].target = button;
			NodeController node = button.AddComponent<NodeController>();
			node.campaignIndex = mission;
			node.nodeIndex = i;
			node.Hex = Ui.Sprite(button, "Hex");
			node.Level = Ui.Label(button, "Level");
			node.Lock = Ui.Sprite(button, "Lock", "Lock").gameObject;
			node.Lock.AddComponent<BoxCollider>();
			node.Check = Ui.Sprite(button, "Check", "Check").gameObject;
		}
		Ui.Button(map, "Back", map, "OnBack");
		return map;
	}
}
