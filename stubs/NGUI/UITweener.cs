// Stand-in for NGUI 2.x's UITweener (not NGUI's code): moves a factor between 0 and 1 over
// `duration` seconds of frames, eases it (Linear or EaseInOut) and hands it to the subclass. A
// PingPong tween turns back at each end; a Once tween that ends disables itself and sends
// callWhenFinished(this) to eventReceiver.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }
	public enum Style { Once, PingPong }

	public Method method;
	public Style style;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	// Float steps that add up to `duration` may fall just short of the end.
	const float Epsilon = 1e-5f;

	float progress;
	bool forward = true;

	// Runs from the current factor toward 1 (forward) or 0 (reverse).
	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		progress = forward ? 0f : 1f;
		Sample(progress, false);
	}

	void Update()
	{
		float step = Time.deltaTime / duration;
		progress += forward ? step : -step;

		if (style == Style.PingPong)
		{
			if (progress > 1f || progress < 0f)
			{
				progress = progress > 1f ? 2f - progress : -progress;
				forward = !forward;
			}
		}
		else if (forward ? progress >= 1f - Epsilon : progress <= Epsilon)
		{
			progress = forward ? 1f : 0f;
			Sample(progress, true);
			// Disabled before the callback, so a receiver that plays the tween again keeps it running.
			enabled = false;
			if (eventReceiver != null)
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Sample(progress, false);
	}

	void Sample(float factor, bool isFinished)
	{
		if (method == Method.EaseInOut) factor = (float)((1.0 - Math.Cos(factor * Math.PI)) * 0.5);
		OnUpdate(factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
