/*
 * Handles buttons on a home screen: each handler cross-fades between the home panel and the item
 * or alien list panel through Game.Manager.FadeToObject, and OnExit loads level 1.
 */
using UnityEngine;

[System.Serializable]
public class BensHomeController : MonoBehaviour {
	
	public GameObject ItemList;
	public GameObject AlienList;
	public GameObject BenHome;
        public virtual void Start () {
	}
	
	public virtual void Update () {
	
	}
	
	public virtual void HomeToItemsList(){
		Game.Manager.FadeToObject(BenHome, ItemList);
		// Opening the item list also makes the character at index 0 the first player.
		Game.Manager.P1 = Character.Manager.GetCharacter(0);
	}
	public virtual void HomeToAlienList(){
		Game.Manager.FadeToObject(BenHome, AlienList);	
	}
	public virtual void AlienListBack(){
		Game.Manager.FadeToObject(AlienList, BenHome);
	}
	
	public virtual void ItemListBack(){
		Game.Manager.FadeToObject(ItemList, BenHome);
	}
	
	public virtual void OnExit(){
		Game.Manager.LoadLevel(1);	
	}
}
