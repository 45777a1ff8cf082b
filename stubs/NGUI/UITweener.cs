// Stand-in for NGUI 2.x's UITweener (not NGUI's code): moves a factor between 0 and 1 over
// `duration` seconds of frames, eases it and hands it to the subclass; a Once tween that ends
// disables itself and sends callWhenFinished(this) to eventReceiver.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	// Float steps that add up to `duration` may fall just short of the end.
	const float Epsilon = 1e-5f;

	float mFactor = 0f;
	bool mForward = true;

	// Runs from the current factor toward 1 (forward) or 0 (reverse).
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	// Starts over from 0 toward 1 (used by the static Begin helpers).
	protected void Restart()
	{
		mFactor = 0f;
		mForward = true;
		style = Style.Once;
		if (duration > 0f)
		{
			enabled = true;
		}
		else
		{
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
		}
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += mForward ? step : -step;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mForward = false;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mForward = true;
			}
		}
		else if ((mForward && mFactor >= 1f - Epsilon) || (!mForward && mFactor <= Epsilon))
		{
			mFactor = mForward ? 1f : 0f;
			Sample(mFactor, true);
			// Disabled before the callback, so a receiver that plays the tween again keeps it running.
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Sample(mFactor, false);
	}

	// Eases the factor with `method` and applies it.
	public void Sample(float factor, bool isFinished)
	{
		float t = factor < 0f ? 0f : (factor > 1f ? 1f : factor);
		const double halfPi = Math.PI * 0.5;
		switch (method)
		{
			case Method.EaseIn: t = (float)(1.0 - Math.Cos(t * halfPi)); break;
			case Method.EaseOut: t = (float)Math.Sin(t * halfPi); break;
			case Method.EaseInOut: t = (float)((1.0 - Math.Cos(t * Math.PI)) * 0.5); break;
			case Method.BounceIn: t = 1f - Bounce(1f - t); break;
			case Method.BounceOut: t = Bounce(t); break;
		}
		OnUpdate(t, isFinished);
	}

	// A ball dropped from 1 that bounces three times before resting at 1.
	static float Bounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
