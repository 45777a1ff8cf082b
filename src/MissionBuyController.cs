/*
 * Shows a mission pack from the item list in the shop, with its localized name, description, price
 * and portrait, and sells it for coins. Selecting a pack stores its index in
 * Game.SelectedItemIndex, which OnBuyMission then reads; packs 8 to 13 map to ranges of campaign
 * missions. A purchase takes the price from Game.Coins, saves the balance, unlocks the missions,
 * hides the Buy button and saves mission states. If coins fall short, a notice goes to the shop
 * control instead.
 */
using UnityEngine;

public class MissionBuyController : MonoBehaviour 
{
	public UILabel Name;
	public UILabel Price;
	public UILabel Desc;
	public UILabel Coins;
	public UISprite Pic;
	public GameObject Buy;
	
	private int SelectedChapter;	
	//local vars
	private Localization loc;
	
	public virtual void OnEnable()
	{
		if (Localization.instance != null)
			OnLocalize(Localization.instance);
		
		// Item 8 is selected on every enable, so the page opens on that pack. OnLocalize runs
		// first so that loc is set when OnItemSelect reads it.
		OnItemSelect(8);

	}
	
	public virtual void OnLocalize(Localization locale)
	{

		//Update Reference	
		if (locale)
			loc = locale;
			
		//Localizing Font
		string localFont = loc.Get("DlgFont");
		// If the lookup returns the key itself there is no localized font. A font already on the
		// name label is not reloaded.
		if ((localFont != "DlgFont") 
		&& (Name.font.name!=localFont))
		{
			GameObject font = Resources.Load("Fonts/"+localFont) as GameObject;
			Name.font = font.GetComponent(typeof(UIFont)) as UIFont;
			
			Price.font = font.GetComponent(typeof(UIFont)) as UIFont;
			Desc.font = font.GetComponent(typeof(UIFont)) as UIFont;
			Coins.font = font.GetComponent(typeof(UIFont)) as UIFont;
		}		
	}
	
	public virtual void Update()
	{
		// The coin label is refreshed every frame, so it follows purchases without an explicit
		// update.
		Coins.text = ""+Game.Coins;
	}

	public virtual void OnItemSelect(int iVal)
	{
		Game.SelectedItemIndex = iVal;
		
		//Update Text
		ItemEntry cEntry = Item.Manager.Items[iVal];
		string sName = loc.Get(cEntry.Name);
		if (sName!=Name.text)
			Name.text = sName;
		
		string sDesc = loc.Get(cEntry.Name + " Item Desc");
		if (sDesc!=Desc.text)
			Desc.text = sDesc;
		
		Price.text = cEntry.Price.ToString();
		
		//Update Item Sprite
		Pic.spriteName = cEntry.Name + " Portrait";		
		
		//Hide Buy when unlocked
		switch(Game.SelectedItemIndex)
		{
			// Buy stays visible only while the pack's first mission is locked: 8 checks mission 3,
			// 9 checks 7 and 10 checks 11. Pack 11 needs both 3 and 7 locked, 12 needs 7 and 11,
			// and 13 needs all three. Any other index leaves Buy as it was.
			case(8): 
				Buy.SetActiveRecursively(!Campaign.Manager.Missions[3].Unlocked); 
				break;
			case(9): 
				Buy.SetActiveRecursively(!Campaign.Manager.Missions[7].Unlocked); 
				break;
			case(10): 
				Buy.SetActiveRecursively(!Campaign.Manager.Missions[11].Unlocked); 
				break;
			case(11): 
				Buy.SetActiveRecursively(!Campaign.Manager.Missions[3].Unlocked
				&& !Campaign.Manager.Missions[7].Unlocked); 
				break;
			case(12): 
				Buy.SetActiveRecursively(!Campaign.Manager.Missions[11].Unlocked
				&& !Campaign.Manager.Missions[7].Unlocked); 
				break;
			case(13): 
				Buy.SetActiveRecursively(!Campaign.Manager.Missions[3].Unlocked
				&& !Campaign.Manager.Missions[7].Unlocked
				&& !Campaign.Manager.Missions[11].Unlocked); 
				break;
		}
		
		//Report		
		Game.Manager.gameObject.SendMessage("Report", "Mission Buy_selected_" + cEntry.Name, SendMessageOptions.DontRequireReceiver);		
		
	}
	
	public virtual void OnBuyMission()
	{
		// The check uses >=, so an exact balance still buys: 50 coins against a price of 50 leaves
		// 0.
		if (Game.Coins >= Item.Manager.Items[Game.SelectedItemIndex].Price)
		{
			//Buy Item
			Game.Coins -= Item.Manager.Items[Game.SelectedItemIndex].Price;
			// The balance is saved before any mission is unlocked and before SaveMissionStates
			// runs.
			SecurePrefs.SetInt("Coins", Game.Coins);
			
			//Unlock Mission
			switch (Game.SelectedItemIndex)
			{
				// Packs 8, 9 and 10 unlock four missions in a row from their first one; 11 and 12
				// unlock eight (3 to 10, 7 to 14).
				case(8):
					Campaign.Manager.Missions[3].Unlocked = true;
					Campaign.Manager.Missions[4].Unlocked = true;
					Campaign.Manager.Missions[5].Unlocked = true;
					Campaign.Manager.Missions[6].Unlocked = true;		
					Debug.Log("Unity : Unlock4thMission");
					Game.Manager.gameObject.SendMessage("Report", "Unlock4thMission", SendMessageOptions.DontRequireReceiver);
					break;
				case(9):
					Campaign.Manager.Missions[7].Unlocked = true;
					Campaign.Manager.Missions[8].Unlocked = true;
					Campaign.Manager.Missions[9].Unlocked = true;
					Campaign.Manager.Missions[10].Unlocked = true;
					break;
				case(10):
					Campaign.Manager.Missions[11].Unlocked = true;
					Campaign.Manager.Missions[12].Unlocked = true;
					Campaign.Manager.Missions[13].Unlocked = true;
					Campaign.Manager.Missions[14].Unlocked = true;
					break;
				case(11):
					for (int i = 3; i <= 10; i++) Campaign.Manager.Missions[i].Unlocked = true;
					break;
				case(12):
					for (int i = 7; i <= 14; i++) Campaign.Manager.Missions[i].Unlocked = true;
					break;
				case(13):
					// Pack 13 unlocks every mission in the campaign list, whatever its length.
					foreach(CampaignEntry entry in Campaign.Manager.Missions)
						entry.Unlocked = true;
					break;
			}
			
			//Hide Price
			Buy.SetActiveRecursively(false);
			
			//Save Mission States
			Campaign.Manager.SaveMissionStates();	
			
			//Report
			Game.Manager.gameObject.SendMessage("Report", "Mission Buy_purchased_"+Item.Manager.Items[Game.SelectedItemIndex].Name, SendMessageOptions.DontRequireReceiver);			
			
		}
		else	//Not Enough Coins
		{
			// The shop control is found by tag; if none exists, the notice is dropped.
			GameObject cValidation = GameObject.FindWithTag("ShopControl");
			if (cValidation)
				cValidation.SendMessage("OnNotice", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
