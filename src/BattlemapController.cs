/*
 * Sends the player to level 9 when Escape is pressed, through the overridable OnBack.
 */
using UnityEngine;

[System.Serializable]
public class BattlemapController : MonoBehaviour {

	public virtual void Update(){
		if (Input.GetKeyDown(KeyCode.Escape)) OnBack();
	}

	public virtual void OnBack(){
		Game.Manager.LoadLevel(9);
	}
}
