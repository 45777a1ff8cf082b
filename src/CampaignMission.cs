/*
 * Shows one campaign mission entry and starts that mission when it is selected. OnEnable and
 * OnLocalize give the go-button label the font that the current localization names. Start sets the
 * button's text, check mark and sprite from the Locked and Finished flags. OnSelectMission copies
 * this entry's map and dialogue states into the static Game fields and then loads the level, or
 * broadcasts a popup message when the mission is locked.
 */
using UnityEngine;
 
public class CampaignMission : MonoBehaviour{
    public UILabel MissionID;
    public UILabel Name;
    public UILabel Setting;
    public UISprite Boss;
    public MapStates MapState;
    public DialogueStates DialogueState;
    public bool Locked;
    public bool Finished;
    public UILabel GoText;
    public GameObject Check;
    public UISprite GOButtonSprite;
    
    private Localization loc;
    
    public void OnEnable () {
        if(Localization.instance != null)
            OnLocalize(Localization.instance);
    }
    
    public void OnLocalize(Localization locale)
    {
        // The passed locale replaces the cached one only when it tests true; otherwise the one
        // cached earlier is used.
        if(locale)
            loc = locale;
        
        string FontName = loc.Get("Font");
        // A result equal to the key itself is treated as no font entry, so the label keeps its
        // font; a prefab is loaded only when the named font differs from the current one.
        if(FontName != "Font")
        {
            if(GoText.font.name != FontName)
            {
                GameObject fontPrefab = Resources.Load("Fonts/" + FontName) as GameObject;
                GoText.font = fontPrefab.GetComponent(typeof(UIFont)) as UIFont;
            }
        }
    }
    
    public void Start(){
        if(Locked) GoText.text = string.Empty;
        if(Finished) GoText.text = string.Empty;
        Check.SetActiveRecursively(Finished);
        GOButtonSprite.spriteName = (!Locked)? "btn_green2" : "btn_grayllocked";
        GOButtonSprite.MakePixelPerfect();
    }
    
    public void Update(){}
    public void OnSelectMission(){
        if(!Locked)
        {
            // MapScreen.Awake reads Game.MapState to pick its map prefab, so both states are set
            // before the level loads.
            Game.DialogueState = DialogueState;
            Game.MapState = MapState;
            Game.Manager.LoadLevel(11);
        }
        else
            NGUITools.Broadcast("LoadPopup");
    }
}
