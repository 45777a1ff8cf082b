/*
 * Moves the shop between a categories panel and its coins, aliens, items, missions and stats
 * panels. BackFunction holds the Escape action for the current panel. Each enter method points it
 * at the matching exit, and each exit points it back at OnExit, which loads level 1.
 * OldBackFunction keeps the previous action while a notice or a coin purchase is open, so it can
 * be restored.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class ShopController : MonoBehaviour{

    public GameObject CategoriesUI;
    public GameObject CoinsUI;
    public GameObject AliensUI;
    public GameObject ItemsUI;
    public GameObject MissionsUI;
    public GameObject StatsUI;
    public GameObject NoticeUI;

    private System.Action OldBackFunction;
    private System.Action BackFunction;
    private GameObject ActiveUI;

    public void Start(){
        BackFunction = OnExit;
    }
    public void Update() {
        if (BackFunction != null) {
            if (Input.GetKeyDown(KeyCode.Escape))
                BackFunction();
        }
    }

    public void OnNotice(GameObject go) {
        ActiveUI = go;
        NoticeUI.SetActiveRecursively(true);
        // OnCancel restores this saved action. OnYes instead fades from the panel that raised the
        // notice to the coins panel.
        OldBackFunction = BackFunction;
        BackFunction = OnCancel;
    }    
    public void OnYes() {
        NoticeUI.SetActiveRecursively(false);
        Game.Manager.FadeToObject(ActiveUI, CoinsUI);
        BackFunction = OnCoinsExit;
    }    
    public void OnCancel() {
        NoticeUI.SetActiveRecursively(false);
        BackFunction = OldBackFunction;
    }

    public void OnBuyCoins() {
        OldBackFunction = BackFunction;
        // Escape does nothing while a purchase runs. OnFinishBuyCoins restores the saved action.
        BackFunction = null;
    }
    public void OnFinishBuyCoins(){
        BackFunction = OldBackFunction;
    }

    public IEnumerator OnFreeCoins() {
        // Two Report messages go out half a second apart. DontRequireReceiver means no error is
        // raised when nothing handles them.
        Game.Manager.gameObject.SendMessage("Report", "offers", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(0.5f);
        Game.Manager.gameObject.SendMessage("Report", "offerwall", SendMessageOptions.DontRequireReceiver);
    }

    public void OnExit() {
        Game.Manager.LoadLevel(1);
    }

    public void OnAliens() {
        Game.Manager.FadeToObject(CategoriesUI, AliensUI);
        BackFunction = OnAliensExit;
    }
    public void OnAliensExit() {
        Game.Manager.FadeToObject(AliensUI, CategoriesUI);
        BackFunction = OnExit;
    }

    public void OnCoins() {
        Game.Manager.FadeToObject(CategoriesUI, CoinsUI);
        BackFunction = OnCoinsExit;
    }
    public void OnCoinsExit(){
        Game.Manager.FadeToObject(CoinsUI, CategoriesUI);
        BackFunction = OnExit;
    }

    public void OnItems(){
        Game.Manager.FadeToObject(CategoriesUI, ItemsUI);
        BackFunction = OnItemsExit;
    }
    public void OnItemsExit() {
        Game.Manager.FadeToObject(ItemsUI, CategoriesUI);
        BackFunction = OnExit;
    }

    public void OnMissions() {
        Game.Manager.FadeToObject(CategoriesUI, MissionsUI);
        BackFunction = OnMissionsExit;
    }
    public void OnMissionsExit() {
        Game.Manager.FadeToObject(MissionsUI, CategoriesUI);
        BackFunction = OnExit;
    }

    public void OnStats() {
        Game.Manager.FadeToObject(CategoriesUI, StatsUI);
        BackFunction = OnStatsExit;
    }
    public void OnStatsExit() {
        Game.Manager.FadeToObject(StatsUI, CategoriesUI);
        BackFunction = OnExit;
    }
}
