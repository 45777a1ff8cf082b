/*
 * Advances a two-fighter battle by one step of a state machine chosen by BattleState, so a single
 * run of Battle handles exactly one branch. Select prepares the next turn's cards. Action plays
 * the resolved step Game.ActionState[ActionStateIndex] for steps 0 to 2. Counter plays
 * Game.CounterState for the same step, and Bonus plays a bonus exchange. End, Revive and EndTurn
 * settle health, results and the next round. Each fighter's animation and damage are started only
 * while its animator is idle. The state moves on only once both animators report isDone, after
 * ApplySpecial has run and health has been checked. Shared state is held in the static
 * P1Action/P2Action arrays and ActionStateIndex, and in the Game fields that carry damage taken,
 * special gained and experience gained.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleController : MonoBehaviour {
	/// <summary>
	/// A single run of this coroutine inspects BattleState once, acts on the matching branch and
	/// then yields one frame before ending. A state change written here only takes effect on a
	/// later run. Branches that wait for animators simply do nothing while either fighter is still
	/// busy.
	/// </summary>
	public IEnumerator Battle()
	{
		if(BattleState == BattleStates.Select)
		{
				// P2's action for the current ActionIndex is generated only when all four hold:
				// the slot is still None, no CardMonte instance exists, AutoGenerate is set, and
				// the mode is not multiplayer. Any one failing leaves the slot as it is, and
				// DealCards runs either way.
				if(BattleController.P2Action[BattleController.ActionIndex] == ActionTypes.None)
					if(CardMonte.Instance == null)
						if(AutoGenerate)
							if(Game.Mode != GameModes.Multiplayer)
								GenerateAction();
				
			
			DealCards();
		}
		else if(BattleState == BattleStates.End)
		{
			// win conditions
			if(Game.Manager.P1Health == 0) 
			{
				// The result is shown only after P1's animator goes idle; until then this branch
				// is skipped on each run, so the final blow finishes playing first.
				if(P1Animator.isAnimating == false)
				{
					if(Game.Mode == GameModes.Arcade)
					{
						// In Arcade the stored count is raised on both the losing and the winning
						// path, so it counts finished battles, not wins. The default of 0 makes
						// the first finish store 1.
						PlayerPrefs.SetInt("BattlesCompleted", PlayerPrefs.GetInt("BattlesCompleted", 0) + 1);
						Game.RequestRating(false);
					}
					try{
						// SendMessage with DontRequireReceiver does not fail when nothing handles
						// "Report". Any other exception is swallowed so the revive or result
						// display below still runs.
						Game.Manager.gameObject.SendMessage("Report", "battle", SendMessageOptions.DontRequireReceiver);
					} catch(System.Exception){}
					// A positive ReviveHealth sends the battle to Revive instead of ending it.
					// HasWon and the result text are left untouched on this path.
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
				if(P2Animator.isAnimating == false)
				{
					if(Game.Mode == GameModes.Arcade)
					{
						PlayerPrefs.SetInt("BattlesCompleted", PlayerPrefs.GetInt("BattlesCompleted", 0) + 1);
						Game.RequestRating(false);
					}
					try{
						Game.Manager.gameObject.SendMessage("Report", "battle", SendMessageOptions.DontRequireReceiver);
					} catch(System.Exception){}
					// Multiplayer sends an extra "battleEnded" report, but only on the path where
					// P2 reaches zero.
					if(Game.Mode == GameModes.Multiplayer)
						Game.Manager.gameObject.SendMessage("Report", "battleEnded", SendMessageOptions.DontRequireReceiver);
					// This report fires only in Arcade when the defeated opponent's Name is
					// exactly "Golem".
					if(Game.Mode == GameModes.Arcade && Game.Manager.P2.Name == "Golem")
						Game.Manager.gameObject.SendMessage("Report", "battleEndedGolem", SendMessageOptions.DontRequireReceiver);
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
			else if(P1Animator.isAnimating == false || P2Animator.isAnimating == false)
			{
				try{
					Game.Manager.gameObject.SendMessage("Report", "battle", SendMessageOptions.DontRequireReceiver);
				} catch(System.Exception){}
				P1Animator.PlayGroup(AnimGroup.Dazed);
				P2Animator.PlayGroup(AnimGroup.Dazed);
				HasWon = false;
				BattleText.text = MatchOverText;
				SmallText.text = string.Empty;
				BattleTextHolder.animation.Play("BounceInOut");
			}
		}
		else if(BattleState == BattleStates.Revive)
		{
			// Revive restores whichever fighter sits at exactly zero health, checking P1 first.
			if(Game.Manager.P1Health == 0) 
			{
				if(P1Animator.isAnimating == false)
				{
					// "[00FF00]" is an NGUI colour tag that shows the gain in green.
					BattleController.Manager.P1DamageType.text = HealthText;
					// With ReviveHealth 30, this shows "[00FF00]+30[-]", sets P1Health to 30 and
					// clears ReviveHealth to 0. Because End only revives while ReviveHealth > 0, a
					// fighter can be revived at most once per stored amount.
					BattleController.Manager.P1Damage.text = "[00FF00]+" + Game.Manager.P1.ReviveHealth + "[-]";
					BattleController.Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
					Game.Manager.P1Health = Game.Manager.P1.ReviveHealth;
					Game.Manager.P1.ReviveHealth = 0;
					P1Animator.PlayGroup(AnimGroup.Charge);
					// After a revive, P1's or P2's, the turn ends, so no step is replayed.
					BattleState = BattleStates.EndTurn;
				}
				else
				{
					// While P1 is still animating, the coroutine waits 2 seconds and then forces
					// isAnimating false. The next run can then apply the revive even if the
					// animation never reports its own end.
					yield return new WaitForSeconds(2);
					P1Animator.isAnimating = false;
				}
			} 
			else if(Game.Manager.P2Health == 0) 
			{
				// This mirrors P1's revive for P2, using the right-hand damage indicator.
				if(P2Animator.isAnimating == false)
				{
					BattleController.Manager.P2DamageType.text = HealthText;
					BattleController.Manager.P2Damage.text = "[00FF00]+" + Game.Manager.P2.ReviveHealth + "[-]";
					BattleController.Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
					Game.Manager.P2Health = Game.Manager.P2.ReviveHealth;
					Game.Manager.P2.ReviveHealth = 0;
					P2Animator.PlayGroup(AnimGroup.Charge);
					BattleState = BattleStates.EndTurn;
				}
				else
				{
					yield return new WaitForSeconds(2);
					P2Animator.isAnimating = false;
				}
			}
		}
		else if(BattleState == BattleStates.EndTurn)
		{
			// EndTurn resets the controller, advances the round counter and returns to Select. For
			// example, Turns going from 2 to 3 shows RoundText followed by " 3".
			CameraController.Manager.OpenMain();
			this.Reset();
			Turns++;
			BattleText.text = RoundText + " " + Turns;
			SmallText.text = string.Empty;
			BattleTextHolder.animation.Play("BounceInOut");
			BattleState = BattleStates.Select;
			//reset PlayerAction
			combo = ComboEffect.None;
			// Every per-turn counter for both fighters is zeroed here, so values from this turn
			// cannot carry into the next one.
			nattack = 0;
			FastAttack = 0;
			ChargeAttack = 0;
			nBlock = 0;
			taunt = 0;
			counter = 0;
			nBreak = 0;
			healthBreak = 0;
			damageBreak = 0;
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
			// tutorial handler
			if(TutorialHandler.Manager && TutorialHandler.Manager.tutorialIndex == 0) TutorialHandler.Manager.OnNext();
			// Tutorial 0 advances on every turn end. Tutorial 1 advances only while its Index is
			// below 6, tutorial 2 only while Index is below 10, and tutorial 3 always advances.
			if(isTutorial && TutorialHandler.Manager.tutorialIndex > 0) 
			{
				P1SubPortrait.color = Color.white;
				if(TutorialHandler.Manager.tutorialIndex == 1 && TutorialHandler.Manager.Index < 6) TutorialHandler.Manager.OnNext();
				else if(TutorialHandler.Manager.tutorialIndex == 2 && TutorialHandler.Manager.Index < 10) TutorialHandler.Manager.OnNext();
				else if(TutorialHandler.Manager.tutorialIndex == 3) TutorialHandler.Manager.OnNext();
				// The P1 sub-portrait's BoxCollider is turned on only from tutorial index 2
				// upward; tutorial 1 leaves it as it was.
				if(TutorialHandler.Manager.tutorialIndex > 1) 
					P1SubPortrait.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
		}
		// dice select state
		else if(BattleState == BattleStates.Bonus)
		{
			// In Bonus, P1's side starts an animation only while P1's animator is idle. BonusState
			// chooses the camera shot, the animation and which damage or special field is filled
			// in.
			if(P1Animator.isAnimating == false) 
			{
				if(Game.BonusState == ActionStates.P1Attack) 
				{
					CameraController.Manager.OnCamera(1, 1);
					P1Animator.PlayGroup(AnimGroup.Attack1);
					// All three P1 attack kinds deal the same P1.Attack value and differ only in
					// the camera shot and animation group.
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
					// When P2 attacks, P1 only idles here and the damage comes from P2.Attack.
					// P2's attack animation is started in the P2 block below.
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
					// A P1 block grants one special point through P1SpecialGained.
					Game.P1SpecialGained = 1;
				} 
				else if(Game.BonusState == ActionStates.P2Defend) 
				{
					CameraController.Manager.OpenMain();
					// The int overload of UnityEngine.Random.Range excludes its upper bound, so
					// this casts 2, 3 or 4 to AnimGroup.
					P1Animator.PlayGroup((AnimGroup)UnityEngine.Random.Range(2, 5));
					Game.P2SpecialGained = 1;
				}
				
				// Both action tweeners are played backward on every run where P1 is idle in this
				// state.
				P1ActionTweener.Play(false);
				P2ActionTweener.Play(false);
			}
			// P2's side mirrors P1's: P2 idles against P1's attacks, attacks with a matching
			// camera shot, attacks when P1 defends, and blocks when P2 defends.
			if(P2Animator.isAnimating == false)
			{
				if(Game.BonusState == ActionStates.P1Attack) 
				{
					P2Animator.PlayGroup(AnimGroup.Idle);
				}
				else if(Game.BonusState == ActionStates.P1FastAttack) 
				{
					P2Animator.PlayGroup(AnimGroup.Idle);
				}
				else if(Game.BonusState == ActionStates.P1ChargeAttack) 
				{
					P2Animator.PlayGroup(AnimGroup.Idle);
				}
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
				{
					P2Animator.PlayGroup(AnimGroup.Attack1);
				} 
				else if(Game.BonusState == ActionStates.P2Defend) 
				{
					P2Animator.PlayGroup(AnimGroup.Block);
				}
			}
			// The bonus exchange settles only once both animators report isDone. ApplySpecial runs
			// before health is read, so its effects count toward the win check.
			if(P1Animator.isDone == true && P2Animator.isDone == true)
			{
				ApplySpecial();
				// win conditions
				if(Game.Manager.P1Health == 0 || Game.Manager.P2Health == 0)
				{
					CameraController.Manager.OpenMain();
					BattleState = BattleStates.End;
				}
				else BattleState = BattleStates.EndTurn;
				//reset PlayerAnimation
				P1Animator.Reset();
				P2Animator.Reset();
			}
			else
			{
				// While one side is done and the other is still holding a block or a fall, the
				// waiting side gets a recovery animation: BlockToIdle from Block or BlockFlinch,
				// StandUp from Fall or FallFlinch. Only the first matching case runs on each pass.
				if(P1Animator.isDone && (P2Animator.CurrentAnim ==  AnimGroup.BlockFlinch || P2Animator.CurrentAnim ==  AnimGroup.Block)) P2Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall)) P2Animator.PlayGroup(AnimGroup.StandUp);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim ==  AnimGroup.BlockFlinch || P1Animator.CurrentAnim ==  AnimGroup.Block)) P1Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall)) P1Animator.PlayGroup(AnimGroup.StandUp);
			}
		}
		// action state
		else if(BattleState == BattleStates.Action) 
		{
			// The Action state plays the resolved step at ActionStateIndex. P1's block below
			// updates the action display and starts P1's animation, damage and gains.
			if(P1Animator.isAnimating == false) 
			{
				// Action icons and labels are refreshed only for non-special steps. Special and
				// DefendSpecial steps keep whatever the display last showed.
				if(Game.ActionState[BattleController.ActionStateIndex] != ActionStates.P1Special && Game.ActionState[BattleController.ActionStateIndex] != ActionStates.P2Special 
					&& Game.ActionState[BattleController.ActionStateIndex] != ActionStates.P1DefendSpecial && Game.ActionState[BattleController.ActionStateIndex] != ActionStates.P2DefendSpecial)
				{
					// Each action type sets P1's icon sprite in white. Special reuses the
					// "IconBreak" sprite tinted green to tell it apart from Break.
					if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.Attack) 
					{
						P1ActionSprite.spriteName = "IconChargeAttack";
						P1ActionSprite.color = Color.white;
					} 
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.FastAttack)
					{
						P1ActionSprite.spriteName = "IconFastAttack";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.ChargeAttack)
					{
						P1ActionSprite.spriteName = "IconNormalAttack";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.Defend) 
					{
						P1ActionSprite.spriteName = "IconBlock";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.Taunt)
					{
						P1ActionSprite.spriteName = "IconTaunt";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.Counter) 
					{
						P1ActionSprite.spriteName = "IconCounter";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.Break) 
					{
						P1ActionSprite.spriteName = "IconBreak";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.DamageBreak) 
					{
						P1ActionSprite.spriteName = "IconDamageBreak";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.HealthBreak) 
					{
						P1ActionSprite.spriteName = "IconHealthBreak";
						P1ActionSprite.color = Color.white;
					}
					else if(BattleController.P1Action[BattleController.ActionStateIndex] == ActionTypes.Special) 
					{
						P1ActionSprite.spriteName = "IconBreak";
						P1ActionSprite.color = Color.green;
					}
					
					// P2's icon follows the same mapping as P1's. For Special the colour assigned
					// last, green, is the one that stays.
					if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.Attack) 
					{
						P2ActionSprite.spriteName = "IconChargeAttack";
						P2ActionSprite.color = Color.white;
					} 
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.FastAttack)
					{
						P2ActionSprite.spriteName = "IconFastAttack";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.ChargeAttack)
					{
						P2ActionSprite.spriteName = "IconNormalAttack";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.Defend) 
					{
						P2ActionSprite.spriteName = "IconBlock";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.Taunt)
					{
						P2ActionSprite.spriteName = "IconTaunt";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.Counter) 
					{
						P2ActionSprite.spriteName = "IconCounter";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.Break) 
					{
						P2ActionSprite.spriteName = "IconBreak";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.DamageBreak) 
					{
						P2ActionSprite.spriteName = "IconDamageBreak";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.HealthBreak) 
					{
						P2ActionSprite.spriteName = "IconHealthBreak";
						P2ActionSprite.color = Color.white;
					}
					else if(BattleController.P2Action[BattleController.ActionStateIndex] == ActionTypes.Special) 
					{
						P2ActionSprite.spriteName = "IconBreak";
						P2ActionSprite.color = Color.white;
						P2ActionSprite.color = Color.green;
					}
					
					P1ActionSprite.MakePixelPerfect();
					P2ActionSprite.MakePixelPerfect();
					// The labels show the enum names of both fighters' actions for this step, as
					// produced by ToString.
					P1ActionLabel.text = BattleController.P1Action[BattleController.ActionStateIndex].ToString();
					P2ActionLabel.text = BattleController.P2Action[BattleController.ActionStateIndex].ToString();
					
					// The tweeners play forward unless both fighters chose Special in slot 0. Only
					// when both did are they played backward instead.
					if(BattleController.P1Action[0] != ActionTypes.Special || BattleController.P2Action[0] != ActionTypes.Special)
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
				// Each P1 attack kind sets P2DamageTaken to P1.Attack and adds ExpGain to
				// AttackExpGain.
				if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Attack) 
				{
					CameraController.Manager.OnCamera(1, 1);
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain += ExpGain;
				} 
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1FastAttack)
				{
					CameraController.Manager.OnCamera(2, 1);
					P1Animator.PlayGroup(AnimGroup.Attack2);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain += ExpGain;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1ChargeAttack) 
				{
					CameraController.Manager.OnCamera(3, 1);
					P1Animator.PlayGroup(AnimGroup.Attack3);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain += ExpGain;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Defend)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					// A plain P1 block grants 1 special point and one ExpGain of defense
					// experience.
					Game.P1SpecialGained = 1;	
					Game.DefenseExpGain += ExpGain;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Counter)
				{
					// A P1 counter only blocks and earns defense experience; it sets no special
					// gain and no damage here.
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.DefenseExpGain += ExpGain;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					// DefendSpecial triples the plain block: 3 special points and 3 × ExpGain of
					// defense experience. With ExpGain 10, DefenseExpGain grows by 30.
					Game.P1SpecialGained = 3;
					Game.DefenseExpGain += ExpGain * 3;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Throw)
				{
					CameraController.Manager.OnCamera(4, 1);
					P1Animator.PlayGroup(AnimGroup.Throw);
					// A throw deals P1.Throw rather than P1.Attack, and its experience goes to
					// BreakExpGain.
					Game.P2DamageTaken = Game.Manager.P1.Throw;
					Game.BreakExpGain += ExpGain;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Special) 
				{
					CameraController.Manager.OnCamera(5, 1);
					P1Animator.PlayGroup(AnimGroup.Special);
					// A special's damage scales with Defense, not Attack. For example, Defense 5
					// gives P2DamageTaken = 5 * 4 = 20, and no experience is added.
					Game.P2DamageTaken = Game.Manager.P1.Defense * 4;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Charge);
					// A taunt deals no damage and grants 2 special points.
					Game.P1SpecialGained = 2;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Attack) 
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					// P2's steps set P1DamageTaken and special gains in the same way, but none of
					// them add experience.
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2FastAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Defend) 
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2SpecialGained = 1;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Counter)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Attack1);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					// When P2 uses DefendSpecial, P1 plays Special against the block, and P2 gains
					// 3 special points.
					P1Animator.PlayGroup(AnimGroup.Special);
					Game.P2SpecialGained = 3;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Throw) 
				{
					CameraController.Manager.OnCamera(4, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Throw;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Special) 
				{
					CameraController.Manager.OnCamera(5, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					// P2's special follows the same rule: P2.Defense * 4, so Defense 6 deals 24 to
					// P1.
					Game.P1DamageTaken = Game.Manager.P2.Defense * 4;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P2SpecialGained = 2;
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.Skip) 
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
				}
			}
			// P2's reactions mirror P1's. P2 idles under P1's attacks, throw, special and taunt,
			// attacks into P1's blocks and counters, and plays Special against P1's DefendSpecial.
			if(P2Animator.isAnimating == false)
			{
				if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Attack) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1FastAttack) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1ChargeAttack) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Defend) P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Counter) P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1DefendSpecial) P2Animator.PlayGroup(AnimGroup.Special);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Throw) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Special) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Taunt) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Attack) 
				{
					CameraController.Manager.OnCamera(1, 2);
					P2Animator.PlayGroup(AnimGroup.Attack1);
				} 
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2FastAttack)
				{
					CameraController.Manager.OnCamera(2, 2);
					P2Animator.PlayGroup(AnimGroup.Attack2);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 2);
					P2Animator.PlayGroup(AnimGroup.Attack3);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Defend) 
				{
					P2Animator.PlayGroup(AnimGroup.Block);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Counter)
				{
					P2Animator.PlayGroup(AnimGroup.Block);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2DefendSpecial)
				{
					P2Animator.PlayGroup(AnimGroup.Block);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Throw) 
				{
					P2Animator.PlayGroup(AnimGroup.Throw);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Special) 
				{
					P2Animator.PlayGroup(AnimGroup.Special);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Taunt)
				{
					P2Animator.PlayGroup(AnimGroup.Charge);
				}
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.Skip) 
					P2Animator.PlayGroup(AnimGroup.Idle);
			}
			// The step settles only when both animators report isDone. ApplySpecial runs first,
			// and then the exits are tested in this order: a knockout, a pending counter, a
			// special step ending the turn, the next step, a bonus chance, and finally the end of
			// the turn.
			if(P1Animator.isDone == true && P2Animator.isDone == true)
			{
				ApplySpecial();
				// win conditions
				if(Game.Manager.P1Health <= 0)
				{
					CameraController.Manager.OpenMain();
					BattleState = BattleStates.End;
				}
				else if(Game.Manager.P2Health <= 0)
				{
					CameraController.Manager.OpenMain();
					BattleState = BattleStates.End;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] != ActionStates.None) BattleState = BattleStates.Counter;
				else if(Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1Special || Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2Special || Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P1DefendSpecial || Game.ActionState[BattleController.ActionStateIndex] == ActionStates.P2DefendSpecial) BattleState = BattleStates.EndTurn;
				else if(BattleController.ActionStateIndex < 2) BattleController.ActionStateIndex++;
				else if(Game.Mode != GameModes.Multiplayer && BattleController.P1ActionSum == 3 && enableBonus)
				{
					BtnScreen.enabled = true;
					P2Animator.PlayGroup(AnimGroup.Dazed);
					BattleText.text = BonusAttackText;
					SmallText.text = TapScreenText;
					BattleTextHolder.animation.Play("BounceInOut");
					BattleState = BattleStates.BonusChance;
				}
				else if(Game.Mode != GameModes.Multiplayer && BattleController.P1ActionSum == -3 && enableBonus)
				{
					BtnScreen.enabled = true;
					BattleText.text = SuddenBlockText;
					SmallText.text = TapScreenText;
					BattleTextHolder.animation.Play("BounceInOut");
					BattleState = BattleStates.BonusChance;
					P1Animator.PlayGroup(AnimGroup.Dazed);
				}
				else BattleState = BattleStates.EndTurn;
				//reset PlayerAnimation
				P1Animator.Reset();
				P2Animator.Reset();
			}
			else
			{
				// This is the same recovery rule as in Bonus: a fighter still in a block or a fall
				// recovers once the other side is done.
				if(P1Animator.isDone && (P2Animator.CurrentAnim ==  AnimGroup.BlockFlinch || P2Animator.CurrentAnim ==  AnimGroup.Block)) P2Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall)) P2Animator.PlayGroup(AnimGroup.StandUp);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim ==  AnimGroup.BlockFlinch || P1Animator.CurrentAnim ==  AnimGroup.Block)) P1Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall)) P1Animator.PlayGroup(AnimGroup.StandUp);
			}
		}
		// counter state
		else if(BattleState == BattleStates.Counter) 
		{
			// Counter uses the same per-state mapping as Action, read from CounterState at the
			// current index. It has no entries for P1Counter or P2Counter, and it does not refresh
			// the icons.
			if(P1Animator.isAnimating == false) 
			{
				if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Attack) 
				{
					CameraController.Manager.OnCamera(1, 1);
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain += ExpGain;
				} 
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1FastAttack)
				{
					CameraController.Manager.OnCamera(2, 1);
					P1Animator.PlayGroup(AnimGroup.Attack2);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain += ExpGain;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1ChargeAttack) 
				{
					CameraController.Manager.OnCamera(3, 1);
					P1Animator.PlayGroup(AnimGroup.Attack3);
					Game.P2DamageTaken = Game.Manager.P1.Attack;
					Game.AttackExpGain += ExpGain;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Defend)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 1;	
					Game.DefenseExpGain += ExpGain;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Block);
					Game.P1SpecialGained = 3;
					Game.DefenseExpGain += ExpGain * 3;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Throw)
				{
					CameraController.Manager.OnCamera(4, 1);
					P1Animator.PlayGroup(AnimGroup.Throw);
					Game.P2DamageTaken = Game.Manager.P1.Throw;
					Game.BreakExpGain += ExpGain;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Special) 
				{
					CameraController.Manager.OnCamera(5, 1);
					P1Animator.PlayGroup(AnimGroup.Special);
					Game.P2DamageTaken = Game.Manager.P1.Defense * 4;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Charge);
					Game.P1SpecialGained = 2;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Attack) 
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2FastAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Attack;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Defend) 
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Attack1);
					Game.P2SpecialGained = 1;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2DefendSpecial)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Special);
					Game.P2SpecialGained = 3;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Throw) 
				{
					CameraController.Manager.OnCamera(4, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Throw;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Special) 
				{
					CameraController.Manager.OnCamera(5, 2);
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P1DamageTaken = Game.Manager.P2.Defense * 4;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Taunt)
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
					Game.P2SpecialGained = 2;
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.Skip) 
				{
					CameraController.Manager.OpenMain();
					P1Animator.PlayGroup(AnimGroup.Idle);
				}
			}
			if(P2Animator.isAnimating == false)
			{
				if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Attack) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1FastAttack) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1ChargeAttack) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Defend) P2Animator.PlayGroup(AnimGroup.Attack1);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1DefendSpecial) P2Animator.PlayGroup(AnimGroup.Special);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Throw) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Special) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Taunt) P2Animator.PlayGroup(AnimGroup.Idle);
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Attack) 
				{
					CameraController.Manager.OnCamera(1, 2);
					P2Animator.PlayGroup(AnimGroup.Attack1);
				} 
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2FastAttack)
				{
					CameraController.Manager.OnCamera(2, 2);
					P2Animator.PlayGroup(AnimGroup.Attack2);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2ChargeAttack)
				{
					CameraController.Manager.OnCamera(3, 2);
					P2Animator.PlayGroup(AnimGroup.Attack3);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Defend) 
				{
					P2Animator.PlayGroup(AnimGroup.Block);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2DefendSpecial)
				{
					P2Animator.PlayGroup(AnimGroup.Block);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Throw) 
				{
					P2Animator.PlayGroup(AnimGroup.Throw);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Special) 
				{
					P2Animator.PlayGroup(AnimGroup.Special);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Taunt)
				{
					P2Animator.PlayGroup(AnimGroup.Charge);
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.Skip) 
					P2Animator.PlayGroup(AnimGroup.Idle);
			}
			// Once both animators are done, a counter ends the turn for a knockout or a P1/P2
			// Special. Otherwise it steps the index forward and returns to Action.
			if(P1Animator.isDone == true && P2Animator.isDone == true)
			{
				ApplySpecial();
				// win conditions
				if(Game.Manager.P1Health <= 0)
				{
					BattleState = BattleStates.End;
					CameraController.Manager.OpenMain();
				}
				else if(Game.Manager.P2Health <= 0)
				{
					BattleState = BattleStates.End;
					CameraController.Manager.OpenMain();
				}
				else if(Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P1Special || Game.CounterState[BattleController.ActionStateIndex] == ActionStates.P2Special) BattleState = BattleStates.EndTurn;
				else if(BattleController.ActionStateIndex < 2) 
				{
					BattleController.ActionStateIndex++;
					P1ActionTweener.Reset();
					P2ActionTweener.Reset();
					if(BattleController.P1Action[0] != ActionTypes.Special || BattleController.P2Action[0] != ActionTypes.Special)
					{
						P1ActionTweener.Play(true);
						P2ActionTweener.Play(true);
					}
					BattleState = BattleStates.Action;
				}
				else BattleState = BattleStates.EndTurn;
				//reset PlayerAnimation
				P1Animator.Reset();
				P2Animator.Reset();
			}
			else
			{
				// The same block and fall recovery rule applies while a counter exchange is still
				// finishing.
				if(P1Animator.isDone && (P2Animator.CurrentAnim ==  AnimGroup.BlockFlinch || P2Animator.CurrentAnim ==  AnimGroup.Block)) P2Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall)) P2Animator.PlayGroup(AnimGroup.StandUp);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim ==  AnimGroup.BlockFlinch || P1Animator.CurrentAnim ==  AnimGroup.Block)) P1Animator.PlayGroup(AnimGroup.BlockToIdle);
				else if(P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall)) P1Animator.PlayGroup(AnimGroup.StandUp);
			}
		}
		// Every path ends with a one-frame yield, including the branches that change nothing on
		// this run.
		yield return null;
	}
}
