/*
 * Holds one card's ids, action, tween and sprite references, orders cards by id and shows or hides
 * a cover object over the card.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Card : MonoBehaviour, IComparable<Card> {

	public int id;
	public int currentID;
	public ActionTypes action;
	
	public TweenPosition tweenPos;
	public TweenRotation tweenRot;
	
	public UISprite slotSprite;
	public UISprite cover;
	
	public string spriteName;
	
	public Vector3 toPos;
	public Vector3 fromPos;
	
	//Compare stuff
	public virtual int CompareTo(Card other){
		if (other == null) return 1;
		// Subtracting ids sorts cards in ascending order, e.g. ids 3 and 7 give -4; a null card
		// compares as smaller, so nulls sort first.
		return this.id - other.id;
	}
	
	public virtual void Hide(){
		cover.gameObject.SetActive(true);
	}
	
	public virtual void Reveal(){
		cover.gameObject.SetActive(false);
	}
}
