/*
 * Shows this object and its children only when Game.Mode equals the configured mode, checked each
 * time the object is enabled.
 */
using UnityEngine;
 
public class ToggleOnStartup : MonoBehaviour{
    public GameModes mode;
    
    public void OnEnable(){
        gameObject.SetActiveRecursively(Game.Mode == mode);
    }
}
