/*
 * Shows an arena chosen by index as a localized name and a portrait sprite, stores it in
 * Game.BattleArena, and loads that arena's level when confirmed. Every selection reads names
 * through the cached loc, so OnLocalize must run first, from OnEnable when Localization.instance
 * exists. Start selects arena 0.
 */
using UnityEngine;


[System.Serializable]
public class StageSelect : MonoBehaviour
{
	public new UISprite StagePortrait;
	public new UILabel StageName;

	public TweenColor Fade;
	public TweenPosition SlideIn;
	
	private Localization loc;
	
	public virtual void Start()
	{
		OnStageSelect(0);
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
		// Get returns the key itself when there is no translation, so in that case the font swap
		// is skipped. The swap is also skipped when the label already uses that font.
		if (LocFont != "DlgFont" && StageName.font.name != LocFont)
		{
			// Assign the font
			GameObject go = (GameObject)Resources.Load("Fonts/" + LocFont);
			StageName.font = go.GetComponent(typeof(UIFont)) as UIFont;
		}
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnStageSelect(int iVal)
	{
		// In multiplayer only the P1 side changes the arena here, while RemoteSelect sets it from
		// a numeric string that int.Parse must accept.
		if (Game.Mode == GameModes.Multiplayer)
		{
			if (Game.PlayerSide == PlayerSides.P1)
			{
				Game.BattleArena = Arena.Manager.GetArena(iVal);
				
				string txt = loc.Get(Game.BattleArena.Name);
				if (txt != StageName.text)
					StageName.text = txt;
				
				// The sprite name is the arena name plus " Portrait", so each arena needs a sprite
				// named that way.
				StagePortrait.spriteName=Game.BattleArena.Name+" Portrait";
			}
		}
		else
		{
			Game.BattleArena = Arena.Manager.GetArena(iVal);
			
			string txt = loc.Get(Game.BattleArena.Name);
			if (txt != StageName.text)
				StageName.text = txt;
				
			StagePortrait.spriteName=Game.BattleArena.Name+" Portrait";
		}
	}
	
	public virtual void RemoteSelect(string sVal)
	{
		Game.BattleArena = Arena.Manager.GetArena (int.Parse (sVal));
		
		string txt = loc.Get(Game.BattleArena.Name);
		if (txt != StageName.text)
			StageName.text = txt;

		StagePortrait.spriteName=Game.BattleArena.Name+" Portrait";
	}
	
	public virtual void OnStageGo()
	{
		Game.Manager.LoadLevel(Game.BattleArena.levelIndex);		
		Game.Manager.gameObject.SendMessage("Report","Stage Select_selected_"+Game.BattleArena.Name, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void RemoteGo ()
	{
		// Only this path destroys Character.Manager before loading; OnStageGo loads without doing
		// so.
		Destroy (Character.Manager);
		Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
	}
	
	
	public virtual void Main(){}
}
