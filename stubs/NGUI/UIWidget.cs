// Stand-in for NGUI 2.x's UIWidget (not NGUI's code): the base of every drawn widget; keeps a
// colour (white, untinted, until set). Nothing is drawn, so MakePixelPerfect has nothing to do.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public void MakePixelPerfect()
	{
	}
}
