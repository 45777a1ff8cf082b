/*
 * Character browser that loads one character at a time into Game.P1 and Game.P1Index. It shows the
 * character's localized name, stats, type icon and lock panel, plays a spoken callout and
 * instantiates a 3D portrait. Next and Back cycle the index through 0 to 7. The details and
 * upgrade panels are swapped by fading, and BackFunction tracks what Escape does: OnBack while on
 * details, OnStats while on upgrades.
 */
using UnityEngine;

[System.Serializable]
public class UltimatrixController : MonoBehaviour
{
	public new GameObject DetailsUI;
	public new GameObject UpgradesUI;
	
	public new UILabel Level, Health, Name, Attack, Defense, Break;
	public new UISprite Portrait, Type;
	
	private Localization loc;
	
	private System.Action BackFunction;
	
	public new int charIndex=0;
	
	public new GameObject returnButton;
	public new GameObject BackButton;
	public new GameObject NextButton;
	
	public new GameObject lockedPanel;	
	
	public new GameObject character3dHolder;
	public new GameObject character3dPortrait;
	
	// Load next character and cycle back to the begining.
    public virtual void Next()
    {
        // Wraps forward, so from 7 the next index is 0, giving eight characters in the cycle.
        if ( charIndex ==7)
       {
            charIndex = 0;
        }
        else
       {
            charIndex += 1;
       }
        OnCharacterSelect(charIndex);
    }
    // Load previous character and cycle back to the end.
	public virtual void Back()
    {
        // Wraps backward, so from 0 the previous index is 7.
        if ( charIndex ==0)
       {
            charIndex = 7;
        }
        else
       {
            charIndex -= 1;
       }
        OnCharacterSelect(charIndex);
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
		if (LocFont != "DlgFont" && Name.font.name != LocFont)
		{
			// Assign the font
			GameObject go = (GameObject)Resources.Load("Fonts/" + LocFont);
			Name.font = go.GetComponent(typeof(UIFont)) as UIFont;
		}
	}
	public virtual void Start ()
	{
		BackFunction = OnBack;
		OnCharacterSelect(0);
	}
	
	public virtual void Update ()
	{
		
		if (Input.GetKeyDown(KeyCode.Escape))
			BackFunction();
	}
	
	public virtual void OnCharacterSelect (int iVal)
	{
		// fade over to details UI if initializeing this.
		if (!DetailsUI.active)
				Game.Manager.FadeToObject(UpgradesUI, DetailsUI);
				
		Game.P1Index=iVal;
		Game.Manager.P1 = Character.Manager.GetCharacter (iVal);
		
		string txt = loc.Get(Game.Manager.P1.Name);
		if (txt != Name.text)
			Name.text = txt;
		
		Level.text = Game.Manager.P1.Level.ToString();
		Health.text = Game.Manager.P1.Health.ToString();	
		Attack.text = Game.Manager.P1.Attack.ToString();
		Defense.text = Game.Manager.P1.Defense.ToString();	
		Break.text = Game.Manager.P1.Throw.ToString();
		
		// A callout clip is looked up by character name under Audio/Callouts and played only if
		// one exists.
		AudioClip CharacterCall = (AudioClip)Resources.Load("Audio/Callouts/"+Game.Manager.P1.Name);		
		if (CharacterCall)
			Audio.PlaySound(CharacterCall, false);
		
		// Types other than these three leave the previous icon in place.
		switch(Game.Manager.P1.Type)
		{
		case CharacterType.Power:
			Type.spriteName="PowerType";
			break;
		case CharacterType.Defense:
			Type.spriteName="DefenseType";
			break;
		case CharacterType.Speed:
			Type.spriteName="SpeedType";
			break;
		}
		
		if (!Game.Manager.P1.Unlocked)
			lockedPanel.SetActive(true);
		
		else
			lockedPanel.SetActive(false);
		
		
		
		// The previous portrait is destroyed before a new one is made, so only one sits under the
		// holder at a time. The prefab is found by the character name plus " Portrait".
		if (character3dPortrait)
			Destroy(character3dPortrait);
			
		GameObject myChar = (GameObject)Resources.Load("CharacterPortrait/" + Game.Manager.P1.Name + " Portrait", typeof(GameObject));
		character3dPortrait = (GameObject)Instantiate(myChar);
		character3dPortrait.transform.parent = character3dHolder.transform;
		character3dPortrait.transform.localPosition = Vector3.zero;
			
			
		Game.Manager.gameObject.SendMessage("Report","Ultimatrix_selected_"+Game.Manager.P1.Name, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnUpgrade ()
	{
		// From here Escape calls OnStats, which returns to details and restores OnBack.
		BackFunction = OnStats;
		Game.Manager.FadeToObject(DetailsUI,UpgradesUI);
		BackButton.SetActive(false);
		NextButton.SetActive(false);
		returnButton.SetActive(false);
	}
	
	public virtual void OnBack ()
	{
		Game.Manager.LoadLevel(1);
	}
	
	public virtual void OnStats ()
	{
		// Stats are read again from Game.Manager.P1, so the details panel shows its values as they
		// stand after the upgrade screen.
		string txt = loc.Get(Game.Manager.P1.Name);
		if (txt != Name.text)
			Name.text = txt;
		
		Level.text = Game.Manager.P1.Level.ToString();
		Health.text = Game.Manager.P1.Health.ToString();	
		Attack.text = Game.Manager.P1.Attack.ToString();
		Defense.text = Game.Manager.P1.Defense.ToString();	
		Break.text = Game.Manager.P1.Throw.ToString();
		
		Game.Manager.FadeToObject(UpgradesUI,DetailsUI);
		BackButton.SetActive(true);
		NextButton.SetActive(true);
		returnButton.SetActive(true);
		BackFunction = OnBack;
	}
	
	public virtual void Main(){}
}
