/*
 * Holds the campaign's missions and their nodes, as set up in the editor, and runs the actions
 * attached to the end of a node. Awake loads saved unlock and finish flags over the editor values,
 * and OnApplicationQuit saves them. Both use keys built from the mission index, so reordering
 * Missions moves saved progress onto other missions. Both ProcessActions overloads walk a node's
 * end actions in order. The parameterless one works on the static CurrentNode, CurrentMission and
 * CurrentMissionIndex, which callers must set first; it also saves progress and reports finished
 * missions.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Campaign : MonoBehaviour
{
	[NonSerialized]
	public static Campaign Manager;
	
	public CampaignEntry[] Missions;
	
	[NonSerialized]
	public static CampaignEntry CurrentMission;
	[NonSerialized]
	public static CampaignNode CurrentNode;
	[NonSerialized]
	public static int CurrentMissionIndex;
	[NonSerialized]
	public static int CurrentNodeIndex;
	
	[NonSerialized]
	public static bool DisplayAd;
	
	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
		// Running this in Awake puts the saved flags in place before any Start method reads
		// Missions.
		LoadMissionStates();
	}
		
	public virtual void OnDisable(){}
	public virtual void OnApplicationQuit()
	{
		// Saves through the static Manager, which Main sets, not through this instance.
		// Array.Clear then sets every Missions element to null.
		Manager.SaveMissionStates();
		Manager = null;
		Array.Clear(Missions, 0, Missions.Length);
	}
	
	public virtual void Start(){}
	public virtual void Update(){}
	
	public static void ProcessActions(int iCampaign, int iNode)
	{
		// iCampaign and iNode index Manager.Missions and its Nodes directly, with no range check.
		NodeEndAction[] actions = Manager.Missions[iCampaign].Nodes[iNode].nodeEndActions;
		for(int i = 0; i < actions.Length; i++)
		{
			// Parameter is read by action kind: a MapStates or DialogueStates value cast from int,
			// a level for LoadLevel, or a node index. Example: UnlockNext with iCampaign 0 and
			// Parameter 2 unlocks Missions[1].Nodes[2]. This overload saves nothing and has no
			// EndMission branch.
			NodeEndActions current = actions[i].Action;
			if(current == NodeEndActions.MapState)
				Game.MapState = (MapStates)actions[i].Parameter;
			else if(current == NodeEndActions.DialogueState)
				Game.DialogueState = (DialogueStates)actions[i].Parameter;
			else if( current == NodeEndActions.Level)
				Game.Manager.LoadLevel(actions[i].Parameter);
			else if( current == NodeEndActions.UnlockNode)
				Manager.Missions[iCampaign].Nodes[actions[i].Parameter].Unlocked = true;
			else if( current == NodeEndActions.UnlockNext)
				Manager.Missions[iCampaign+1].Nodes[actions[i].Parameter].Unlocked = true;
		}
	}
	
	public static void ProcessActions()
	{
		NodeEndAction[] actions = CurrentNode.nodeEndActions;
		for(int i = 0; i < actions.Length; i++)
		{
			NodeEndActions current = actions[i].Action;
			if(current == NodeEndActions.MapState)
				Game.MapState = (MapStates)actions[i].Parameter;
			else if(current == NodeEndActions.DialogueState)
				Game.DialogueState = (DialogueStates)actions[i].Parameter;
			else if( current == NodeEndActions.Level)
				Game.Manager.LoadLevel(actions[i].Parameter);
			else if( current == NodeEndActions.UnlockNode)
			{
				// Each unlock action saves all mission states right away.
				CurrentMission.Nodes[actions[i].Parameter].Unlocked = true;
				Manager.SaveMissionStates();
			}
			else if( current == NodeEndActions.UnlockNext)
			{
				Manager.Missions[CurrentMissionIndex+1].Nodes[actions[i].Parameter].Unlocked = true;
				Manager.SaveMissionStates();
			}
			else if( current == NodeEndActions.EndMission)
			{
				// Only mission indices 0 to 2 send a numbered report; every mission still gets the
				// FINISH_MISSION report below.
				if(CurrentMissionIndex == 0)
				{
					Debug.Log("Unity : Finish1stMission");
					Game.Manager.gameObject.SendMessage("Report", "Finish1stMission", SendMessageOptions.DontRequireReceiver);
				} else if( CurrentMissionIndex == 1){
					Debug.Log("Unity : Finish2ndMission");
					Game.Manager.gameObject.SendMessage("Report", "Finish2ndMission", SendMessageOptions.DontRequireReceiver);
				} else if( CurrentMissionIndex == 2){
					Debug.Log("Unity : Finish3rdMission");
					Game.Manager.gameObject.SendMessage("Report", "Finish3rdMission", SendMessageOptions.DontRequireReceiver);
				}
				// The mission marked finished is the one named by Parameter, which may differ from
				// CurrentMissionIndex.
				Manager.Missions[actions[i].Parameter].Finished = true;
				Manager.SaveMissionStates();
				Debug.Log("FINISHED MISSION");
				DisplayAd = true;
				// Completions are counted in plain PlayerPrefs, separate from the mission flags.
				// Each EndMission action adds one, even for a mission already marked finished.
				PlayerPrefs.SetInt("MissionsCompleted",PlayerPrefs.GetInt("MissionsCompleted", 0) + 1);
				Game.Manager.RateUS(1);
				// DontRequireReceiver means no error is raised if nothing on Game's object handles
				// Report.
				Game.Manager.gameObject.SendMessage("Report", "FINISH_MISSION[" + Manager.Missions[actions[i].Parameter].Name + "]", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public virtual void SaveMissionStates()
	{
		for(int i = 0; i < Missions.Length; i++)
		{
			// Keys are built from the index. Example: mission 2 uses Mission2Unlocked,
			// Mission2Finished, Mission2NodesUnlocked and Mission2NodesFinished, with node flags
			// stored as 1 or 0 floats.
			ArrayPrefs.SetBool("Mission" + i + "Unlocked", Missions[i].Unlocked);
			ArrayPrefs.SetBool("Mission" + i + "Finished", Missions[i].Finished);
			
			float[] nodeFlags = new float[Missions[i].Nodes.Length];
			for(int j = 0; j < Missions[i].Nodes.Length; j++) nodeFlags[j] = (Missions[i].Nodes[j].Unlocked ? 1 : 0);
			ArrayPrefs.SetFloatArray("Mission" + i + "NodesUnlocked", nodeFlags);
			
			for(int j = 0; j < Missions[i].Nodes.Length; j++) nodeFlags[j] = (Missions[i].Nodes[j].Finished ? 1 : 0);
			ArrayPrefs.SetFloatArray("Mission" + i + "NodesFinished", nodeFlags);
		}
	}
	
	public virtual void LoadMissionStates()
	{
		for(int i = 0; i < Missions.Length; i++)
		{
			// A missing key is seeded from the editor value, so the first run keeps the
			// inspector's state. Otherwise the saved value replaces it.
			if(!SecurePrefs.HasKey("Mission" + i + "Unlocked")) ArrayPrefs.SetBool("Mission" + i + "Unlocked", Missions[i].Unlocked);
			else Missions[i].Unlocked = ArrayPrefs.GetBool("Mission" + i + "Unlocked");
			
			if(!SecurePrefs.HasKey("Mission" + i + "Finished")) ArrayPrefs.SetBool("Mission" + i + "Finished", Missions[i].Finished);
			else Missions[i].Finished = ArrayPrefs.GetBool("Mission" + i + "Finished");
			
			// Sized from the current node count; when a saved array exists it replaces this one,
			// and its length may differ.
			float[] nodeFlags = new float[Missions[i].Nodes.Length];
			if(!SecurePrefs.HasKey("Mission" + i + "NodesUnlocked"))
			{
				for(int j = 0; j < Missions[i].Nodes.Length; j++) nodeFlags[j] = (Missions[i].Nodes[j].Unlocked ? 1 : 0);
				ArrayPrefs.SetFloatArray("Mission" + i + "NodesUnlocked", nodeFlags);
			}
			else 
			{
				nodeFlags = ArrayPrefs.GetFloatArray("Mission" + i + "NodesUnlocked");
				// Node flags are stored as 1 or 0 floats; any other value reads as false. A node added
				// after the save keeps its editor flag.
				for(int j = 0; j < Missions[i].Nodes.Length && j < nodeFlags.Length; j++) Missions[i].Nodes[j].Unlocked = (nodeFlags[j] == 1 ? true : false);
			}
			
			if(!SecurePrefs.HasKey("Mission" + i + "NodesFinished"))
			{
				for(int j = 0; j < Missions[i].Nodes.Length; j++) nodeFlags[j] = (Missions[i].Nodes[j].Finished ? 1 : 0);
				ArrayPrefs.SetFloatArray("Mission" + i + "NodesFinished", nodeFlags);
			}
			else 
			{
				nodeFlags = ArrayPrefs.GetFloatArray("Mission" + i + "NodesFinished");
				// Finished flags follow the same rule as the unlocked ones: only a stored 1 reads
				// as true, and nodes beyond the saved length keep their editor flag.
				for(int j = 0; j < Missions[i].Nodes.Length && j < nodeFlags.Length; j++) Missions[i].Nodes[j].Finished = (nodeFlags[j] == 1 ? true : false);
			}
		}
	}
	
	public virtual void Main()
	{
		// Finds the scene's Campaign component and stores it in the static Manager that both
		// ProcessActions overloads and OnApplicationQuit depend on.
		Manager = (Campaign)FindObjectOfType(typeof(Campaign));
		if( Manager == null ) Debug.Log("Could not locate the Campaign Manager.");
	}
}
