// Stand-in for NGUI 2.x's TweenRotation (not NGUI's code): the cards' turn. Nothing sets its
// angles (the scene's were not kept), so it runs its time, as CardMonte waits for it, but turns
// nothing.
public class TweenRotation : UITweener
{
	protected override void OnUpdate(float factor, bool isFinished)
	{
	}
}
