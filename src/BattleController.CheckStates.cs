/*
 * Runs one step of a two-fighter battle state machine, choosing the step by BattleState. Select
 * deals cards and may fill P2's action. Action plays the slot at ActionStateIndex, can branch into
 * Counter, and then moves to the next slot, up to slot 2. After that it goes to BonusChance or
 * EndTurn. End shows the result or enters Revive, Revive restores health and goes to EndTurn, and
 * EndTurn clears the per-turn tallies and returns to Select. Most branches act only while an
 * animator is idle and change state only once both animators report isDone, so a call does one
 * step at most and the caller must keep re-running it. Everything is shared through Game,
 * Game.Manager, the two animators, the camera and the UI labels.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class BattleController : MonoBehaviour
{
	/// <summary>
	/// Coroutine with one branch per BattleState. Only the Revive branch yields; every other branch
	/// finishes in a single pass.
	/// </summary>
	public virtual IEnumerator CheckStates()
	{
		// P2's action is generated only when all of these hold: the current ActionIndex slot is
		// empty, no CardMonte instance exists, AutoGenerate is on, and the game is not
		// multiplayer. DealCards runs on every Select pass, whether or not an action was
		// generated.
		if(BattleState == BattleStates.Select)
		{
			if(P2Action[ActionIndex] == ActionTypes.None && CardMonte.Instance == null && AutoGenerate && Game.Mode != GameModes.Multiplayer)
				GenerateAction();
			DealCards();
		}
		else if(BattleState == BattleStates.End)
		{
			// Health is tested for exactly 0 and P1 is tested first, so if both fighters are at 0
			// the P1 branch is taken. Nothing happens until P1Animator stops animating, so the
			// finishing hit plays out before any result appears.
			if(Game.Manager.P1Health == 0)
			{
				if(!P1Animator.isAnimating)
				{
					if(Game.Mode == GameModes.Arcade)
					{
						// Arcade counts every finished battle under the same PlayerPrefs key,
						// whether won or lost. A missing key reads as 0, so the first battle
						// stores 1.
						PlayerPrefs.SetInt("BattlesCompleted", PlayerPrefs.GetInt("BattlesCompleted", 0) + 1);
						Game.RequestRating(false);
					}
					// DontRequireReceiver stops SendMessage from failing when no component handles
					// "Report". The empty catch makes sure an exception raised by a receiver
					// cannot abort the end-of-battle handling.
					try { Game.Manager.gameObject.SendMessage("Report", "battle", SendMessageOptions.DontRequireReceiver); } catch(System.Exception) {}
					
					// A positive ReviveHealth gives P1 a second life: a Dazed animation plays and
					// the state moves to Revive. With no revive left, P1 faints and the defeat
					// text bounces in.
					if(Game.Manager.P1.ReviveHealth > 0)
					{
						P1Animator.PlayGroup(AnimGroup.Dazed);
						BattleState = BattleStates.Revive;
					}
					else
					{
						P1Animator.PlayGroup(AnimGroup.Faint);
						HasWon = false;
						BattleText.text = YouLoseText;
						SmallText.text = string.Empty;
						BattleTextHolder.animation.Play("BounceInOut");
					}
				}
			}
			else if(Game.Manager.P2Health == 0)
			{
				// P2 has lost. This mirrors the P1 branch but waits on P2Animator instead.
				if(!P2Animator.isAnimating)
				{
					if(Game.Mode == GameModes.Arcade)
					{
						PlayerPrefs.SetInt("BattlesCompleted", PlayerPrefs.GetInt("BattlesCompleted", 0) + 1);
						Game.RequestRating(false);
					}
					try { Game.Manager.gameObject.SendMessage("Report", "battle", SendMessageOptions.DontRequireReceiver); } catch(System.Exception) {}
					
					// Only this P2-defeat branch sends the multiplayer "battleEnded" report and
					// the arcade report tied to the opponent's name. The P1-defeat branch sends
					// neither.
					if(Game.Mode == GameModes.Multiplayer)
						Game.Manager.gameObject.SendMessage("Report", "battleEnded", SendMessageOptions.DontRequireReceiver);
					if(Game.Mode == GameModes.Arcade && Game.Manager.P2.Name == "Golem")
						Game.Manager.gameObject.SendMessage("Report", "battleEndedGolem", SendMessageOptions.DontRequireReceiver);
					
					// As for P1, a positive ReviveHealth sends P2 to Revive instead of ending the
					// match. Otherwise HasWon is set true and the win text shows.
					if(Game.Manager.P2.ReviveHealth > 0)
					{
						P2Animator.PlayGroup(AnimGroup.Dazed);
						BattleState = BattleStates.Revive;
					}
					else
					{
						P2Animator.PlayGroup(AnimGroup.Faint);
						HasWon = true;
						BattleText.text = YouWinText;
						SmallText.text = string.Empty;
						BattleTextHolder.animation.Play("BounceInOut");
					}
				}
			}
			else
			{
				// This is End with both healths above 0. The test uses ||, so the branch goes
				// ahead as soon as either animator is idle. Both fighters are dazed, the
				// match-over text shows, and HasWon is false.
				if(!P1Animator.isAnimating || !P2Animator.isAnimating)
				{
					try { Game.Manager.gameObject.SendMessage("Report", "battle", SendMessageOptions.DontRequireReceiver); } catch(System.Exception) {}
					P1Animator.PlayGroup(AnimGroup.Dazed);
					P2Animator.PlayGroup(AnimGroup.Dazed);
					HasWon = false;
					BattleText.text = MatchOverText;
					SmallText.text = string.Empty;
					BattleTextHolder.animation.Play("BounceInOut");
				}
			}
		}
		else if(BattleState == BattleStates.Revive)
		{
			// Revive checks P1 first, as End does. It restores whichever fighter is at 0 once that
			// fighter's animator is idle.
			if(Game.Manager.P1Health == 0)
			{
				if(!P1Animator.isAnimating)
				{
					// The +N label uses bracketed colour markup to show the revive amount in
					// green. With ReviveHealth 30 the text becomes "[00FF00]+30[-]".
					Manager.P1DamageType.text = HealthText;
					Manager.P1Damage.text = "[00FF00]+" + Game.Manager.P1.ReviveHealth + "[-]";
					Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
					// Health is set to the revive amount rather than increased by it, because it
					// is 0 here. Zeroing ReviveHealth makes the revive single-use: the next time
					// health reaches 0, End takes the faint path.
					Game.Manager.P1Health = Game.Manager.P1.ReviveHealth;
					Game.Manager.P1.ReviveHealth = 0;
					P1Animator.PlayGroup(AnimGroup.Charge);
					// After either player revives, the turn ends, so no slot is played again.
					BattleState = BattleStates.EndTurn;
				}
				else
				{
					// If the Dazed animation is still running, wait two seconds and then clear
					// isAnimating by hand. The next pass then enters the restore block above, so
					// Revive cannot stall on an animation that never reports it has finished.
					yield return new WaitForSeconds(2);
					P1Animator.isAnimating = false;
				}
			}
			else if(Game.Manager.P2Health == 0)
			{
				if(!P2Animator.isAnimating)
				{
					// P2 mirror of the revive: the green +N label, the right-side indicator,
					// health set to ReviveHealth, then ReviveHealth cleared.
					Manager.P2DamageType.text = HealthText;
					Manager.P2Damage.text = "[00FF00]+" + Game.Manager.P2.ReviveHealth + "[-]";
					Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
					Game.Manager.P2Health = Game.Manager.P2.ReviveHealth;
					Game.Manager.P2.ReviveHealth = 0;
					P2Animator.PlayGroup(AnimGroup.Charge);
					BattleState = BattleStates.EndTurn;
				}
				else
				{
					// Same two-second wait and forced isAnimating reset as for P1, so the next
					// pass can revive P2.
					yield return new WaitForSeconds(2);
					P2Animator.isAnimating = false;
				}
			}
		}
		else if(BattleState == BattleStates.EndTurn)
		{
			// EndTurn returns the camera to the main view, calls Reset, and moves the round
			// counter on. With Turns at 2 the banner reads RoundText followed by " 3".
			CameraController.Manager.OpenMain();
			Reset();
			Turns++;
			BattleText.text = RoundText + " " + Turns;
			SmallText.text = string.Empty;
			BattleTextHolder.animation.Play("BounceInOut");
			// Going back to Select is what lets the Select branch generate actions and deal cards
			// on the next pass.
			BattleState = BattleStates.Select;

			// Clear P1's per-turn combo and action tallies so nothing carries into the next round.
			combo = ComboEffect.None;
			nattack = 0;
			FastAttack = 0;
			ChargeAttack = 0;
			nBlock = 0;
			taunt = 0;
			counter = 0;
			nBreak = 0;
			healthBreak = 0;
			damageBreak = 0;

			// Clear the same tallies for P2 so both sides start the round equal.
			p2combo = ComboEffect.None;
			p2nattack = 0;
			p2FastAttack = 0;
			p2ChargeAttack = 0;
			p2nBlock = 0;
			p2taunt = 0;
			p2counter = 0;
			p2nBreak = 0;
			p2healthBreak = 0;
			p2damageBreak = 0;

			// When the tutorial is on its first chapter, index 0, any end of turn advances it.
			if(TutorialHandler.Manager && TutorialHandler.Manager.tutorialIndex == 0)
				TutorialHandler.Manager.OnNext();

			// In chapters above 0 the sub-portrait tint is reset to white. Chapter 1 advances only
			// while its step Index is below 6 and chapter 2 only while it is below 10; chapter 3
			// advances on every end of turn.
			if(isTutorial && TutorialHandler.Manager.tutorialIndex > 0)
			{
				P1SubPortrait.color = Color.white;
				if(TutorialHandler.Manager.tutorialIndex == 1 && TutorialHandler.Manager.Index < 6)
					TutorialHandler.Manager.OnNext();
				else if(TutorialHandler.Manager.tutorialIndex == 2 && TutorialHandler.Manager.Index < 10)
					TutorialHandler.Manager.OnNext();
				else if(TutorialHandler.Manager.tutorialIndex == 3)
					TutorialHandler.Manager.OnNext();

				// The sub-portrait collider, which makes it clickable, is switched on from chapter
				// 2 onwards.
				if(TutorialHandler.Manager.tutorialIndex > 1)
					P1SubPortrait.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
		}
		else if(BattleState == BattleStates.Bonus)
		{
			// Bonus plays one extra exchange taken from Game.BonusState. It follows the Action
			// table but adds no experience. Fast and charge attacks differ from normal attacks
			// only in camera and animation; every one of them deals the attacker's Attack stat.
			if(!P1Animator.isAnimating)
			{
				if(Game.BonusState == ActionStates.P1Attack)
				{
					CameraController.Manager.OnCamera(1, 1);
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
				}
				else if(Game.BonusState == ActionStates.P1FastAttack)
				{
					CameraController.Manager.OnCamera(2, 1);
					P1Animator.PlayGroup(AnimGroup.Attack2);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
				}
				else if(Game.BonusState == ActionStates.P1ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 1);
					P1Animator.PlayGroup(AnimGroup.Attack3);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
				}
				else if(Game.BonusState == ActionStates.P2Attack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.BonusState == ActionStates.P2FastAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.BonusState == ActionStates.P2ChargeAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.BonusState == ActionStates.P1Defend)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 1;
				}
				else if(Game.BonusState == ActionStates.P2Defend)
				{
					CameraController.Manager.OpenMain();
					// When P2 defends, P1 plays a random animation group: Random.Range with int
					// arguments excludes the upper bound, so the cast enum value is 2, 3 or 4.
					P1Animator.PlayGroup((AnimGroup)UnityEngine.Random.Range(2, 5));
					Game.P2SpecialGained = 1;
				}

				// Both action tweeners are played with false during the bonus exchange. The Action
				// branch plays them with true.
				P1ActionTweener.Play(false);
				P2ActionTweener.Play(false);
			}
			
			// P2's side of the bonus exchange: it idles while P1 attacks, attacks into P1's block,
			// or blocks P1's attack.
			if(!P2Animator.isAnimating)
			{
				if(Game.BonusState == ActionStates.P1Attack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.BonusState == ActionStates.P1FastAttack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.BonusState == ActionStates.P1ChargeAttack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.BonusState == ActionStates.P2Attack)
				{
					CameraController.Manager.OnCamera(1, 2);
					P2Animator.PlayGroup(AnimGroup.Attack1);
				}
				else if(Game.BonusState == ActionStates.P2FastAttack)
				{
					CameraController.Manager.OnCamera(2, 2);
					P2Animator.PlayGroup(AnimGroup.Attack2);
				}
				else if(Game.BonusState == ActionStates.P2ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 2);
					P2Animator.PlayGroup(AnimGroup.Attack3);
				}
				else if(Game.BonusState == ActionStates.P1Defend)
					P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.BonusState == ActionStates.P2Defend)
					P2Animator.PlayGroup(AnimGroup.Block);
			}

			// Once both animations are done, ApplySpecial resolves the damage and special gain
			// queued above. A fighter at 0 health leads to End; otherwise the turn ends. Resetting
			// the animators clears isDone so the next state does not see stale completion.
			if(P1Animator.isDone && P2Animator.isDone)
			{
				ApplySpecial();
				if(Game.Manager.P1Health == 0 || Game.Manager.P2Health == 0)
				{
					CameraController.Manager.OpenMain();
					BattleState = BattleStates.End;
				}
				else
					BattleState = BattleStates.EndTurn;
				P1Animator.Reset();
				P2Animator.Reset();
			}
			else
			{
				// While only one side is done, a fighter held in a block or fall pose is moved
				// into its recovery animation. At most one of these four recoveries starts per
				// call.
				if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.BlockFlinch || P2Animator.CurrentAnim == AnimGroup.Block))
					P2Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall))
					P2Animator.PlayGroup(AnimGroup.StandUp);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.BlockFlinch || P1Animator.CurrentAnim == AnimGroup.Block))
					P1Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall))
					P1Animator.PlayGroup(AnimGroup.StandUp);
			}

		}
		else if(BattleState == BattleStates.Action)
		{
			// Action plays slot ActionStateIndex of Game.ActionState. The icons and labels for the
			// slot are refreshed only when the slot is not a special or defend-special exchange.
			if(!P1Animator.isAnimating)
			{
				if(Game.ActionState[ActionStateIndex] != ActionStates.P1Special
				   && Game.ActionState[ActionStateIndex] != ActionStates.P2Special
				   && Game.ActionState[ActionStateIndex] != ActionStates.P1DefendSpecial
				   && Game.ActionState[ActionStateIndex] != ActionStates.P2DefendSpecial)
				{
					// Map P1's chosen action type to its icon. Special reuses the break icon and
					// marks it with a green tint instead of white.
					if(P1Action[ActionStateIndex] == ActionTypes.Attack)
					{
						P1ActionSprite.spriteName = "IconChargeAttack";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.FastAttack)
					{
						P1ActionSprite.spriteName = "IconFastAttack";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.ChargeAttack)
					{
						P1ActionSprite.spriteName = "IconNormalAttack";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.Defend)
					{
						P1ActionSprite.spriteName = "IconBlock";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.Taunt)
					{
						P1ActionSprite.spriteName = "IconTaunt";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.Counter)
					{
						P1ActionSprite.spriteName = "IconCounter";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.Break)
					{
						P1ActionSprite.spriteName = "IconBreak";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.DamageBreak)
					{
						P1ActionSprite.spriteName = "IconDamageBreak";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.HealthBreak)
					{
						P1ActionSprite.spriteName = "IconHealthBreak";
						P1ActionSprite.color = Color.white;
					}
					else if(P1Action[ActionStateIndex] == ActionTypes.Special)
					{
						P1ActionSprite.spriteName = "IconBreak";
						P1ActionSprite.color = Color.green;
					}

					// Same icon mapping for P2's action in this slot. For Special the colour is
					// finally green.
					if(P2Action[ActionStateIndex] == ActionTypes.Attack)
					{
						P2ActionSprite.spriteName = "IconChargeAttack";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.FastAttack)
					{
						P2ActionSprite.spriteName = "IconFastAttack";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.ChargeAttack)
					{
						P2ActionSprite.spriteName = "IconNormalAttack";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.Defend)
					{
						P2ActionSprite.spriteName = "IconBlock";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.Taunt)
					{
						P2ActionSprite.spriteName = "IconTaunt";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.Counter)
					{
						P2ActionSprite.spriteName = "IconCounter";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.Break)
					{
						P2ActionSprite.spriteName = "IconBreak";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.DamageBreak)
					{
						P2ActionSprite.spriteName = "IconDamageBreak";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.HealthBreak)
					{
						P2ActionSprite.spriteName = "IconHealthBreak";
						P2ActionSprite.color = Color.white;
					}
					else if(P2Action[ActionStateIndex] == ActionTypes.Special)
					{
						P2ActionSprite.spriteName = "IconBreak";
						P2ActionSprite.color = Color.white;
						P2ActionSprite.color = Color.green;
					}

					// After each sprite change the sprite is resized to its native pixel size, so
					// icons of different sizes display correctly.
					P1ActionSprite.MakePixelPerfect();
					P2ActionSprite.MakePixelPerfect();

					// The label shows the enum name as it stands, such as "FastAttack".
					P1ActionLabel.text = P1Action[ActionStateIndex].ToString();
					P2ActionLabel.text = P2Action[ActionStateIndex].ToString();

					// The choice looks at slot 0, not the current slot. The tweeners are hidden
					// only when both players opened with Special; in every other case they are
					// shown.
					if(P1Action[0] != ActionTypes.Special || P2Action[0] != ActionTypes.Special)
					{
						P1ActionTweener.Play(true);
						P2ActionTweener.Play(true);
					}
					else
					{
						P1ActionTweener.Play(false);
						P2ActionTweener.Play(false);
					}
				}
				
				// P1's offensive moves queue P2DamageTaken from P1's Attack stat and add ExpGain
				// to attack experience. Experience accrues only for P1's own moves; none of the P2
				// entries add any.
				if(Game.ActionState[ActionStateIndex] == ActionStates.P1Attack)
				{
					CameraController.Manager.OnCamera(1, 1);
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain = Game.AttackExpGain + ExpGain;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1FastAttack)
				{
					CameraController.Manager.OnCamera(2, 1);
					P1Animator.PlayGroup(AnimGroup.Attack2);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain = Game.AttackExpGain + ExpGain;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 1);
					P1Animator.PlayGroup(AnimGroup.Attack3);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain = Game.AttackExpGain + ExpGain;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Defend)
				{
					// P1 blocks. Defend earns 1 special point, while Counter earns experience
					// only.
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 1;
					Game.DefenseExpGain = Game.DefenseExpGain + ExpGain;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Counter)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.DefenseExpGain = Game.DefenseExpGain + ExpGain;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 3;
					// Defend-special earns 3 special points and triple defense experience. With
					// ExpGain 5, defense experience rises by 15.
					Game.DefenseExpGain = Game.DefenseExpGain + (ExpGain * 3);
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Throw)
				{
					CameraController.Manager.OnCamera(4, 1);
					P1Animator.PlayGroup(AnimGroup.Throw);
					// A throw does damage from the separate Throw stat and adds break experience,
					// not attack experience.
					Game.P2DamageTaken = Game.Manager.P1.Throw;
					Game.BreakExpGain = Game.BreakExpGain + ExpGain;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Special)
				{
					CameraController.Manager.OnCamera(5, 1);
					P1Animator.PlayGroup(AnimGroup.Special);
					// Special damage is computed from Defense, not Attack: with Defense 12,
					// P2DamageTaken is 48. No experience is added.
					Game.P2DamageTaken = Game.Manager.P1.Defense * 4;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Charge);
					// Taunt earns 2 special points and does no damage.
					Game.P1SpecialGained = 2;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Attack)
				{
					// On P2's moves P1 idles while P1DamageTaken is queued. The damage numbers use
					// the same formulas as P1's moves, read from P2's stats.
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2FastAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Defend)
				{
					// When P2 defends, P1 plays an attack into the block. Only the plain defend
					// grants P2 a special point; counter grants none.
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2SpecialGained = 1;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Counter)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Attack1);
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Special);
					Game.P2SpecialGained = 3;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Throw)
				{
					CameraController.Manager.OnCamera(4, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Throw;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Special)
				{
					CameraController.Manager.OnCamera(5, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Defense * 4;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P2SpecialGained = 2;
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.Skip)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
				}
			}
			
			// P2's half of the same exchange. It idles for P1's attacks, throws, specials and
			// taunt, attacks into P1's defends, and blocks its own defends.
			if(!P2Animator.isAnimating)
			{
				if(Game.ActionState[ActionStateIndex] == ActionStates.P1Attack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1FastAttack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1ChargeAttack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Defend)
					P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Counter)
					P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1DefendSpecial)
					P2Animator.PlayGroup(AnimGroup.Special);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Throw)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Special)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Taunt)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Attack)
				{
					CameraController.Manager.OnCamera(1, 2);
					P2Animator.PlayGroup(AnimGroup.Attack1);
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2FastAttack)
				{
					CameraController.Manager.OnCamera(2, 2);
					P2Animator.PlayGroup(AnimGroup.Attack2);
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 2);
					P2Animator.PlayGroup(AnimGroup.Attack3);
				}
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Defend)
					P2Animator.PlayGroup(AnimGroup.Block);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Counter)
					P2Animator.PlayGroup(AnimGroup.Block);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2DefendSpecial)
					P2Animator.PlayGroup(AnimGroup.Block);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Throw)
					P2Animator.PlayGroup(AnimGroup.Throw);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Special)
					P2Animator.PlayGroup(AnimGroup.Special);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Taunt)
					P2Animator.PlayGroup(AnimGroup.Charge);
				else if(Game.ActionState[ActionStateIndex] == ActionStates.Skip)
					P2Animator.PlayGroup(AnimGroup.Idle);
			}
			
			// Resolution starts only when both animations have finished. ApplySpecial runs first
			// so that health reflects this slot before the 0-health checks.
			if(P1Animator.isDone && P2Animator.isDone)
			{
				ApplySpecial();
				if(!(Game.Manager.P1Health > 0))
				{
					CameraController.Manager.OpenMain();
					BattleState = BattleStates.End;
				}
				else if(!(Game.Manager.P2Health > 0))
				{
					CameraController.Manager.OpenMain();
					BattleState = BattleStates.End;
				}
				else
				{
					// The order of these tests matters. A pending counter for this slot goes
					// first, then a special or defend-special ends the turn, then the slot index
					// advances from 0 to 1 to 2. Only after slot 2 is a bonus considered.
					if(Game.CounterState[ActionStateIndex] != ActionStates.None)
						BattleState = BattleStates.Counter;
					else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Special || Game.ActionState[ActionStateIndex] == ActionStates.P2Special || Game.ActionState[ActionStateIndex] == ActionStates.P1DefendSpecial || Game.ActionState[ActionStateIndex] == ActionStates.P2DefendSpecial)
						BattleState = BattleStates.EndTurn;
					else if(ActionStateIndex < 2)
						ActionStateIndex++;
					else if(Game.Mode != GameModes.Multiplayer && P1ActionSum == 3 && enableBonus)
					{
						// The full-screen button is enabled to catch the tap. CheckStates has no
						// BonusChance branch, so later calls do nothing until BattleState changes.
						BtnScreen.enabled = true;
						P2Animator.PlayGroup(AnimGroup.Dazed);
						BattleText.text = BonusAttackText;
						SmallText.text = TapScreenText;
						BattleTextHolder.animation.Play("BounceInOut");
						BattleState = BattleStates.BonusChance;
					}
					else if(Game.Mode != GameModes.Multiplayer && P1ActionSum == -3 && enableBonus)
					{
						BtnScreen.enabled = true;
						BattleText.text = SuddenBlockText;
						SmallText.text = TapScreenText;
						BattleTextHolder.animation.Play("BounceInOut");
						BattleState = BattleStates.BonusChance;
						P1Animator.PlayGroup(AnimGroup.Dazed);
					}
					else
						BattleState = BattleStates.EndTurn;
				}
				// The animators are reset on every resolution path, including when the slot index
				// only advances, so the next pass replays animations for the new slot.
				P1Animator.Reset();
				P2Animator.Reset();
			}
			else
			{
				// Same partial-completion recovery as in Bonus: a fighter held in a block or fall
				// pose is released once the other side is done.
				if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.BlockFlinch || P2Animator.CurrentAnim == AnimGroup.Block))
					P2Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall))
					P2Animator.PlayGroup(AnimGroup.StandUp);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.BlockFlinch || P1Animator.CurrentAnim == AnimGroup.Block))
					P1Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall))
					P1Animator.PlayGroup(AnimGroup.StandUp);
			}
		}
		else if(BattleState == BattleStates.Counter)
		{
			// Counter plays Game.CounterState for the same slot after the main exchange, using the
			// Action table without its Counter entries.
			if(!P1Animator.isAnimating)
			{
				int counter;
				if(Game.CounterState[ActionStateIndex] == ActionStates.P1Special)
				{
					counter = 0;
					while(counter <= 2)
						counter++;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Special)
				{
					counter = 0;
					while(counter <= 2)
						counter++;
				}
				else
				{
					counter = 0;
					while(counter <= 2)
						counter++;
				}
				// P1's moves in a counter exchange deal the same damage and add the same
				// experience as in Action.
				if(Game.CounterState[ActionStateIndex] == ActionStates.P1Attack)
				{
					CameraController.Manager.OnCamera(1, 1);
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain = Game.AttackExpGain + ExpGain;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1FastAttack)
				{
					CameraController.Manager.OnCamera(2, 1);
					P1Animator.PlayGroup(AnimGroup.Attack2);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain = Game.AttackExpGain + ExpGain;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 1);
					P1Animator.PlayGroup(AnimGroup.Attack3);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain = Game.AttackExpGain + ExpGain;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Defend)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 1;
					Game.DefenseExpGain = Game.DefenseExpGain + ExpGain;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 3;
					Game.DefenseExpGain = Game.DefenseExpGain + (ExpGain * 3);
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Throw)
				{
					CameraController.Manager.OnCamera(4, 1);
					P1Animator.PlayGroup(AnimGroup.Throw);
					Game.P2DamageTaken = Game.Manager.P1.Throw;
					Game.BreakExpGain = Game.BreakExpGain + ExpGain;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Special)
				{
					CameraController.Manager.OnCamera(5, 1);
					P1Animator.PlayGroup(AnimGroup.Special);
					Game.P2DamageTaken = Game.Manager.P1.Defense * 4;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Charge);
					Game.P1SpecialGained = 2;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Attack)
				{
					// P2's moves in a counter exchange: P1 idles or attacks into the block while
					// damage or special gain for P2 is queued.
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2FastAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Defend)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2SpecialGained = 1;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Special);
					Game.P2SpecialGained = 3;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Throw)
				{
					CameraController.Manager.OnCamera(4, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Throw;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Special)
				{
					CameraController.Manager.OnCamera(5, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Defense * 4;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P2SpecialGained = 2;
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.Skip)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
				}
			}
			
			// P2's animations for the counter exchange mirror the P2 half of Action.
			if(!P2Animator.isAnimating)
			{
				if(Game.CounterState[ActionStateIndex] == ActionStates.P1Attack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1FastAttack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1ChargeAttack)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Defend)
					P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1DefendSpecial)
					P2Animator.PlayGroup(AnimGroup.Special);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Throw)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Special)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Taunt)
					P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Attack)
				{
					CameraController.Manager.OnCamera(1, 2);
					P2Animator.PlayGroup(AnimGroup.Attack1);
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2FastAttack)
				{
					CameraController.Manager.OnCamera(2, 2);
					P2Animator.PlayGroup(AnimGroup.Attack2);
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 2);
					P2Animator.PlayGroup(AnimGroup.Attack3);
				}
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Defend)
					P2Animator.PlayGroup(AnimGroup.Block);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2DefendSpecial)
					P2Animator.PlayGroup(AnimGroup.Block);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Throw)
					P2Animator.PlayGroup(AnimGroup.Throw);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Special)
					P2Animator.PlayGroup(AnimGroup.Special);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Taunt)
					P2Animator.PlayGroup(AnimGroup.Charge);
				else if(Game.CounterState[ActionStateIndex] == ActionStates.Skip)
					P2Animator.PlayGroup(AnimGroup.Idle);
			}
			
			// Counter resolution. Only P1Special and P2Special end the turn here; defend-specials
			// move on like any other move.
			if(P1Animator.isDone && P2Animator.isDone)
			{
				ApplySpecial();
				if(!(Game.Manager.P1Health > 0))
				{
					BattleState = BattleStates.End;
					CameraController.Manager.OpenMain();
				}
				else if(!(Game.Manager.P2Health > 0))
				{
					BattleState = BattleStates.End;
					CameraController.Manager.OpenMain();
				}
				else
				{
					if(Game.CounterState[ActionStateIndex] == ActionStates.P1Special || Game.CounterState[ActionStateIndex] == ActionStates.P2Special)
						BattleState = BattleStates.EndTurn;
					else if(ActionStateIndex < 2)
					{
						ActionStateIndex++;
						P1ActionTweener.Reset();
						P2ActionTweener.Reset();
						if(P1Action[0] != ActionTypes.Special || P2Action[0] != ActionTypes.Special)
						{
							P1ActionTweener.Play(true);
							P2ActionTweener.Play(true);
						}
						BattleState = BattleStates.Action;
					}
					else
						BattleState = BattleStates.EndTurn;
				}
				// Both animators are reset so that isDone does not carry over into Action or
				// EndTurn.
				P1Animator.Reset();
				P2Animator.Reset();
			}
			else
			{
				// Same block and fall recovery as the other exchange states while only one side
				// has finished.
				if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.BlockFlinch || P2Animator.CurrentAnim == AnimGroup.Block))
					P2Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall))
					P2Animator.PlayGroup(AnimGroup.StandUp);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.BlockFlinch || P1Animator.CurrentAnim == AnimGroup.Block))
					P1Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall))
					P1Animator.PlayGroup(AnimGroup.StandUp);
			}
		}
	}
}
