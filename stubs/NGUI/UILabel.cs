// Stand-in for NGUI 2.x's UILabel (not NGUI's code): keeps the text and the font; colour and
// enabled come from UIWidget/Behaviour. Colour markup such as "[00FF00]" stays in the text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";
	[SerializeField] private UIFont mFont;

	public string text
	{
		get { return mText; }
		set { if (value != null) mText = value; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}
}
