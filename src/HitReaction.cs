/*
 * Turns tagged attack collisions into hit or block reactions on the character this object belongs
 * to. Start caches the AnimationController and Animation from the root transform. OnCollisionEnter
 * ignores contacts while the owner is attacking. Otherwise it matches the collider's tag against
 * hitTag plus a strength suffix, applies damage, and plays a flinch or block reaction with an
 * effect, sound and camera shake. A shared isHit flag, cleared by Update after hitDelay seconds,
 * allows only one reaction per delay window.
 */
using UnityEngine;

[System.Serializable]
public class HitReaction : MonoBehaviour {
	
	/// <summary>
	/// The prefix that attack tags must start with; for example, "P1" matches "P1Weak", "P1Medium",
	/// "P1Strong" and "P1Low".
	/// </summary>
	public string hitTag;
	public Transform hitFX;
	public Transform blockFX;
	public float hitDelay = 1f;
	private float hitCounter;
	private bool isHit = false;
		
	private AnimationController animator;
	private Animation rootAnimation;
	
	public AudioClip blockHit;
	public AudioClip weakHit;
	public AudioClip lowHit;
	public AudioClip mediumHit;
	public AudioClip strongHit;
	
	// Use this for initialization
	public virtual void Start () {
		// The lookup is done on the root, so this component can sit on a child collider.
		animator = (AnimationController)transform.root.GetComponent(typeof(AnimationController));
		rootAnimation = transform.root.animation;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(isHit)
		{
			if(hitCounter>hitDelay)	
			{
				isHit = false;
				hitCounter = 0;
			}
			else
			{
				hitCounter += 1* Time.deltaTime;
			}
			
		}
		
	}
	
	
	public virtual void OnCollisionEnter(Collision col)
	{
		// While the owner is in an attack, throw or special animation, incoming contacts cause no
		// reaction at all.
		if(animator != null)
			if (animator.CurrentAnim == AnimGroup.Attack1 || animator.CurrentAnim == AnimGroup.Attack2 || animator.CurrentAnim == AnimGroup.Attack3 || animator.CurrentAnim == AnimGroup.Throw || animator.CurrentAnim == AnimGroup.Special)
				return;
		
		ContactPoint contact = col.contacts[0];
		Quaternion dir = Quaternion.FromToRotation(Vector3.up,contact.normal);
		Vector3 pos = contact.point;
		
		// Each strength branch returns after it handles a hit, so at most one reaction happens per
		// collision.
		if(col.gameObject.tag == hitTag + "Weak")
			if(!isHit)
			{
				isHit = true;
				
				// No damage is applied while the character is already in BlockFlinch, but a plain
				// Block still calls ApplyDamage.
				if(animator.CurrentAnim != AnimGroup.BlockFlinch)
					BattleController.Manager.ApplyDamage();
				
				// Both Block and BlockFlinch lead to the block reaction, so a chain of hits on a
				// blocking character keeps restarting BlockFlinch.
				if(animator.CurrentAnim == AnimGroup.Block || animator.CurrentAnim == AnimGroup.BlockFlinch)
				{
					Instantiate(blockFX,pos,dir);
					// The current root animation is stopped first so the reaction group starts
					// fresh.
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.BlockFlinch);
					// A sound plays only if a clip has been assigned in the inspector.
					if(blockHit) Audio.PlaySound(blockHit, false);
					// The blocked shake of 0.005 is the weakest. Unblocked shakes grow from 0.01
					// for weak hits to 0.04 for low hits.
					CameraExtension.ShakeCamera(.005f);
				}
				else
				{
					Instantiate(hitFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.Flinch1);
					if(weakHit) Audio.PlaySound(weakHit, false);
					CameraExtension.ShakeCamera(.01f);
				}
				
				
				return;
			}
		
		if(col.gameObject.tag == hitTag + "Medium")
			if(!isHit)
			{
				isHit = true;
				
				if(animator.CurrentAnim != AnimGroup.BlockFlinch)
					BattleController.Manager.ApplyDamage();
				
				if(animator.CurrentAnim == AnimGroup.Block || animator.CurrentAnim == AnimGroup.BlockFlinch)
				{
					Instantiate(blockFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.BlockFlinch);
					if(blockHit) Audio.PlaySound(blockHit, false);
					CameraExtension.ShakeCamera(.005f);
				}
				else
				{
					Instantiate(hitFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.Flinch2);
					if(mediumHit) Audio.PlaySound(mediumHit, false);
					CameraExtension.ShakeCamera(.02f);
				}
				
				return;
			}
	
		if(col.gameObject.tag == hitTag + "Strong")
			if(!isHit)
			{
				isHit = true;
				
				if(animator.CurrentAnim != AnimGroup.BlockFlinch)
					BattleController.Manager.ApplyDamage();
				
				if(animator.CurrentAnim == AnimGroup.Block || animator.CurrentAnim == AnimGroup.BlockFlinch)
				{
					Instantiate(blockFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.BlockFlinch);
					if(blockHit) Audio.PlaySound(blockHit, false);
					CameraExtension.ShakeCamera(.005f);
				}
				else
				{
					Instantiate(hitFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.Flinch3);
					if(strongHit) Audio.PlaySound(strongHit, false);
					CameraExtension.ShakeCamera(.03f);
				}
				
				return;
			}
	
		// Low hits are the only ones that play the falling reaction, and they give the strongest
		// shake.
		if(col.gameObject.tag == hitTag + "Low")
			if(!isHit)
			{
				isHit = true;
				
				if(animator.CurrentAnim != AnimGroup.BlockFlinch)
					BattleController.Manager.ApplyDamage();
				
				if(animator.CurrentAnim == AnimGroup.Block || animator.CurrentAnim == AnimGroup.BlockFlinch)
				{
					Instantiate(blockFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.BlockFlinch);
					if(blockHit) Audio.PlaySound(blockHit, false);
					CameraExtension.ShakeCamera(.005f);
				}
				else
				{
					Instantiate(hitFX,pos,dir);
					rootAnimation.Stop();
					animator.PlayGroup(AnimGroup.FallFlinch);
					if(lowHit) Audio.PlaySound(lowHit, false);
					CameraExtension.ShakeCamera(.04f);
				}
				
				return;
			}
	}
}
