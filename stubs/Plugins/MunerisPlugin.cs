// Stand-in for the Muneris ad, billing and analytics plug-in (not its code): the component on
// Game's object that receives the game's Report and Purchase messages. It prints each report.
// Billing is not rebuilt: every purchase is answered unpaid (onPurchaseFailed to Game's object);
// only a test's own call may set answerPaid. Nothing here grants coins.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MunerisPlugin : MonoBehaviour
{
	public List<string> reports = new List<string>();
	public bool answerPaid;
	public float answerDelay = 1f;

	public void Report(string line)
	{
		reports.Add(line);
		Host.Out.WriteLine("[plug-in] Report: " + line);
	}

	public IEnumerator Purchase(string productId)
	{
		Host.Out.WriteLine("[plug-in] Purchase: " + productId);
		yield return new WaitForSeconds(answerDelay);
		gameObject.SendMessage(answerPaid ? "onPurchaseSucceeded" : "onPurchaseFailed", productId);
	}
}
