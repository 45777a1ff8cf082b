/*
 * Shows the player's character sheet after a battle and leaves for the next scene when the player
 * exits. The sheet holds stats, a type icon, a 3D portrait and a coin counter that counts up the
 * battle's reward. OnEnable runs before Start, so it works out the reward and sets loc through
 * OnLocalize before Start fills the labels from Game.Manager.P1. Update plays the coin count-up
 * through ValueTweener until OnExit clears Tweening, loads the scene for the current mode and
 * hands the reward to Game.Manager.AddCoins. OnUpgrade and OnBack switch between the details and
 * upgrades panels, and OnBack redraws the stats.
 */
using UnityEngine;

using Boo.Lang;

public class CharacterPanel : MonoBehaviour {
	
	public UILabel P1Name;
	public UILabel P1Health;
	public UILabel P1Level;
	public UILabel P1Coin;
	public UILabel P1Attack;
	public UILabel P1Defense;
	public UILabel P1Break;
	public UISprite P1Image;
	public UISprite P1Type;
	public UISlider P1AttackProgress;
	public UISlider P1DefenseProgress;
	public UISlider P1BreakProgress;
	/// <summary>
	/// Its Value scales AddedCoins in the coin label while Tweening is true.
	/// </summary>
	public TweenValue ValueTweener;
	public GameObject DetailsUI;
	public GameObject UpgradesUI;
	public GameObject LevelupUI;
	CharacterSheet P1;
	/// <summary>
	/// Starts true, so the coin label counts up from Game.Coins. OnExit sets it false, and from
	/// then on the label shows Game.Coins alone.
	/// </summary>
	bool Tweening = true;
	int AddedCoins;
    Localization loc;
	/// <summary>
	/// Set to OnExit in Start; Update calls it when Escape is pressed.
	/// </summary>
	System.Action BackFunction;
	/// <summary>
	/// Two decimals, so an experience value of 45.5 shows as "45.50".
	/// </summary>
	string display = "{0:0.00}";
	
	
	public virtual void OnEnable() {
		// Start reads loc, so the locale has to be taken here, because Unity runs OnEnable before
		// Start.
		if(Localization.instance != null) OnLocalize(Localization.instance);
		if(UpgradesUI) UpgradesUI.SetActiveRecursively(false);
		// The level-up panel is shown only when the battle gained a level.
		LevelupUI.SetActiveRecursively(BattleController.Manager.levelGained);
		// A win pays the full CoinsGained and a loss pays half, truncated toward zero: 25 coins on
		// a loss gives (int)12.5 = 12.
		AddedCoins = (int)(Game.CoinsGained * (BattleController.HasWon ? 1 : 0.5f));
	}
	
    public virtual void OnLocalize(Localization locale) {
        // Only a locale that tests true replaces loc; otherwise the earlier one is kept.
        if (locale) loc = locale;
	
		//localize font? iPhone bigger font?
	 	string fontName = loc.Get("DlgFont");
		// A lookup that returns "DlgFont" itself counts as no font for this language. The font
		// under Resources/Fonts is loaded only when its name differs from the current one, so
		// localizing again does not reload it.
		if(fontName != "DlgFont" && P1Name.font.name != fontName) {
      		GameObject fontSwap = (GameObject)Resources.Load(System.String.Concat("Fonts/", fontName));
       		P1Name.font = (UIFont)fontSwap.GetComponent(typeof(UIFont));  
		}
	}	
	
	// Use this for initialization
	public virtual void Start () {
		BackFunction = OnExit;
		P1 = Game.Manager.P1;
		
		//local name
		string nameStr = loc.Get(P1.Name);
		if(nameStr != P1Name.text) P1Name.text = nameStr;
			
		//stats = string
		P1Health.text = P1.Health.ToString();
		P1Level.text = P1.Level.ToString();
		
		// Shows the stat followed by its experience, for example Attack 12 with AttackExp 45.5
		// gives "12 | 45.50%".
		P1Attack.text = P1.Attack.ToString()+" | "+string.Format(display, P1.AttackExp)+"%";
		P1Defense.text = P1.Defense.ToString()+" | "+string.Format(display, P1.DefenseExp)+"%";
		P1Break.text = P1.Throw.ToString()+" | "+string.Format(display, P1.ThrowExp)+"%";
		
		//type = image
		switch(P1.Type) {
			case CharacterType.Power:
				P1Type.spriteName = "PowerType";
				break;
			case CharacterType.Defense:
				P1Type.spriteName = "DefenseType";
				break;
			case CharacterType.Speed:
				P1Type.spriteName = "SpeedType";
				break;
			default:
				break;
		}
		
		//load character 3d portrait
		GameObject character3dPrefab = (GameObject)Resources.Load("CharacterPortrait/" + P1.Name + " Portrait", typeof(GameObject));
		character3dPortrait = (GameObject)Instantiate(character3dPrefab);
		character3dPortrait.transform.parent = character3dHolder.transform;
		character3dPortrait.transform.localPosition = Vector3.zero;
		
	}
	
	public GameObject character3dHolder;
	public GameObject character3dPortrait;
	
	// Update is called once per frame
	public virtual void Update () {
		// While tweening, with Coins 100, AddedCoins 20 and a tween Value of 0.5, the label shows
		// 110.
		if(!Tweening) P1Coin.text = Mathf.RoundToInt(Game.Coins) + "";
		else P1Coin.text = Mathf.RoundToInt(Game.Coins + (AddedCoins * ValueTweener.Value)) + "";
		if(Input.GetKeyDown(KeyCode.Escape)) BackFunction();
	}
	
	public virtual void OnExit() {

		// Once a fade or load is under way, another Exit or Escape would pay the coins again.
		if (Game.Manager.isFading || Game.Manager.isLoading) return;
		// Clearing Tweening stops the label from adding AddedCoins on top of Game.Coins after the
		// coins are paid.
		if(Tweening) Tweening = false;
		var gameMode = Game.Mode;
	
		if(gameMode == GameModes.Story) {
			// Only a won story battle reports the mission and runs the campaign actions. The
			// report reads FINISH_MISSION[mission][opponent], and the opponent name comes from the
			// node's P2PresetIndex.
			if(BattleController.HasWon) {
				Game.Manager.gameObject.SendMessage("Report", "FINISH_MISSION[" + Campaign.CurrentMission.Name + "]["+Character.Manager.Characters[Campaign.CurrentNode.P2PresetIndex].Name+"]", SendMessageOptions.DontRequireReceiver);
				Campaign.ProcessActions();
			}
			Game.Manager.LoadLevel(1);	
			Game.Manager.gameObject.SendMessage("Report", "story", SendMessageOptions.DontRequireReceiver);
		}
		else if(gameMode == GameModes.Arcade) {

			// The empty catch lets the level load below run even if the report throws.
			try {
				Game.Manager.gameObject.SendMessage("Report", "arcade", SendMessageOptions.DontRequireReceiver);
			} catch(System.Exception) {
			}
			
			Game.Manager.LoadLevel(4);	
		}
		else if(gameMode == GameModes.Survival) {

			try {
				Game.Manager.gameObject.SendMessage("Report", "survival", SendMessageOptions.DontRequireReceiver);
			} catch(System.Exception) {
			}
			Game.Manager.LoadLevel(18);
		}
		else if(gameMode == GameModes.Multiplayer) {
			// Multiplayer loads its scene without sending a report. A mode matched by no branch
			// loads nothing, but it still gets the coins.
			Game.Manager.LoadLevel(5);
		}
		
		// Coins are added after the level load is requested, so the gain or loss applies whichever
		// mode branch ran.
		Game.Manager.AddCoins(AddedCoins); // coin gain or loss
	}
	
	public virtual void OnUpgrade() {
		// Fades out the first object and fades in the second.
		Game.Manager.FadeToObject(DetailsUI, UpgradesUI);
	}
	
	public virtual void OnBack() {
		Game.Manager.FadeToObject(UpgradesUI, DetailsUI);
		
		//Reeevaluate
		P1Health.text = P1.Health.ToString();
		P1Level.text = P1.Level.ToString();
	
		P1Attack.text = P1.Attack.ToString()+" | "+string.Format(display, P1.AttackExp)+"%";
		P1Defense.text = P1.Defense.ToString()+" | "+string.Format(display, P1.DefenseExp)+"%";
		P1Break.text = P1.Throw.ToString()+" | "+string.Format(display, P1.ThrowExp)+"%";
	}
}
