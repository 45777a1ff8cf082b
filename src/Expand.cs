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
	
	/// <summary>
	/// Shows the item's info, button and buy label by setting their alpha. Calling it while already
	/// open does nothing.
	/// </summary>
	public virtual void Open ()
	{
		if (isSelected == false)
			{
			Debug.Log("Open");
			isSelected = true;
			
			int A = new int();
			A = 255;
			Color I = new Color();
			I = Info.color;
			// Color alpha is 0–1, so 255 clamps to fully opaque in the widget.
			I.a = A;
			Info.color = I;
				
			int AA = new int();
			AA = 255;
			Color II = new Color();
			II = ButtonImage.color;
			II.a = AA;
			ButtonImage.color = II;
				
			int AAA = new int();
			AAA = 255;
			Color III = new Color();
			III = BuyLabel.color;
			III.a = AAA;
			BuyLabel.color = III;
			
				
		
			}
	}
	public virtual void Close ()
	{
		Debug.Log("Close");
		// Close always runs, even if not open, and hides the three widgets with alpha 0.
		isSelected = false;
		int A = new int();
			A = 0;
			Color I = new Color();
			I = Info.color;
			I.a = A;
			Info.color = I;
				
			int AA = new int();
			AA = 0;
			Color II = new Color();
			II = ButtonImage.color;
			II.a = AA;
			ButtonImage.color = II;
				
			int AAA = new int();
			AAA = 0;
			Color III = new Color();
			III = BuyLabel.color;
			III.a = AAA;
			BuyLabel.color = III;
	}
	
	public virtual void ProcessPurchase()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(ProcessWindow, Vector3.zero, Quaternion.identity);
		// Needs an active object named "ProcessPanel"; a scale of 1 is restored after the window
		// is parented under it.
		obj.transform.parent = GameObject.Find("ProcessPanel").transform;
		obj.transform.localScale = new Vector3(1, 1, 1);				
		
		
	}
}
