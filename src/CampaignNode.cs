/*
 * Serializable campaign data. A mission entry holds its nodes. Each node holds P1 and P2 preset
 * indices and levels, a location index, unlock and finish flags, and a list of end actions that
 * Campaign runs. Each end action is an action kind plus one integer parameter.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NodeEndAction {
	public NodeEndActions Action;
	public int Parameter;
}

[System.Serializable]
public class CampaignNode {
	public NodeType nodeType = NodeType.Enemy;
	public int P1PresetIndex ;
	public int P1PresetLevel ;
	public int P2PresetIndex = 9;
	public int P2PresetLevel = 1;
	public int LocationIndex ;
	public bool Unlocked;
	public bool Finished;
	public int itemIndex;
	public int AccessCount;
	public NodeEndAction[] nodeEndActions;
}

[System.Serializable]
public class CampaignEntry {
	public String Name;
	public String Desc;
	public String Location;
	public String Boss;
	public bool Unlocked;
	public bool Finished;
	public CampaignNode[] Nodes;
	public DialogueStates StartingDialogue;
}
