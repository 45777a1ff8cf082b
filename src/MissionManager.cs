/*
 * Builds the campaign mission list: one grid element per mission, each with localized labels, a
 * boss portrait and lock and finish flags, then a single grid reposition. OnEnable runs before
 * Start, so OnLocalize has loaded loc and localFont by the time Start reads them. Escape calls
 * BackFunction, which Start sets to OnExit. LoadPopup, OnCancel and OnUnlock show and hide the
 * unlock popup.
 */
using UnityEngine;
using System;

public class MissionManager : MonoBehaviour 
{
	public Transform gridParent;
	public UIPanel gridPanel;
	public GameObject gridItem;
	
	public GameObject PopupUI;
	
	//local vars
	private Localization loc;
	private UIFont localFont;	//Local Font

	private Action BackFunction;	
	
	public virtual void OnEnable()
	{
		if (Localization.instance != null)
			OnLocalize(Localization.instance);		
	}
	
	public virtual void OnLocalize(Localization locale)
	{
		//Update Reference	
		if (locale)
			loc = locale;
			
		//Localizing Font
		string sFont = loc.Get("DlgFont");

		GameObject font = Resources.Load("Fonts/" + sFont) as GameObject;
		localFont = font.GetComponent(typeof(UIFont)) as UIFont;
	}	
	
	public virtual void Update()
	{

		// Start runs before the first Update, so BackFunction is already set when Escape is read.
		if (Input.GetKeyDown(KeyCode.Escape))
			BackFunction();
			
	}
	
	public virtual void Start()
	{	
		//Initialize Ad Trigger
		if (Campaign.DisplayAd)
		{
			Debug.Log("Displaying an ad...");
			// The flag is cleared first so the trigger fires once each time it is set. Any
			// exception from the report is swallowed so grid building goes on.
			Campaign.DisplayAd = false;
			
			try{
				Game.Manager.gameObject.SendMessage("Report", "story", SendMessageOptions.DontRequireReceiver);
			}catch (Exception){}
		}
		
		
		BackFunction = OnExit;	
		
		// create grids for each level
		for (int i = 0; i < Campaign.Manager.Missions.Length; i++)
		{
		     // create grid element prefab
		     GameObject gridElement = (GameObject) Instantiate(gridItem, Vector3.zero, Quaternion.identity);
		     // set parentage
		     gridElement.transform.parent = gridParent;
		     gridElement.transform.localScale = Vector3.one;
		     
		     //set chapter/mission info
		     UIDragPanelContents itemContents = (UIDragPanelContents) gridElement.GetComponent(typeof(UIDragPanelContents));
		     		     
		     CampaignMission missionControl = (CampaignMission) gridElement.GetComponent(typeof(CampaignMission));
		     missionControl.MissionID.font = localFont;
		     // Labels count from 1: mission index 0 shows the Missions text followed by " 1:" and
		     // uses the key Mission1Name.
		     string sMissions = loc.Get("Missions") + " " + (i+1) + ":";
		     if (sMissions!=missionControl.MissionID.text)
		        missionControl.MissionID.text = sMissions;
		     
		     missionControl.Name.font = localFont;
		     string sName = loc.Get("Mission"+(i+1)+"Name");
		     if (sName!=missionControl.Name.text)
		        missionControl.Name.text = sName;
		     
		     missionControl.Setting.font = localFont;
		     string sLocation = loc.Get(Campaign.Manager.Missions[i].Location);
		     if (sLocation!=missionControl.Setting.text)
		        missionControl.Setting.text = sLocation;

		     // The portrait comes from the arena of the mission's first node, so each mission
		     // needs at least one node.
		     missionControl.Boss.spriteName = Arena.Manager.arenas[Campaign.Manager.Missions[i].Nodes[0].LocationIndex].Name + " Portrait";
		     
		     // set if locked or not
		     missionControl.MapState = (MapStates) (i+1);
		     missionControl.DialogueState=Campaign.Manager.Missions[i].StartingDialogue;
		     missionControl.Locked = !Campaign.Manager.Missions[i].Unlocked;
		     missionControl.Finished = Campaign.Manager.Missions[i].Finished;
		}
			
		
		    // get the grid component
		    UIGrid gridComponent = (UIGrid) gridParent.gameObject.GetComponent(typeof(UIGrid));
		    
		    // reposition the grid
		      gridComponent.repositionNow = true;

		
	}
	
	public virtual void OnExit()
	{
		Game.MapState = MapStates.WorldMap;
		Game.Manager.LoadLevel(1); 
	}
	
	public virtual void OnUnlock()
	{
		Game.MapState = MapStates.WorldMap;
		Game.Manager.LoadLevel(10); 
		PopupUI.SetActiveRecursively(false);
	}
	
	public virtual void OnCancel()
	{
		PopupUI.SetActiveRecursively(false);
	}
	
	public virtual void LoadPopup()
	{
		PopupUI.SetActiveRecursively(true);
	}
}
