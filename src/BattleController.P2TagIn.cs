/*
 * Runs as a coroutine that swaps the enemy's active fighter with its substitute. It hides one of
 * the P2 or P2Sub scene objects and shows the other, moves the follow camera onto the new one, and
 * swaps the fighter data and health held in Game.Manager. It then refreshes the name, portraits,
 * type icon and health readout. The direction depends on which object's AnimationController
 * P2Animator points to, so repeated calls alternate, and P2Temp with P2TempHealth keeps the main
 * fighter's data while the substitute is in.
 */
using UnityEngine;
using System.Collections;

public partial class BattleController : MonoBehaviour {

	IEnumerator P2TagIn() {
		
		// The whole swap is skipped in the tutorial when level 2 is loaded.
		if ( !isTutorial || Application.loadedLevel != 2 ) {
			if ( !P2Animator.isAnimating 
				&& BattleState != BattleStates.Action 
				&& Game.ActionState[0] == ActionStates.None  
				&& !enemyTagging ) {
				
				// Set before the first wait, so a second call during the 0.2 s of waits fails the
				// check above and does nothing until the flag is cleared at the end.
				enemyTagging = true;			
				BeamDown2.Play(true);
				
				if ( P2Animator == P2.GetComponent<AnimationController>() ) {
					
					if ( CardMonte.Instance != null ) CardMonte.Instance.enemyType = Game.Manager.P2Sub.Type;
					yield return new WaitForSeconds( 0.1f );
					
					P2.SetActive(false);
					// The camera is unparented just before the old object's deactivation takes
					// effect, since deactivating a parent also deactivates its children, and is
					// reparented to the incoming object below.
					P2Camera.transform.parent = null;
					yield return new WaitForSeconds( 0.1f );
					
					P2Sub.SetActive(true);
					P2Animator = P2Sub.GetComponent<AnimationController>();
					P2Camera.transform.parent = P2Sub.transform;
					P2Animator.PlayGroup(AnimGroup.Idle);
					
					Game.Manager.P2Temp = Game.Manager.P2;
					Game.Manager.P2TempHealth = Game.Manager.P2Health;
					Game.Manager.P2Health = Game.Manager.P2SubHealth;
					Game.Manager.P2 = Game.Manager.P2Sub;
					
					string text = loc.Get(Game.Manager.P2Sub.Name);
					if (text != P2Name.text) P2Name.text = text;
					//P2 Sub Name
					
					P2Portrait.spriteName = Game.Manager.P2Sub.Name + " Hex"; 
					P2SubPortrait.spriteName = Game.Manager.P2Temp.Name + " Hex";
					
					P2Animator.isAnimating = false;
					
				}
				else {
					if ( CardMonte.Instance != null ) CardMonte.Instance.enemyType = Game.Manager.P2Temp.Type;
					yield return new WaitForSeconds( 0.1f );
					
					P2Sub.SetActive(false);
					P2Camera.transform.parent = null;
					yield return new WaitForSeconds( 0.1f );
					
					P2.SetActive(true);
					P2Animator = P2.GetComponent<AnimationController>();
					P2Camera.transform.parent = P2.transform;
					P2Animator.PlayGroup(AnimGroup.Idle);
					
					// The substitute's data and current health go back into the P2Sub slots so the
					// next tag-in restores them.
					Game.Manager.P2Sub = Game.Manager.P2;
					Game.Manager.P2SubHealth = Game.Manager.P2Health;
					Game.Manager.P2Health = Game.Manager.P2TempHealth;
					Game.Manager.P2 = Game.Manager.P2Temp;
					
					string text = loc.Get(Game.Manager.P2.Name);
					if (text != P2Name.text) P2Name.text = text;
					//P2 Character Name
					
					P2Portrait.spriteName = Game.Manager.P2.Name + " Hex"; 
					P2SubPortrait.spriteName = Game.Manager.P2Sub.Name + " Hex";
					
					P2Animator.isAnimating = false;
					
				}
				
				//P2Type
				CharacterType type = Game.Manager.P2.Type;
				if (type == CharacterType.Power)
					P2Type.spriteName = "PowerType";
				else if (type == CharacterType.Defense)
					P2Type.spriteName = "DefenseType";
				else if (type == CharacterType.Speed)
					P2Type.spriteName = "SpeedType";
				
				//P2 Health
				float this_health = Mathf.InverseLerp(0,Game.Manager.P2.Health, Game.Manager.P2Health);
				P2HealthBar.sliderValue = this_health;
				P2HP.text = "HP: " + Mathf.Ceil(Game.Manager.P2Health);
				
				enemyTagging = false;
			}
		}
	}
}
