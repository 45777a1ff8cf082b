/*
 * Runs an item shop panel over Item.Manager.Items. OnEnable localizes and possibly swaps fonts,
 * then Start selects item 0 and fills the labels. Update refreshes the coin count every frame and
 * closes the popup on Escape. OnItemBuy spends coins, raises the selected item's quantity, and
 * saves both the coins and the whole inventory. When coins are short, it notifies a ShopControl
 * object or shows PopUp instead.
 */
using UnityEngine;

[System.Serializable]
public class ItemBuyController : MonoBehaviour 
{
	public UILabel Name;
	public UILabel Price;
	public UILabel Qty;
	public UILabel Desc;
	public UILabel Coins;
	public UISprite Pic;
	
	/// <summary>
	/// Set only in OnLocalize. OnItemSelect reads it, so a locale must have been received before
	/// Start selects the first item.
	/// </summary>
	private Localization loc;
	
	public GameObject PopUp;
	
	// Use this for initialization
	public virtual void Start () 
	{
		OnItemSelect(0);
	}
	
	public virtual void OnEnable()
	{
		if (Localization.instance != null) OnLocalize(Localization.instance);	
	}

	public virtual void OnLocalize(Localization locale)
	{
		if (locale) loc = locale;
		
		string fontName = loc.Get("DlgFont");
		// A result equal to the key itself counts as no font entry. The font is also not reloaded
		// when Name already uses it.
		if (fontName != "DlgFont" && Name.font.name != fontName)
		{
			// Loads a prefab from Resources under Fonts and applies its UIFont to all five labels.
			GameObject font = (GameObject)Resources.Load("Fonts/" + fontName);
			Name.font = (UIFont)font.GetComponent(typeof(UIFont));
			Price.font = (UIFont)font.GetComponent(typeof(UIFont));
			Desc.font = (UIFont)font.GetComponent(typeof(UIFont));
			Qty.font = (UIFont)font.GetComponent(typeof(UIFont));
			Coins.font = (UIFont)font.GetComponent(typeof(UIFont));
			
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		Coins.text = Game.Coins + "";
		
		if(Input.GetKeyDown(KeyCode.Escape)) OnCancelUpgrades();
		
	}
	
	
	public virtual void OnItemSelect(int iVal)
	{
		Game.SelectedItemIndex = iVal;
		
		ItemEntry item = Item.Manager.Items[iVal];
		string itemName = loc.Get(item.Name);
		// Labels are reassigned only when their text changes.
		if(itemName != Name.text) Name.text = itemName;

		string itemDesc = loc.Get(item.Name+ " Item Desc");
		if(itemDesc != Desc.text) Desc.text = itemDesc;
		Price.text = item.Price.ToString();
		Qty.text = "x" + item.Quantity;
		// The sprite name is the item name plus " Portrait".
		Pic.spriteName = item.Name + " Portrait";
		
		Game.Manager.gameObject.SendMessage("Report", "Item Shop_selected_" + item.Name, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnItemBuy()
	{
		// An equal balance is enough; with 100 coins and a price of 100, the purchase goes through
		// and leaves 0.
		if(Game.Coins >= Item.Manager.Items[Game.SelectedItemIndex].Price)
		{
			Item.Manager.Items[Game.SelectedItemIndex].Quantity++;
			Game.Coins -= Item.Manager.Items[Game.SelectedItemIndex].Price;
			
			SecurePrefs.SetInt("Coins", Game.Coins);
			
			Qty.text = "x" + Item.Manager.Items[Game.SelectedItemIndex].Quantity;
			
			// The array is rebuilt in Items order, so each saved index matches its item's index.
			int[] inventory  = null;
			inventory = new int[Item.Manager.Items.Length];
			for (int i = 0; i < Item.Manager.Items.Length; i++)
				inventory[i] = Item.Manager.Items[i].Quantity;
			
			ArrayPrefs.SetIntArray("Inventory", inventory);
			
			
			Game.Manager.gameObject.SendMessage("Report", "Item Shop_purchased_" + Item.Manager.Items[Game.SelectedItemIndex].Name + "_Quantity:" + Item.Manager.Items[Game.SelectedItemIndex].Quantity, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// A ShopControl-tagged object gets first chance to handle the shortage and receives
			// this panel's GameObject. PopUp is used only when no such object is found.
			GameObject obj = GameObject.FindWithTag("ShopControl");
			if(obj) obj.SendMessage("OnNotice", gameObject, SendMessageOptions.DontRequireReceiver);
			else if (PopUp) PopUp.SetActive(true);
		}	
	}
	
	public virtual void OnCancelUpgrades()
	{
		if (PopUp) PopUp.SetActive(false);
	}
	
	public virtual void OnYesUpgrades()
	{
		if (PopUp) PopUp.SetActive(false);
		Game.Manager.LoadLevel(10);
	}	
}
