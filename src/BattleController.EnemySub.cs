/*
 * Swaps the enemy's on-field fighter between its main body and its sub, as a coroutine. It checks
 * guards first and sets a busy flag. It then hides one body and shows the other, with short waits
 * between. It exchanges the fighter records and health in Game.Manager and refreshes the name,
 * portraits, type icon and health bar. The busy flag is cleared only when it reaches the end.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

public partial class BattleController : MonoBehaviour
{
    public IEnumerator OnEnemySub()
    {
        if (isTutorial && Application.loadedLevel == 2) yield break;
        if (P2Animator.isAnimating || BattleState == BattleStates.Action || Game.ActionState[0] != ActionStates.None) yield break;
        // The flag stays set across the yields below, so a second call during a swap exits here
        // until it is cleared at the end.
        if (enemyTagging) yield break;
        enemyTagging = true;
        BeamDown2.Play(true);

        string locP2Name;
        
        // Which way to swap is chosen by whether the current animator belongs to the main body.
        if (P2Animator == P2.GetComponent<AnimationController>())
		{
            if (CardMonte.Instance != null) CardMonte.Instance.enemyType = Game.Manager.P2Sub.Type;

            yield return new WaitForSeconds(0.1f);
            P2.SetActive(false);
            // The camera is unparented while one body is hidden, then parented to the body that
            // becomes visible.
            P2Camera.transform.parent = null;
            yield return new WaitForSeconds(0.1f);
            P2Sub.SetActive(true);
            P2Animator = P2Sub.GetComponent<AnimationController>();
            P2Camera.transform.parent = P2Sub.transform;
            P2Animator.PlayGroup(AnimGroup.Idle);

            // P2Temp keeps the main fighter and its health while the sub is out; the other branch
            // restores them from here.
            Game.Manager.P2Temp = Game.Manager.P2;
            Game.Manager.P2TempHealth = Game.Manager.P2Health;
            Game.Manager.P2Health = Game.Manager.P2SubHealth;
            Game.Manager.P2 = Game.Manager.P2Sub;
            locP2Name = loc.Get(Game.Manager.P2Sub.Name);
            if (locP2Name != P2Name.text) P2Name.text = locP2Name;
            P2Portrait.spriteName = Game.Manager.P2Sub.Name + " Hex";
            P2SubPortrait.spriteName = Game.Manager.P2Temp.Name + " Hex";
            P2Animator.isAnimating = false;
        }
        else 
		{
            if (CardMonte.Instance != null) CardMonte.Instance.enemyType = Game.Manager.P2Temp.Type;

            yield return new WaitForSeconds(0.1f);
            P2Sub.SetActive(false);
            P2Camera.transform.parent = null;
            yield return new WaitForSeconds(0.1f);
            P2.SetActive(true);
            P2Animator = P2.GetComponent<AnimationController>();
            P2Camera.transform.parent = P2.transform;
            P2Animator.PlayGroup(AnimGroup.Idle);

            // The outgoing sub and its current health go back into the sub slots, so damage
            // carries over to its next swap-in.
            Game.Manager.P2Sub = Game.Manager.P2;
            Game.Manager.P2SubHealth = Game.Manager.P2Health;
            Game.Manager.P2Health = Game.Manager.P2TempHealth;
            Game.Manager.P2 = Game.Manager.P2Temp;
            locP2Name = loc.Get(Game.Manager.P2.Name);
            if (locP2Name != P2Name.text) P2Name.text = locP2Name;
            P2Portrait.spriteName = Game.Manager.P2.Name + " Hex";
            P2SubPortrait.spriteName = Game.Manager.P2Sub.Name + " Hex";
            P2Animator.isAnimating = false;
		}
        // Any other type leaves the previous icon in place.
        switch(Game.Manager.P2.Type)
        {
            case CharacterType.Power:
                P2Type.spriteName = "PowerType";
                break;
            case CharacterType.Defense:
                P2Type.spriteName = "DefenseType";
                break;
            case CharacterType.Speed:
                P2Type.spriteName = "SpeedType";
                break;
        }
        // InverseLerp clamps to 0..1: 50 of 200 gives 0.25.
        float p2healthLerp = Mathf.InverseLerp(
            0, Game.Manager.P2.Health, Game.Manager.P2Health);
        P2HealthBar.sliderValue = p2healthLerp;
        // Ceil rounds fractional health up, so 49.2 shows as "HP: 50".
        P2HP.text = "HP: " + Mathf.Ceil(Game.Manager.P2Health);
        enemyTagging = false;
        yield break;
    }
}
