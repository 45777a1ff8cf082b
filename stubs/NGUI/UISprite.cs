// Stand-in for NGUI 2.x's UISprite (not NGUI's code): keeps the sprite name and the atlas it
// comes from.
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}
