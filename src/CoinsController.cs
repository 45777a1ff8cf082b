/*
 * Shows Game.Coins in a label every frame and starts buying a coin package chosen by index.
 */
using UnityEngine;

public class CoinsController : MonoBehaviour {
	
	public UILabel Coins;

	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
		Coins.text = Game.Coins + "";
		
	}
	
	public virtual void OnFadeTo() {
		
	}
	
	public virtual void GetCoins(int iVal) {
		// offline mode
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log("No internet connection");
			return;
		}
		
		// The UI is disabled and OnBuyCoins is broadcast to the HeroTime object before the
		// purchase message goes out.
		Game.Manager.DisableUI();
		
		GameObject.Find("HeroTime").BroadcastMessage("OnBuyCoins");

		Debug.Log("Purchasing");
		// Indices 0 to 4 send "package0" to "package4". Any other value sends nothing.
		switch(iVal) {
			case 0:
				Game.Manager.gameObject.SendMessage("Purchase", "package0", SendMessageOptions.DontRequireReceiver);
				Debug.Log("unity: package0");
				break;
			case 1:
				Game.Manager.gameObject.SendMessage("Purchase", "package1", SendMessageOptions.DontRequireReceiver);
				Debug.Log("unity: package1");
				break;
			case 2:
				Game.Manager.gameObject.SendMessage("Purchase", "package2", SendMessageOptions.DontRequireReceiver);
				Debug.Log("unity: package2");
				break;
			
			case 3:
				Game.Manager.gameObject.SendMessage("Purchase", "package3", SendMessageOptions.DontRequireReceiver);
				Debug.Log("unity: package3");
				break;
		
			case 4:
				Game.Manager.gameObject.SendMessage("Purchase", "package4", SendMessageOptions.DontRequireReceiver);
				Debug.Log("unity: package4");
				break;
		
			default:
				break;
		}
	}
}
