/*
 * Spawns at the origin the prefab under Resources/Dialogues named by the Dialogues entry at index
 * Game.DialogueState.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;

[Serializable]
public class DialogueManager : MonoBehaviour
{
	public String[] Dialogues;
	
	public virtual void Awake()
	{
		var Dialogue = (GameObject)Resources.Load("Dialogues/" + Dialogues[(int)Game.DialogueState]);
		Instantiate(Dialogue, Vector3.zero, Quaternion.identity);
	}
	
	public virtual void Main(){}
}
