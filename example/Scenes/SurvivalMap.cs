using UnityEngine;

// Level 18: the survival map (SurvivalController) with one SurvivalNodeController button a node
// of the Survival manager (src/Data/Survival.json) ("Node n", OnEnter) and a reward ("Reward n", OnGetReward), each with
// its count label, lock (a cover that takes the tap) and check; Back to the main menu, and the
// shared character select panel.
public static class SurvivalMap
{
	[Level(18)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Survival Map");
		SurvivalController screen = root.AddComponent<SurvivalController>();
		screen.SurvivalUI = Ui.Obj("Map", root);
		for (int i = 0; i < Survival.Manager.Nodes.Length; i++)
			Node(screen.SurvivalUI, "Node " + (i + 1), SurvivalNodeTypes.Enemy, i, "OnEnter");
		for (int i = 0; i < Survival.Manager.Rewards.Length; i++)
		{
			SurvivalNodeController reward = Node(screen.SurvivalUI, "Reward " + (i + 1), SurvivalNodeTypes.Reward, i, "OnGetReward");
			reward.Count.font = ((GameObject)Resources.Load("Fonts/Font")).GetComponent<UIFont>();
			Ui.Tween<TweenScale>(reward.Count.gameObject, 0.3f).to = new Vector3(1.2f, 1.2f, 1);
		}
		Ui.Button(screen.SurvivalUI, "Back", root, "OnBack");
		screen.CharacterSelectUI = CharacterSelectUi.Build(root, root, "OnCharacterGo", "OnCharacterBack").gameObject;
		screen.CharacterSelectUI.SetActive(false);
	}

	static SurvivalNodeController Node(GameObject map, string name, SurvivalNodeTypes type, int index, string function)
	{
		GameObject button = Ui.Button(map, name, null, function);
		button.GetComponent<UIButtonEvent>().targets[0].target = button;
		SurvivalNodeController node = button.AddComponent<SurvivalNodeController>();
		node.nodeType = type;
		node.nodeIndex = index;
		node.Count = Ui.Label(button, "Count");
		node.Lock = Ui.Sprite(button, "Lock", "Lock").gameObject;
		node.Lock.AddComponent<BoxCollider>();
		node.Check = Ui.Sprite(button, "Check", "Check").gameObject;
		return node;
	}
}
