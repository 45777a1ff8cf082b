/*
 * Runs one campaign map node. Start looks up the node by campaign and node index and shows the
 * opponent's hex sprite and level, and OnEnable shows the lock and check markers from the node's
 * unlocked and finished flags. OnEnter builds the opponent and its substitute, then either builds
 * a preset player side and loads the arena's level, or broadcasts a character-select message. In
 * both cases it records the mission and node as the current campaign state.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NodeController : MonoBehaviour{
    public int campaignIndex;
    public int nodeIndex;
    public UISprite Hex;
    public UILabel Level;

    public GameObject Lock;
    public GameObject Check;
    // direct links
    private CampaignNode Node;

    public void Start() {
        // Node is only assigned here, so OnEnter relies on Start having run first. OnEnable reads
        // the mission list directly instead, since Unity calls OnEnable before Start.
        Node = Campaign.Manager.Missions[campaignIndex].Nodes[nodeIndex];
        // The sprite name is the character's name with " Hex" appended, so a character named X
        // uses the sprite "X Hex".
        Hex.spriteName = Character.Manager.GetCharacter(Node.P2PresetIndex).Name + " Hex";
        Level.text = "LV " + Node.P2PresetLevel;
    }
    public void OnEnable() {
        if(Lock) Lock.SetActiveRecursively(!Campaign.Manager.Missions[campaignIndex].Nodes[nodeIndex].Unlocked);
        if(Check) Check.SetActiveRecursively(Campaign.Manager.Missions[campaignIndex].Nodes[nodeIndex].Finished);
    }
    public void OnEnter() {
        Game.Manager.P2 = Character.Manager.Characters[Node.P2PresetIndex].GenerateCharacter(Node.P2PresetLevel, Node.P2PresetLevel);
        // The opponent's substitute comes from a fixed set of three indices at the node's preset
        // level, whatever opponent the node names.
        Game.Manager.P2Sub = Character.Manager.GenerateCharacter(Node.P2PresetLevel, Node.P2PresetLevel,new int[] { 11, 13, 14});
        Game.P2Index = Node.P2PresetIndex;
        // A positive P1 preset level means the node fixes the player's character. Zero or less
        // hands the choice to the player, and no level is loaded in that branch.
        if(Node.P1PresetLevel > 0){
            Game.P1Index = Node.P1PresetIndex;
            Game.Manager.P1 = Character.Manager.Characters[Node.P1PresetIndex].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            
            // A campaign index below 1 uses character 3. Campaign 1 nodes 0 to 2 and campaign 10
            // use character 0. Any other case leaves P1Sub as it was before.
            if (campaignIndex < 1)
                Game.Manager.P1Sub = Character.Manager.Characters[3].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            else if (campaignIndex < 2 && nodeIndex < 1)
                Game.Manager.P1Sub = Character.Manager.Characters[0].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            else if (campaignIndex < 2 && nodeIndex < 2)
                Game.Manager.P1Sub = Character.Manager.Characters[0].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            else if (campaignIndex < 2 && nodeIndex < 3)
                Game.Manager.P1Sub = Character.Manager.Characters[0].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            else if(campaignIndex == 10)
                Game.Manager.P1Sub = Character.Manager.Characters[0].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            
            // Falls back to character 0 when the substitute is null or has an empty name. For
            // example, campaign 2 node 0 matches nothing above, so a null P1Sub becomes character
            // 0 here.
            if(Game.Manager.P1Sub == null)
                Game.Manager.P1Sub = Character.Manager.Characters[0].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            else if(Game.Manager.P1Sub.Name == string.Empty)
                Game.Manager.P1Sub = Character.Manager.Characters[0].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
            
            Game.BattleArena = Arena.Manager.GetArena(Node.LocationIndex);
            Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
        }
        else{
            // let player choose char
            NGUITools.Broadcast("OnCharacterSelect");
            Game.BattleArena = Arena.Manager.GetArena(Node.LocationIndex);
        }
        // The current mission and node are set in both branches, so later code can read them
        // whether or not a level was loaded here.
        Campaign.CurrentMission = Campaign.Manager.Missions[campaignIndex];
        Campaign.CurrentMissionIndex = campaignIndex;
        Campaign.CurrentNode = Node;
        Campaign.CurrentNodeIndex = nodeIndex;
    }
}
