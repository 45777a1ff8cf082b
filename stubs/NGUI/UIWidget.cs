// Stand-in for NGUI 2.x's UIWidget (not NGUI's code): the base of every drawn widget; keeps a
// colour and a depth. Nothing is drawn, so MakePixelPerfect has nothing to do.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public virtual void MakePixelPerfect()
	{
	}
}
