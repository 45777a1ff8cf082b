/*
 * Holds the survival ladder: nodes with an arena, an enemy count and end actions, plus coin
 * rewards, each with Unlocked and Finished flags saved as separate boolean prefs keyed by kind and
 * index. Awake keeps the object across scenes and loads those flags. ProcessNodeResults finishes
 * the node at the static CurrentNodeIndex, applies its unlock actions and saves. ProcessReward
 * pays a reward's coins once, and AssignEnemy builds a random player-two opponent scaled from
 * player one's level.
 */
using UnityEngine;
 
/// <summary>
/// ActionParameter is the index into Nodes or Rewards that Action unlocks.
/// </summary>
[System.Serializable]
public class SurvivalNodeEndAction{
    public SurvivalNodeEndActions Action;
    public int ActionParameter;
}
 
[System.Serializable]
public class SurvivalNode{
    public int ArenaIndex;
    public int EnemyCount;
    public bool Unlocked;
    public bool Finished;
    public SurvivalNodeEndAction[] EndActions;
}
 
[System.Serializable]
public class SurvivalReward{
    public int CoinValue;
    public bool Unlocked;
    public bool Finished;
}
 
[System.Serializable]
public class Survival : MonoBehaviour{
    /// <summary>
    /// Shared instance, set by Main through FindObjectOfType.
    /// </summary>
    [System.NonSerialized]
    static public Survival Manager;
    
    public SurvivalNode[] Nodes;
    public SurvivalReward[] Rewards;
    
    /// <summary>
    /// Static, so shared by every instance and kept across scene loads; ProcessNodeResults reads it
    /// to choose the finished node.
    /// </summary>
    static public int CurrentNodeIndex;
    static public int CurrentNodeProgress;
    
    public void Awake(){
        DontDestroyOnLoad(this);
        LoadSurvivalStates();
    }    
    
    public void SaveSurvivalStates()
    {
        // Keys are built from the index, so node 3 uses "Survival3Unlocked" and
        // "Survival3Finished"; reordering Nodes or Rewards moves saved state to other entries.
        for(int i=0;i<Nodes.Length;i++)
        {
            ArrayPrefs.SetBool("Survival" + i + "Unlocked", Nodes[i].Unlocked);
            ArrayPrefs.SetBool("Survival" + i + "Finished", Nodes[i].Finished);
        }
        
        for(int i=0;i<Rewards.Length;i++)
        {
            ArrayPrefs.SetBool("SurvivalRewards" + i + "Unlocked", Rewards[i].Unlocked);
            ArrayPrefs.SetBool("SurvivalRewards" + i + "Finished", Rewards[i].Finished);
        }
        
        PlayerPrefs.Save();
    }
    
    public void LoadSurvivalStates()
    {
        // A stored flag overrides the inspector value; when none is stored, the inspector value is
        // written, so the first run seeds the prefs. No PlayerPrefs.Save follows these writes
        // here.
        for(int i=0;i<Nodes.Length;i++)
        {
            if(SecurePrefs.HasKey("Survival" + i + "Unlocked"))
                Nodes[i].Unlocked = ArrayPrefs.GetBool("Survival" + i + "Unlocked");
            else
                ArrayPrefs.SetBool("Survival" + i + "Unlocked", Nodes[i].Unlocked);
                
            if(SecurePrefs.HasKey("Survival" + i + "Finished"))
                Nodes[i].Finished = ArrayPrefs.GetBool("Survival" + i + "Finished");
            else
                ArrayPrefs.SetBool("Survival" + i + "Finished", Nodes[i].Finished);
        }
        
        for(int i=0;i<Rewards.Length;i++)
        {
            if(SecurePrefs.HasKey("SurvivalRewards" + i + "Unlocked"))
                Rewards[i].Unlocked = ArrayPrefs.GetBool("SurvivalRewards" + i + "Unlocked");
            else
                ArrayPrefs.SetBool("SurvivalRewards" + i + "Unlocked", Rewards[i].Unlocked);
                
            if(SecurePrefs.HasKey("SurvivalRewards" + i + "Finished"))
                Rewards[i].Finished = ArrayPrefs.GetBool("SurvivalRewards" + i + "Finished");
            else
                ArrayPrefs.SetBool("SurvivalRewards" + i + "Finished", Rewards[i].Finished);
            
        }
    }
    
    public void ProcessNodeResults()
    {
        // SurvivalNode is a class, so setting Finished on currentNode changes the element in
        // Nodes.
        var currentNode = Nodes[CurrentNodeIndex];
        
        currentNode.Finished = true;
        
        for(int i=0;i<currentNode.EndActions.Length;i++)
        {
            var action = currentNode.EndActions[i].Action;
            
            // ActionParameter must be a valid index for the targeted array; other action values do
            // nothing here.
            if(action == SurvivalNodeEndActions.UnlockNode)
                Nodes[currentNode.EndActions[i].ActionParameter].Unlocked = true;
            else if(action == SurvivalNodeEndActions.UnlockReward)
                Rewards[currentNode.EndActions[i].ActionParameter].Unlocked = true;
        }
        
        SaveSurvivalStates();
    }
    
    public void ProcessReward(int i)
    {
        // The Finished guard pays each reward once, so a repeat call neither adds coins nor saves.
        // Unlocked is not checked here.
        if(!Rewards[i].Finished)
        {
            Game.Manager.AddCoins(Rewards[i].CoinValue);
            Rewards[i].Finished = true;
            SaveSurvivalStates();
        }
    }
    
    public void AssignEnemy()
    {
        // The AI level is half of player one's level, truncated, and at least 1: level 9 gives 4
        // and level 1 gives 1.
        int AILevel = Mathf.Clamp(Game.Manager.P1.Level/2, 1, Game.Manager.P1.Level);        
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int aiIndex = Random.Range(0,Character.Manager.Characters.Length);
        
        Game.Manager.P2 = Character.Manager.Characters[aiIndex].GenerateCharacter(AILevel, AILevel);
        Game.Manager.P2Sub = Character.Manager.GenerateCharacter(AILevel, AILevel, new int[] {11, 13, 14});        
        // P2Index records which roster slot the opponent was generated from.
        Game.P2Index = aiIndex; 
    }
    
    public void Main()
    {
		Manager = FindObjectOfType(typeof(Survival)) as Survival;
		if (Manager == null)             
			Debug.Log ("Could not locate the Survival Manager.");
    }
}
