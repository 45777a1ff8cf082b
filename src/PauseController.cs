/*
 * Runs the pause menu, moving between the item, options and buy panels through
 * Game.Manager.FadeToObject. BackFunction holds what Escape should do on the current panel and
 * Update calls it, so each navigation method points it at the way back. The volume sliders write
 * straight to Audio, and the support and more-apps buttons send a Report message to the game
 * manager.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PauseController : MonoBehaviour{
    public GameObject ItemUI;
    public GameObject OptionsUI;
    public GameObject BuyUI;
    private System.Action BackFunction;

    public void OnEnable(){
        ItemUI.SetActiveRecursively(true);
        OptionsUI.SetActiveRecursively(false);
        BuyUI.SetActiveRecursively(false);
        // Every time the menu appears it starts on the item panel, with Escape resuming the game.
        BackFunction = OnResumeGame;
    }
    public void OnStart(){
        gameObject.SetActiveRecursively(false);
        BackFunction = OnResumeGame;
    }
    public void OnExit(){
        Game.MapState = MapStates.WorldMap;
        Game.Manager.LoadLevel(1);
    }
    public void OnResumeGame(){
        GameObject.Find("Battle UI").BroadcastMessage("OnResume");
        // Clearing BackFunction keeps Escape from resuming again until OnEnable sets it.
        BackFunction = null;
    }
    public void OnOptions(){
        Game.Manager.FadeToObject(ItemUI,OptionsUI);
        BackFunction = OnOptionExit;
        // The version appears only after a 0.4 second delay. OnOptionExit stops the pending
        // coroutine and hides the version.
        StartCoroutine("DisplayVersion");
    }
    public void OnItems(){
        // The same way back to the items as the options' Back.
        OnOptionExit();
    }
    public void OnItemsGetMore(){
        Game.Manager.FadeToObject(ItemUI, BuyUI);
        BackFunction = OnItemsExit;
    }
    public void OnOptionsGetMore(){
        Game.Manager.FadeToObject(OptionsUI, BuyUI);
        // Back from the buy panel always leads to the item panel, even when the buy panel was
        // opened from options.
        BackFunction = OnItemsExit;
        Game.Manager.DisplayVersion = false;
    }
    public void OnMusicUpdate(float fVal){
        Audio.musicVolume = fVal;
    }
    public void OnSoundUpdate(float fVal){
        Audio.soundVolume = fVal;
    }
    public void OnItemsExit(){
        Game.Manager.FadeToObject(BuyUI, ItemUI);
        BackFunction = OnResumeGame;
    }
    public void OnOptionExit(){
        Game.Manager.FadeToObject(OptionsUI, ItemUI);
        BackFunction = OnResumeGame;
        StopCoroutine("DisplayVersion");
        Game.Manager.DisplayVersion = false;
    }
    public void Update() {
        if (BackFunction != null) {
            if (Input.GetKeyDown(KeyCode.Escape))
                BackFunction();
        }
    }
    public void OnSupport(){
        // With no network reachability, support only logs and returns without reporting.
        if(Application.internetReachability == NetworkReachability.NotReachable){
            Debug.Log("no internet connection");
            return;
        }
        Game.Manager.gameObject.SendMessage("Report", "customersupport", SendMessageOptions.DontRequireReceiver);
    }
    public void OnMoreApps(){
        Game.Manager.gameObject.SendMessage("Report", "moreapps", SendMessageOptions.DontRequireReceiver);
    }
    public IEnumerator DisplayVersion(){
        yield return new WaitForSeconds(0.4f);
        Game.Manager.DisplayVersion = true;
    }
}
