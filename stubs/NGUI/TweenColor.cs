// Stand-in for NGUI 2.x's TweenColor (not NGUI's code): tweens the colour of the UIWidget on its
// object from `from` to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mColor = Color.white;

	// The widget's colour (or the tween's own when the object has no widget).
	public Color color
	{
		get
		{
			UIWidget w = GetComponent(typeof(UIWidget)) as UIWidget;
			return w != null ? w.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget w = GetComponent(typeof(UIWidget)) as UIWidget;
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float u = 1f - factor;
		color = new Color(from.r * u + to.r * factor, from.g * u + to.g * factor,
			from.b * u + to.b * factor, from.a * u + to.a * factor);
	}

	// Adds (or reuses) a TweenColor on go and plays it once from the current colour to `color`.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent(typeof(TweenColor)) as TweenColor;
		if (comp == null) comp = go.AddComponent(typeof(TweenColor)) as TweenColor;
		comp.from = comp.color;
		comp.to = color;
		comp.duration = duration;
		comp.Restart();
		return comp;
	}
}
