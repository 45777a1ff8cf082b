// Stand-in for NGUI 2.x's TweenColor (not NGUI's code): tweens the colour of the UIWidget on its
// object, if it has one, from `from` to `to` (both white, the widgets' own colour, unless set).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponent(typeof(UIWidget)) as UIWidget;
		if (widget == null) return;
		float u = 1f - factor;
		widget.color = new Color(from.r * u + to.r * factor, from.g * u + to.g * factor,
			from.b * u + to.b * factor, from.a * u + to.a * factor);
	}

	// Adds (or reuses) a TweenColor on the widget's object and plays it once from the widget's
	// colour to `color`.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent(typeof(TweenColor)) as TweenColor;
		if (comp == null) comp = go.AddComponent(typeof(TweenColor)) as TweenColor;
		comp.from = ((UIWidget)go.GetComponent(typeof(UIWidget))).color;
		comp.to = color;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.Play(true);
		comp.Reset();
		return comp;
	}
}
