/*
 * Keeps the item catalogue and the player's item counts, saved as one int array under the
 * "Inventory" key, where slot i holds the count for Items[i]. Start seeds that array from the
 * configured quantities on first run, then copies the stored counts back. SaveItems writes them
 * out again on disable, on pause and at the end of Use. Use applies an item's effects to player
 * one and spends one unit; a stat raise there calls LevelCheck, which recomputes the level and
 * stores the character sheet. RemoteUse applies effects to player two and leaves the counts alone.
 */
using UnityEngine;
 
// ItemEffects are effects will be applied on the character when use the item
[System.Serializable]
public class ItemEffect{
    public Stats Stat;
    public float Value;
}
 
// Item Entires are contains the formating information used in the Inventory load {db}
[System.Serializable]
public class ItemEntry{
    public string Name;
    public string Desc;
    public int Price;
    public ItemEffect[] Effects;
    public int Quantity;
}
 
// Item inventory manager
[System.Serializable]
public class Item : MonoBehaviour {
 
    /// <summary>
    /// Shared instance, set by Main through FindObjectOfType and cleared in OnApplicationQuit.
    /// </summary>
    [System.NonSerialized]
    static public Item Manager;
 
    public ItemEntry[] Items;
 
    public void Start()
    {
        DontDestroyOnLoad(this);
 
        int[] Inventory;
 
        // With no saved key yet, the inspector quantities become the stored starting counts.
        if(!SecurePrefs.HasKey("Inventory")){
            Inventory = new int[Items.Length];
 
            for (int i = 0;i<Items.Length; i++)
                Inventory[i] = Items[i].Quantity; 
                
                ArrayPrefs.SetIntArray("Inventory", Inventory);
        }
 
        Inventory = ArrayPrefs.GetIntArray("Inventory");
 
        // The loop stops at the shorter array: with 30 items and 28 stored counts, items 28 and 29
        // keep their inspector quantities, and extra stored counts beyond Items are ignored.
        for (int i = 0;i<Items.Length && i<Inventory.Length; i++)
		{
            Items[i].Quantity = Inventory[i];
		}
    }
 
    public void OnApplicationQuit()
    {
        Manager = null;
    }
    
    public void OnDisable()
    {
        SaveItems();
    }
    
    public void OnApplicationPause(bool isPause)
    {
        if(isPause)
            SaveItems();
    }
    
    public void SaveItems()
    {
        int[] Inventory;
        
        Inventory = new int[Items.Length];
        for (int i = 0;i<Items.Length; i++)
            Inventory[i] = Items[i].Quantity; 
            
            ArrayPrefs.SetIntArray("Inventory", Inventory);
            PlayerPrefs.Save();
    }
 
 
    public void Use(int itemID){
        // With a zero count nothing is applied, but SaveItems still runs; the level-99 return
        // below skips both the decrement and the save.
        if ( Items[itemID].Quantity > 0)
        {
            // Items 22 to 26 cannot be used from level 99 on
            if ( ((itemID >= 22) && (itemID <= 26) && (Game.Manager.P1.Level >= 99)) )
                return;

            for (int i = 0;i<Items[itemID].Effects.Length;i++)
            {           
                var itemStat = Items[itemID].Effects[i].Stat;
                
                // Health and ReviveHealth values are fractions of max health: with max 200 and
                // Value 0.25, health rises by 50, capped at 200. Special adds Value and clamps the
                // result to 1..3; Foresight is replaced outright.
                if(itemStat == Stats.Health)
                    Game.Manager.P1Health = Mathf.Clamp((Game.Manager.P1Health + Game.Manager.P1.Health * Items[itemID].Effects[i].Value), 0f, (float)Game.Manager.P1.Health);             
                else if(itemStat == Stats.Special)
                    Game.Manager.P1Special = (int)Mathf.Clamp((Game.Manager.P1Special + Items[itemID].Effects[i].Value), 1f, 3f);
                else if(itemStat == Stats.Foresight)
                    Game.Manager.P1.Foresight = (int)Items[itemID].Effects[i].Value;
                else if(itemStat == Stats.ReviveHealth)
                    Game.Manager.P1.ReviveHealth = (int)Mathf.Clamp((Game.Manager.P1.ReviveHealth + Game.Manager.P1.Health * Items[itemID].Effects[i].Value), 0f, (float)Game.Manager.P1.Health);
                else if(itemStat == Stats.Attack)   // Attack Special Items
                {
                    // Each combat stat is capped at 50 times its base: with base 2, attack 99 and
                    // Value 5 the result is 100. At the cap the item is still spent but changes
                    // nothing and LevelCheck is skipped.
                    if(!(Game.Manager.P1.Attack >= (Game.Manager.P1.baseAttack*50)))
					{
						Game.Manager.P1.Attack = Mathf.Clamp(Game.Manager.P1.Attack + Items[itemID].Effects[i].Value, 1f, Game.Manager.P1.baseAttack * 50);
                    	LevelCheck();
					}
                }
                else if(itemStat == Stats.Defense)  // Defense Special Items
                {
                    if(!(Game.Manager.P1.Defense >= (Game.Manager.P1.baseDefense*50)))
					{
						Game.Manager.P1.Defense = Mathf.Clamp(Game.Manager.P1.Defense + Items[itemID].Effects[i].Value, 1f, Game.Manager.P1.baseDefense*50);
            	    	LevelCheck();
					}
                }
                else if(itemStat == Stats.Throw)    // Throw Special Items
				{
					if(!(Game.Manager.P1.Throw >= (Game.Manager.P1.baseThrow*50)))
					{
						Game.Manager.P1.Throw = Mathf.Clamp(Game.Manager.P1.Throw + Items[itemID].Effects[i].Value, 1f, Game.Manager.P1.baseThrow*50);
						LevelCheck();
					}
				}
            }
            // One unit is spent per use, even when every effect was already at its cap.
            Items[itemID].Quantity--;
        }
        SaveItems();
    }
    
    public void LevelCheck(){
        int lvlCheck;
        // Level is the three combat stats summed, less 6, divided by 6 and truncated: 31 + 10 + 10
        // gives 45 / 6 = 7.5, so 7.
        lvlCheck = (int)((Game.Manager.P1.Attack + Game.Manager.P1.Defense + Game.Manager.P1.Throw - 6)/6);

        // Level only ever rises here; max health is then rebuilt from baseHealth plus Level times
        // hpModifier, less 20.
        if( lvlCheck > Game.Manager.P1.Level )
        {
            Game.Manager.P1.Level = lvlCheck;
            Game.Manager.P1.Health = Game.Manager.P1.baseHealth + (Game.Manager.P1.Level*Game.Manager.P1.hpModifier - 20);
        }

        float[] characterSheet;
        
        // The ten slots are saved in a fixed order under the character's Name plus
        // "CharacterSheet"; slot 8 holds Unlocked as 1 or 0.
        characterSheet = new float[10];
        characterSheet[7] = Game.Manager.P1.Level;
        characterSheet[0] = Game.Manager.P1.Health;
        characterSheet[1] = Game.Manager.P1.Attack;
        characterSheet[2] = Game.Manager.P1.Defense;
        characterSheet[3] = Game.Manager.P1.Throw;
        characterSheet[4] = Game.Manager.P1.AttackExp;
        characterSheet[5] = Game.Manager.P1.DefenseExp;
        characterSheet[6] = Game.Manager.P1.ThrowExp;
        characterSheet[8] = Game.Manager.P1.Unlocked ? 1 : 0;
        characterSheet[9] = Game.Manager.P1.ArcadeLevel;
        
        ArrayPrefs.SetFloatArray(Game.Manager.P1.Name + "CharacterSheet", characterSheet);
        PlayerPrefs.Save();
    }
    
    public void RemoteUse(string iID)
    {
        // The item index arrives as a string and is parsed before Items is indexed.
        int itemID = UnityScript.Lang.UnityBuiltins.parseInt(iID);
        
        // Unlike Use, this checks no count or level and spends nothing; Foresight is added and
        // clamped to 1..3 rather than replaced, and attack, defense and throw effects are ignored.
        for (int i = 0;i<Items[itemID].Effects.Length;i++)
        {           
            var itemStat = Items[itemID].Effects[i].Stat;
            
            if(itemStat == Stats.Health)
                Game.Manager.P2Health = Mathf.Clamp((Game.Manager.P2Health + Game.Manager.P2.Health * Items[itemID].Effects[i].Value), 0f, (float)Game.Manager.P2.Health);          
            else if(itemStat == Stats.Special)
                Game.Manager.P2Special = (int)Mathf.Clamp((Game.Manager.P2Special + Items[itemID].Effects[i].Value), 1f, 3f);
            else if(itemStat == Stats.Foresight)
                Game.Manager.P2.Foresight = (int)Mathf.Clamp((Game.Manager.P2.Foresight + Items[itemID].Effects[i].Value), 1f, 3f);
            else if(itemStat == Stats.ReviveHealth)
                Game.Manager.P2.ReviveHealth = (int)Mathf.Clamp((Game.Manager.P2.ReviveHealth + Game.Manager.P2.Health * Items[itemID].Effects[i].Value), 0f, (float)Game.Manager.P2.Health);
        }
    }
    
    /// <summary>
    /// Finds the instance by type and logs a message, leaving Manager null, when none exists.
    /// </summary>
    public void Main() 
    {
		Manager = FindObjectOfType(typeof(Item)) as Item;
		
		if (Manager == null)             
			Debug.Log ("Could not locate the Item Manager.");
    }   
}
