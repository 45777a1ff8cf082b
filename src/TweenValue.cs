using UnityEngine;

// A tweener with no target of its own: Value follows the tween from 0 to 1 (CharacterPanel reads
// it while the coin total counts up).
[System.Serializable]
public class TweenValue : UITweener
{
	public float Value;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Value = factor;
	}
}
