/*
 * Fades a selectable entry's info label, button sprite and buy label in or out by changing only
 * their alpha, and records whether the entry is open in isSelected. ProcessPurchase spawns a copy
 * of ProcessWindow and parents it under the scene object named ProcessPanel.
 */
using UnityEngine;

[System.Serializable]

public class Expand : MonoBehaviour
{
	public Transform target;
	public UILabel Info;
	public UISprite ButtonImage;
	public UILabel BuyLabel;
	public bool isSelected = false;
	public GameObject ProcessWindow;
	
	public virtual void Open ()
	{
		// Open does its work only when the entry is not already selected, so repeated calls change
		// nothing.
		if (isSelected == false)
			{
			Debug.Log("Open");
			isSelected = true;
			
			Color infoColor = Info.color;
			infoColor.a = 255;
			Info.color = infoColor;
				
			Color buttonColor = ButtonImage.color;
			buttonColor.a = 255;
			ButtonImage.color = buttonColor;
				
			Color buyLabelColor = BuyLabel.color;
			buyLabelColor.a = 255;
			BuyLabel.color = buyLabelColor;
			
				
		
			}
	}
	public virtual void Close ()
	{
		Debug.Log("Close");
		// Close has no guard, so it resets the alpha even if the entry is already closed.
		isSelected = false;
			Color infoColor = Info.color;
			infoColor.a = 0;
			Info.color = infoColor;
				
			Color buttonColor = ButtonImage.color;
			buttonColor.a = 0;
			ButtonImage.color = buttonColor;
				
			Color buyLabelColor = BuyLabel.color;
			buyLabelColor.a = 0;
			BuyLabel.color = buyLabelColor;
	}
	
	public virtual void ProcessPurchase()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(ProcessWindow, Vector3.zero, Quaternion.identity);
		// An active object named ProcessPanel must exist in the scene, or Find returns null here.
		obj.transform.parent = GameObject.Find("ProcessPanel").transform;
		// Changing the parent keeps the world scale, which alters the local scale, so it is reset
		// to one here.
		obj.transform.localScale = new Vector3(1, 1, 1);				
		
		
	}
}
