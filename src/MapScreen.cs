/*
 * Shows the map picked by Game.MapState and switches between it and the character-select panel.
 * Awake instantiates the map prefab from Resources. BackFunction holds what Escape should do: it
 * is set to return from character select, and cleared once back on the map or when the battle
 * level loads.
 */
using UnityEngine;
 
public class MapScreen : MonoBehaviour {
    public GameObject CharacterSelectUI;
    public string[] Maps;
    private GameObject MapUI;
    private System.Action BackFunction;
    
    public void Awake()
    {
        // The integer value of MapState indexes Maps, so every state needs a matching prefab name
        // in that array.
        var MapLoader = Resources.Load("Maps/" + Maps[(int)Game.MapState]) as GameObject;
        MapUI = Instantiate(MapLoader, Vector3.zero, Quaternion.identity) as GameObject;
    }
    
    public void Start()
    {
        BackFunction = null;
    }
    
    public void OnCharacterSelect()
    {
        Game.Manager.FadeToObject(MapUI, CharacterSelectUI);
        BackFunction = OnCharacterBack;
    }
    
    public void OnCharacterBack()
    {
        Game.Manager.FadeToObject(CharacterSelectUI, MapUI);
        BackFunction = null;
    }
    
    public void OnCharacterGo()
    {
        Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
        BackFunction = null;
    }
    
    public void Update(){
        // While BackFunction is null, Escape does nothing on this screen.
        if((BackFunction != null) && Input.GetKeyDown(KeyCode.Escape)){
            BackFunction();
        }
    }
}
