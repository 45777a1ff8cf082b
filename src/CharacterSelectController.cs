/*
 * Runs the character select screen. The player picks a main character and a tag partner, and in
 * multiplayer the opponent's stats arrive from the peer as a comma-separated string. OnSelect and
 * OnEnemySelect write each choice into the Game indices and into Game.Manager's P1, P1Sub, P2 and
 * backup slots. UpdatePanel then redraws both sides from Game.Manager, rebuilds the 3D portraits
 * and replays the slide-in tweens. SubCharacter, set by OnSub, decides whether a pick goes to the
 * main slot or the partner slot. In multiplayer, nothing is selected on enable until PingPong has
 * marked the remote side ready, and isReady blocks further picks.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

public class CharacterSelectController : MonoBehaviour {
	
	public UILabel P1Name;
	public UILabel P2Name;
	
	public UILabel P1Health;
	public UILabel P2Health;
	
	public UILabel P1Level;
	public UILabel P2Level;
	
	public UILabel P1Attack;
	public UILabel P2Attack;
	public UILabel P1Defense;
	public UILabel P2Defense;
	public UILabel P1Break;
	public UILabel P2Break;
	
	public UISprite P1Image;
	public UISprite P2Image;
	
	public TweenColor P1Fade;
	public TweenPosition P1SlideIn;
	
	public TweenColor P2Fade;
	public TweenPosition P2SlideIn;
	
	CharacterSheet P1;
	CharacterSheet P2;
	
	//Locked Character
	public GameObject PopupUI;
	
	//Multiplayer Ready
	private bool isRemoteReady = false;	
	/// <summary>
	/// While true in multiplayer, OnSelect ignores picks. OnEnable clears it.
	/// </summary>
	public bool isReady = false;
	
	private Localization loc;
	/// <summary>
	/// The two prefix keys are replaced by their localized text in OnLocalize.
	/// </summary>
	public string LevelPrefix = "Level";
	public string HealthPrefix = "Health";
	


	
	// Use this for initialization
	public virtual void Start () {
	}
	
	public virtual void OnEnable() {
		if(Localization.instance != null) OnLocalize(Localization.instance);
		// Fixed defaults for both slots are written before any pick, so the panel always has
		// records to read.
		Game.P1SubIndex = 3;
		Game.Manager.P1Sub = Character.Manager.GetCharacter(3);
		
		Game.P1Index = 0;
		Game.Manager.P1 = Character.Manager.GetCharacter(0);
		// In multiplayer, the panel is drawn here only if the peer has already pinged. Otherwise
		// PingPong makes the first selection later.
		if(Game.Mode == GameModes.Multiplayer) {
			if(isRemoteReady) {
				OnSelect(0);
				UpdatePanel();
			}
			isReady = false;
		}
		else {
			OnSelect(0);
			// Runs after OnSelect(0). If the default partner has an empty name, character 0 is
			// used instead.
			if(string.IsNullOrEmpty(Game.Manager.P1Sub.Name)) Game.Manager.P1Sub = Character.Manager.GetCharacter(0);
			UpdatePanel();
		}
		if(PopupUI) PopupUI.SetActiveRecursively(false);
	
	}
	
    public virtual void OnLocalize(Localization locale) {
        if (locale) loc = locale;
	
		//localize font? iPhone bigger font?
	 	string fontName = loc.Get("DlgFont");
		// Uses the same font rule as the lookup key check: one loaded font is given to all six
		// name, health and level labels.
		if(fontName != "DlgFont" && P1Health.font.name != fontName) {
      		GameObject fontSwap = (GameObject)Resources.Load(System.String.Concat("Fonts/", fontName));
       		P1Health.font = (UIFont)fontSwap.GetComponent(typeof(UIFont));  
			P2Health.font = (UIFont)fontSwap.GetComponent(typeof(UIFont));  

       		P1Level.font = (UIFont)fontSwap.GetComponent(typeof(UIFont));  
			P2Level.font = (UIFont)fontSwap.GetComponent(typeof(UIFont)); 
			
			P1Name.font = (UIFont)fontSwap.GetComponent(typeof(UIFont)); 
			P2Name.font = (UIFont)fontSwap.GetComponent(typeof(UIFont));   			
		}

		// A lookup that returns its own key leaves the prefix unchanged.
		string healthStr = loc.Get(HealthPrefix);
        if (healthStr != HealthPrefix) HealthPrefix = healthStr;
     
        string levelStr = loc.Get(LevelPrefix);
        if (levelStr != LevelPrefix) LevelPrefix = levelStr;  
	}	

	// Update is called once per frame
	public virtual void Update () {
	}
	
	// Ping Pong is called because multiplayer
	public virtual void PingPong() {
		// Only the first ping selects. Later pings do nothing.
		if(!isRemoteReady) {
			isRemoteReady = true;
			OnSelect(0);
		}
	}

	public virtual void UpdatePanel() {
		// Decides whether the left side shows the partner record or the main record.
		bool isSub = SubCharacter;
		P1 = Game.Manager.P1;
		P2 = Game.Manager.P2;
		
		string nameStr = loc.Get(isSub ? Game.Manager.P1Sub.Name : P1.Name);
		if(nameStr != P1Name.text) P1Name.text = nameStr; 
		
	    // The opponent is labelled by its AltName, not its Name.
	    string altNamestr = loc.Get(P2.AltName);
		if(altNamestr != P2Name.text) P2Name.text = altNamestr; 

		P1Health.text = isSub ? Game.Manager.P1Sub.Health.ToString() : P1.Health.ToString();
		P1Level.text = isSub ? Game.Manager.P1Sub.Level.ToString() : P1.Level.ToString();
		
		P1Attack.text = isSub ? Game.Manager.P1Sub.Attack.ToString() : P1.Attack.ToString();
		P1Defense.text = isSub ? Game.Manager.P1Sub.Defense.ToString() : P1.Defense.ToString();	
		P1Break.text =  isSub ? Game.Manager.P1Sub.Throw.ToString() : P1.Throw.ToString();	
		
		// The sprite name is the shown record's Name followed by " Portrait".
		P1Image.spriteName = (isSub ? Game.Manager.P1Sub.Name.ToString() : P1.Name) + " Portrait";
		
		
		// The previous portrait is destroyed first, so each redraw leaves one portrait per holder.
		if(p1character3dPortrait) {
			Destroy(p1character3dPortrait);
		}
		
		GameObject p1Prefab = (GameObject)Resources.Load("CharacterPortrait/" + (isSub ? Game.Manager.P1Sub.Name : Game.Manager.P1.Name) + " Portrait", typeof(GameObject));
		p1character3dPortrait = (GameObject)Instantiate(p1Prefab);
		p1character3dPortrait.transform.parent = p1character3dHolder.transform;
		// The player's portrait takes p1Rot's rotation. The opponent's portrait keeps its prefab
		// rotation.
		p1character3dPortrait.transform.localPosition = Vector3.zero;		p1character3dPortrait.transform.eulerAngles = p1Rot.eulerAngles;

		
		P1SlideIn.Play(true);
	
		P2Health.text = P2.Health.ToString();
		P2Level.text = P2.Level.ToString();
		
		P2Attack.text = P2.Attack.ToString();
		P2Defense.text = P2.Defense.ToString();	
		P2Break.text = P2.Throw.ToString();	
		P2Image.spriteName = P2.Name + " Portrait";
		
		if(p2character3dPortrait) {
			Destroy(p2character3dPortrait);
		}
		
		GameObject p2Prefab = (GameObject)Resources.Load("CharacterPortrait/" + Game.Manager.P2.Name + " Portrait", typeof(GameObject));
		p2character3dPortrait = (GameObject)Instantiate(p2Prefab);
		// The tag marks the opponent's portrait object.
		p2character3dPortrait.tag = "P2";
		p2character3dPortrait.transform.parent = p2character3dHolder.transform;
		p2character3dPortrait.transform.localPosition = Vector3.zero;
		
		P2SlideIn.Play(true);
	}
	
	public virtual void OnSelect(int iVal) {
		var isSub = SubCharacter;

		// Once ready in multiplayer, picks are ignored.
		if(Game.Mode == GameModes.Multiplayer && isReady) return;
		// The slide-in is reset only when the pick differs from the index already held by the
		// target slot. Picking 4 while 2 is held resets it, and picking 2 again does not.
		if(isSub) {
			if(Game.P1SubIndex != iVal) P1SlideIn.Reset();
			} else if (Game.P1Index != iVal) {
			P1SlideIn.Reset();
		}
			
		if(isSub) {
			Game.P1SubIndex = iVal;
			Game.Manager.P1Sub = Character.Manager.GetCharacter(iVal);
			// The backup slot gets its own GetCharacter result for the same index.
			Game.Manager.backUpP1Sub = Character.Manager.GetCharacter(iVal);
		}
		else {
			Game.P1Index = iVal;
			Game.Manager.P1 = Character.Manager.GetCharacter(iVal);
			Game.Manager.backUpP1 = Character.Manager.GetCharacter(iVal);
		}
		// In survival, a new enemy is assigned before the redraw so the panel shows it.
		if(Game.Mode == GameModes.Survival) Survival.Manager.AssignEnemy();
		UpdatePanel();
		
		// The callout clip is loaded from Audio/Callouts/<Name> and played only if it exists.
		AudioClip Talk = (AudioClip)Resources.Load("Audio/Callouts/" + (isSub ? Game.Manager.P1Sub.Name : Game.Manager.P1.Name));
		if(Talk) Audio.PlaySound(Talk, false);			
		
		//analytics
		Game.Manager.gameObject.SendMessage("Report", "Character Select_selected_" + (isSub ? Game.Manager.P1Sub.Name : Game.Manager.P1.Name), SendMessageOptions.DontRequireReceiver);	
	}
	
	public virtual void OnEnemySelect(string sVal) {
		// Expects six comma-separated fields: level, health, attack, defense, throw, character
		// index. "5,120,10.5,8,3,2" builds character 2 at level 5 with health 120, attack 10.5,
		// defense 8 and throw 3.
		string[] sStats = sVal.Split(","[0]);
		int charIndex = UnityBuiltins.parseInt(sStats[5]);
		int basicLvl = UnityBuiltins.parseInt(sStats[0]);
		Game.P2Index = charIndex;
		// The character is generated at the sent level, and then the sent stats overwrite the
		// generated ones.
		Game.Manager.P2 = Character.Manager.Characters[charIndex].GenerateCharacter(basicLvl, basicLvl);
		Game.Manager.P2.Health = UnityBuiltins.parseInt(sStats[1]);
		Game.Manager.P2.Attack = UnityBuiltins.parseFloat(sStats[2]);
		Game.Manager.P2.Defense = UnityBuiltins.parseFloat(sStats[3]);
		Game.Manager.P2.Throw = UnityBuiltins.parseFloat(sStats[4]);
		// The battle needs P2's tag partner, which the peer does not send: made as the other modes make it.
		Game.Manager.P2Sub = Character.Manager.GenerateCharacter(basicLvl, basicLvl, new int[] { 11, 13, 14 });
		// Resetting both tweens lets the new opponent animate in again when UpdatePanel plays
		// them.
		P2Fade.Reset();
		P2SlideIn.Reset();
		UpdatePanel();
		
		//analytics
		Game.Manager.gameObject.SendMessage("Report", "Enemy Select_selected_" + Game.Manager.P2.Name, SendMessageOptions.DontRequireReceiver);
	}		
	
	public virtual void OnConfirm() {
	}
	
	public virtual void OnEnemyConfirm() {
	}
	
	public virtual void OnP1Animate() {
		P1Fade.Reset();
		P1SlideIn.Reset();
	}
	
	public virtual void OnLocked() {
		PopupUI.SetActiveRecursively(true);
	}
	
	public virtual void OnUnlock() {
		// Loads scene 10 first, then hides the locked-character popup.
		Game.Manager.LoadLevel(10);
		PopupUI.SetActiveRecursively(false);
	}
	
	public virtual void OnCancel() {
		PopupUI.SetActiveRecursively(false);
	}
	
	public virtual void OnSub(int i) {
	
		// 0 switches picks to the partner slot. Any other value switches them to the main slot.
		SubCharacter = i == 0;
	
		
		// If the partner has no name yet, character 0 is picked into the slot just chosen.
		if(string.IsNullOrEmpty(Game.Manager.P1Sub.Name)) OnSelect(0);
		
		UpdatePanel();
	}
	
	/// <summary>
	/// False by default, so picks go to the main slot until OnSub(0) is called.
	/// </summary>
	bool SubCharacter;
	
	public GameObject p1character3dHolder;
	
	public GameObject p1character3dPortrait;
	public Transform p1Rot;

	public GameObject p2character3dHolder;
	
	public GameObject p2character3dPortrait;
	public Transform p2Rot;
}
