/*
 * Fills an item slot's name, description, icon and quantity labels from the item list entry at
 * itemIndex, swaps label fonts to the localized one, and uses the item through the item manager.
 * Unity calls OnEnable before Start, so OnLocalize normally stores the localization reference that
 * Start then reads. OnEnable and OnUse both rewrite the quantity label as the count changes.
 */
using UnityEngine;
using System.Collections;

public class ItemController : MonoBehaviour 
{
	/// <summary>
	/// Index into Item.Manager.Items, read by every method; it must stay within that list's bounds.
	/// </summary>
	public int itemIndex;
	public UILabel itemName;
	public UILabel itemDesc;
	public UISprite itemIcon;
	public UILabel itemQuantity;
	
	//local vars
	private Localization loc;

	public virtual void Start()
	{
		ItemEntry cEntry = Item.Manager.Items[itemIndex];
		
		//UpdateText
		string sName = loc.Get(cEntry.Name);
		if (itemName != null && sName!=itemName.text)
			itemName.text = sName;
		
		if (itemDesc)
		{
			// The description key is the item name followed by " Item Desc", so an item named
			// Potion looks up "Potion Item Desc".
			string sDesc = loc.Get(cEntry.Name + " Item Desc");
			if (sDesc!=itemDesc.text)
				itemDesc.text = sDesc;
		}	
			
		//Update Sprite
		if (itemIcon)
			itemIcon.spriteName = cEntry.Name;
			
		//Update Quantity
		if (itemQuantity)
			itemQuantity.text = "x" + cEntry.Quantity;
	}
	
	public virtual void OnEnable()
	{
		if (Localization.instance != null)
			OnLocalize(Localization.instance);
			
		ItemEntry cEntry = Item.Manager.Items[itemIndex];
		
		//Update Quantity
		if (itemQuantity)
			itemQuantity.text = "x" + cEntry.Quantity;		
	}
	
	public virtual void OnLocalize(Localization locale)
	{
		//Update Reference	
		if (locale)
			loc = locale;
			
		//Localizing Font
		string localFont = loc.Get("DlgFont");
		
		// Without a name label only the description and quantity fonts are swapped.
		if (itemName == null)
		{
			// If the lookup returns the key itself, there is no localized font and the current
			// fonts stay.
			if (localFont != "DlgFont")
			{
				GameObject font = Resources.Load("Fonts/" + localFont) as GameObject;
				
				if (itemDesc)
					itemDesc.font = font.GetComponent(typeof(UIFont)) as UIFont;
				
				if (itemQuantity)
					itemQuantity.font = font.GetComponent(typeof(UIFont)) as UIFont;
			}	
		}
		else
		{
			// The extra name check skips reloading the font when the name label already uses it.
			if ((localFont != "DlgFont")
			&& (itemName.font.name!=localFont))
			{
				GameObject font = Resources.Load("Fonts/" + localFont) as GameObject;

				itemName.font = font.GetComponent(typeof(UIFont)) as UIFont;
				
				if (itemDesc)
					itemDesc.font = font.GetComponent(typeof(UIFont)) as UIFont;
				
				if (itemQuantity)
					itemQuantity.font = font.GetComponent(typeof(UIFont)) as UIFont;
			}
		}
	}
	
	public virtual IEnumerator OnUse()
	{
		//Perform Action
		Debug.Log("Using "+ Item.Manager.Items[itemIndex].Name);
		Item.Manager.Use(itemIndex);
		
		//Update ItemQuantities
		yield return null;
		if (itemQuantity)
			itemQuantity.text = "x" + Item.Manager.Items[itemIndex].Quantity;		
		
		//Report
		Game.Manager.gameObject.SendMessage("Report", "Item_used_" + Item.Manager.Items[itemIndex].Name + "_character_" + Game.Manager.P1.Name, SendMessageOptions.DontRequireReceiver);	
	}
}
