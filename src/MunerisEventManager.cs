/*
 * Handles purchase callbacks. Success and failure both re-enable the UI and broadcast
 * OnFinishBuyCoins under a scene object found by name. Success also sets the adsDisabled pref and
 * grants coins by package name, and credit callbacks add their amount as coins.
 */
using UnityEngine;

public class MunerisEventManager : MonoBehaviour
{
	public void onPurchaseSucceeded (string itemName)
	{
		Debug.Log( "Purchase succeeded: " + itemName );

		Game.Manager.EnableUI();
		GameObject.Find("HeroTime").BroadcastMessage("OnFinishBuyCoins");

        // The ads flag is set on every success, including item names that match no package and add
        // no coins.
        PlayerPrefs.SetInt("adsDisabled", 1);

		if(itemName == "package0")
			Game.Manager.AddCoins(3600);
		else if(itemName == "package1")
			Game.Manager.AddCoins(13500);
		else if(itemName == "package2")
			Game.Manager.AddCoins(30000);
		else if(itemName == "package3")
			Game.Manager.AddCoins(90000);
		else if(itemName == "package4")
			Game.Manager.AddCoins(360000);
	}
	
	public void onPurchaseFailed (string itemName)
	{
		Debug.Log("Purchase failed: " + itemName);

		Game.Manager.EnableUI();
		GameObject.Find("HeroTime").BroadcastMessage("OnFinishBuyCoins");
	}
	
	public void onCreditsReceived (long credits) {
		Game.Manager.AddCoins((int)credits);
	}
}
