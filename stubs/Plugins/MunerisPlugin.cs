// Stand-in for the Muneris ad, billing and analytics plug-in (not its code): the component on
// Game's object that receives the game's Report and Purchase messages. It prints each report.
// Billing is not rebuilt: every purchase is answered unpaid (onPurchaseFailed to Game's object) a
// second later. Nothing here grants coins.
using System.Collections;
using UnityEngine;

public class MunerisPlugin : MonoBehaviour
{
	public void Report(string line)
	{
		Host.Out.WriteLine("[plug-in] Report: " + line);
	}

	public IEnumerator Purchase(string productId)
	{
		Host.Out.WriteLine("[plug-in] Purchase: " + productId);
		yield return new WaitForSeconds(1f);
		gameObject.SendMessage("onPurchaseFailed", productId);
	}
}
