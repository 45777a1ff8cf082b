// Stand-in for NGUI 2.x's UISprite (not NGUI's code): keeps the sprite name and the atlas it
// comes from.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private UIAtlas mAtlas;
	[SerializeField] private string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
