/*
 * Shop panel for stat items. Selecting an item stores its index in Game.SelectedItemIndex and
 * fills the labels, and buying reads that index back, charges Game.Coins and saves both the coins
 * and the full quantity list. Start preselects item 26, and loc must already be set by OnLocalize
 * before any selection reads names. Update rewrites the coin label every frame so it follows
 * spending.
 */
using UnityEngine;


[System.Serializable]
public class StatBuyController : MonoBehaviour
{
	public new UILabel Name;
	public new UILabel Price;
	public new UILabel Qty;
	public new UILabel Desc;
	public new UILabel Coins;
	
	public new UISprite Pic;
	
	private Localization loc;
	// Use this for initialization
	public virtual void Start ()
	{
		OnItemSelect(26);
	}
	
	public virtual void OnEnable()
	{
		if (Localization.instance != null)
			OnLocalize(Localization.instance);	
	}
	
	public virtual void OnLocalize(Localization locale)
	{
		// If no localization object has been passed, use current
		if (locale)
			loc = locale;
		string LocFont = loc.Get("DlgFont");
		// Only Name's font is checked; if it already matches, the other four labels keep whatever
		// font they have.
		if (LocFont != "DlgFont" && Name.font.name != LocFont)
		{
			// Assign the font
			GameObject go = (GameObject)Resources.Load("Fonts/" + LocFont);
			
			Name.font = go.GetComponent(typeof(UIFont)) as UIFont;
			Price.font = go.GetComponent(typeof(UIFont)) as UIFont;
			Desc.font = go.GetComponent(typeof(UIFont)) as UIFont;
			Qty.font = go.GetComponent(typeof(UIFont)) as UIFont;
			Coins.font = go.GetComponent(typeof(UIFont)) as UIFont;
		}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		Coins.text = Game.Coins+string.Empty;
	}
	
	public virtual void OnItemSelect (int iVal)
	{
		
		Game.SelectedItemIndex = iVal;
		
		ItemEntry CurrentItem = Item.Manager.Items[iVal];
		string txt = loc.Get(CurrentItem.Name);
			
		if (txt != Name.text)
			Name.text = txt;
		
		string txt2 = loc.Get(CurrentItem.Name+" Item Desc");
		if (txt2 != Desc.text)
			Desc.text = txt2;

			
		Price.text = CurrentItem.Price.ToString ();	
		Qty.text = "x"+CurrentItem.Quantity.ToString ();
		
		Pic.spriteName=CurrentItem.Name+" Portrait";
		
		
		Game.Manager.gameObject.SendMessage("Report","Stat Buy_selected_"+CurrentItem.Name, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnBuyStat ()
	{
		// The purchase needs coins at least equal to the price, so with 50 coins and a price of 50
		// it goes through and leaves 0.
		if (Game.Coins >= Item.Manager.Items[Game.SelectedItemIndex].Price)
		{			
			Item.Manager.Items[Game.SelectedItemIndex].Quantity += 1;
			Game.Coins -= Item.Manager.Items[Game.SelectedItemIndex].Price;
			SecurePrefs.SetInt("Coins", Game.Coins);

			Qty.text = (string)("x"+Item.Manager.Items[Game.SelectedItemIndex].Quantity.ToString ());
			
			int[] invList= null;
		
			// Every item's quantity is saved in Items order, so the stored Inventory array lines
			// up with Item.Manager.Items by index.
			invList=new int[Item.Manager.Items.Length];
			for ( int i=0;i<Item.Manager.Items.Length;i++)
			{
				invList[i]=(Item.Manager.Items[i].Quantity);
			}
			ArrayPrefs.SetIntArray("Inventory", invList);
			Game.Manager.gameObject.SendMessage("Report","Stat Buy_purchased_"+Item.Manager.Items[Game.SelectedItemIndex].Name, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// When coins run short, the object tagged ShopControl, if there is one, gets OnNotice
			// with this panel's GameObject.
			GameObject shopControl= GameObject.FindWithTag("ShopControl");
			if(shopControl)
				shopControl.SendMessage("OnNotice",gameObject,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void Main(){}
}
