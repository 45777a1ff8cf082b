// Stand-in for NGUI 2.x's TweenScale (not NGUI's code): tweens localScale from 1 to `to` (1 unless set).
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.one * (1f - factor) + to * factor;
	}
}
