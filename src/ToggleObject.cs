using UnityEngine;

// On a fighter prefab: the hit colliders of its strikes, by strength. BattleController tags them
// for the fighter's side, the tags HitReaction and GroundController test ("P1Weak" ...).
[System.Serializable]
public class ToggleObject : MonoBehaviour
{
	public Collider[] Weak;
	public Collider[] Medium;
	public Collider[] Strong;
	public Collider[] Low;

	// Tags the hit colliders side + "Weak", "Medium", "Strong" or "Low" and turns them on.
	public virtual void SetHitTag(string side)
	{
		SetTag(Weak, side + "Weak");
		SetTag(Medium, side + "Medium");
		SetTag(Strong, side + "Strong");
		SetTag(Low, side + "Low");
	}

	// Turns every hit collider off.
	public virtual void Disable()
	{
		Collider[][] all = { Weak, Medium, Strong, Low };
		foreach (Collider[] hits in all)
			foreach (Collider hit in hits)
				hit.enabled = false;
	}

	private void SetTag(Collider[] hits, string hitTag)
	{
		foreach (Collider hit in hits)
		{
			hit.gameObject.tag = hitTag;
			hit.enabled = true;
		}
	}
}
