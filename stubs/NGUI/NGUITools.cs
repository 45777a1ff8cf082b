// Stand-in for NGUI 2.x's NGUITools (not NGUI's code): Broadcast sends a message, with or
// without a value, to every active GameObject (missing receivers are fine).
using UnityEngine;

public static class NGUITools
{
	public static void Broadcast(string funcName)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	public static void Broadcast(string funcName, object param)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}
