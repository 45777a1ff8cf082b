// Stand-in for NGUI 2.x's UILabel (not NGUI's code): keeps the text and the font; colour and
// enabled come from UIWidget/Behaviour. Colour markup such as "[00FF00]" stays in the text.
public class UILabel : UIWidget
{
	public string text;
	public UIFont font;
}
