/*
 * Fills two three-slot move queues, P1Action for the player and P2Action for the opponent, and
 * starts the action phase once a round's queue is complete. AddAction and AutoAction take the
 * player's moves and EnemyAction takes opponent moves. GetAction and GenerateAction pick opponent
 * moves at random from the character type, the health ratio and the special meter. In multiplayer
 * each side has its own index, and whichever call finds both slot 2 entries filled builds the
 * states for all three slots, plays the open panels, waits 0.1 seconds and switches BattleState to
 * Action. In other modes both queues share ActionIndex, so the opponent's move for a slot must be
 * written before ActionIndex advances.
 */
using UnityEngine;
using System.Collections;

public partial class BattleController : MonoBehaviour
{
	// Use for assining player move or enemy move
	public IEnumerator AddAction(ActionTypes iVal)
	{
		// Multiplayer and other modes keep different books: here each side has its own index and
		// fills a slot only while it is empty, while the other branch overwrites the slot at the
		// shared ActionIndex.
		if(Game.Mode == GameModes.Multiplayer )
		{
			// Each player input resets the turn timer to its full length.
			ActionCounter = MaxActionTime;
				
			// Fill the slot only while it is still empty
			if(P1Action[ActionIndex] == ActionTypes.None)
				P1Action[ActionIndex] = iVal;	
			
			// ActionIndex stops at 2. Later calls at 2 leave it there and rerun the start check
			// below, so the phase begins on whichever call finds both slot 2 entries filled.
			if(ActionIndex < 2)
				ActionIndex++;
			else
			{
				// if all the actions are filled (PLAYER'S ACTION; THEN AI ACTION), ALLOW THE EXECUTION
				if(P1Action[2] != ActionTypes.None && P2Action[2] != ActionTypes.None)
				{
					// States are built for all three slots only after both queues are complete,
					// since each slot pairs one move from each side.
					for(int x = 0;x <= 2;x++)
						GenerateActionState(x);
					
					if(AttackOpen)
						AttackActions.Play(true);

					if(DefenseOpen)
						DefenseActions.Play(true);

					if(BreakOpen)
						BreakActions.Play(true);

					// Because of this wait, BattleState changes on a later frame, not in the same
					// call that filled the last slot.
					yield return new WaitForSeconds(0.1f);
					
					BattleState = BattleStates.Action;
				}
				
				// INVISIBLE: WHEN THE LAST MOVE ALREADY HAS AN ACTION
				if(P1Action[2] != ActionTypes.None && ActionParent.active == true)
					ActionParent.SetActiveRecursively(false);
			}
		}
		else
		{
			// A Special fills every remaining slot from ActionIndex through 2, so one Special
			// commits the rest of the round. For example, at ActionIndex 1 it fills slots 1 and 2
			// and leaves slot 0 as it was.
			if(iVal == ActionTypes.Special)
			{
				while(ActionIndex <= 2)
				{
					P1Action[ActionIndex] = iVal;
					
					// The opponent's move for the same slot is produced before GenerateActionState
					// runs. Outside multiplayer, EnemyAction writes P2Action[ActionIndex] without
					// yielding, so StartCoroutine has made that write by the time it returns.
					if(AutoGenerate == true)
						GenerateAction();	
					else
						StartCoroutine(EnemyAction(ActionTypes.Attack));
					
					GenerateActionState(ActionIndex);
					// ActionIndex ends at 3 here, unlike the other paths, which stop it at 2.
					ActionIndex++;
				}			
				// This path makes no panel Play calls and has no wait, so the action phase starts
				// within the same call.
				BattleState = BattleStates.Action;
			}
			else
			{
				// Assign the action of the player
				P1Action[ActionIndex] = iVal;	
				
				// Count the number of player's moves.
				if(P1Action[ActionIndex] == ActionTypes.Attack)
					nattack++;
				// Each call raises at most one counter, chosen by the move just stored. A move not
				// listed here raises none.
				if(P1Action[ActionIndex] == ActionTypes.FastAttack)
					FastAttack++;
				if(P1Action[ActionIndex] == ActionTypes.ChargeAttack)
					ChargeAttack++;
				if(P1Action[ActionIndex] == ActionTypes.Defend)
					nBlock++;
				if(P1Action[ActionIndex] == ActionTypes.Counter)
					counter++;
				if(P1Action[ActionIndex] == ActionTypes.Taunt)
					taunt++;
				if(P1Action[ActionIndex] == ActionTypes.Break)
					nBreak++;
				if(P1Action[ActionIndex] == ActionTypes.DamageBreak)
					damageBreak++;
				if(P1Action[ActionIndex] == ActionTypes.HealthBreak)
					healthBreak++;
				
				//COMBO FEEDBACK FOR PC					
				if(nattack >= 3)
				{
					// The counters are fields and persist across rounds, so the three matching
					// moves need not be consecutive: Attack, Defend, Attack, Attack triggers Power
					// Attack on the fourth move. The checks run in a fixed order, and only the
					// first counter at three or more picks the combo.
					combo = ComboEffect.PowerAttack;
					p1ComboLabel.text = "Power Attack!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(FastAttack >= 3)
				{
					combo = ComboEffect.SpeedBonus;
					p1ComboLabel.text = "Double Speed Bonus!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(ChargeAttack >=3)
				{
					// Sets the player's special meter to 3, the same value at which the opponent
					// code below allows a Special.
					Game.Manager.P1Special = 3;
					combo = ComboEffect.FullTagBar;
					p1ComboLabel.text = "Full Recharge!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(healthBreak >=3)
				{
					// Heals 10% of the fighter's maximum health, truncated to an int and capped at
					// the maximum. With a maximum of 250 and 240 left, 25 is added and the
					// resulting 265 is clamped to 250.
					int addHealth = (int)(Game.Manager.P1.Health * 0.10f);
					
					Game.Manager.P1Health = Mathf.Clamp( addHealth+Game.Manager.P1Health, 0, Game.Manager.P1.Health);
					
					combo = ComboEffect.PlusHealth;
					p1ComboLabel.text = "Instant Health Bonus!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(nBreak>=3)
				{
					combo = ComboEffect.HealthDamageBonus;
					p1ComboLabel.text = "70/70 Combo!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(damageBreak>=3)
				{
					combo = ComboEffect.Critical;
					p1ComboLabel.text = "Critical Combo!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(taunt>=3)
				{
					// The taunt combo acts on the opponent: it empties P2Special and shows its
					// feedback on the right-hand label, which is only touched if it is assigned.
					Game.Manager.P2Special = 0;
					combo = ComboEffect.LoseEnemyBar;
					if(p2ComboLabel)
						p2ComboLabel.text = "Energy Drain!";
					if(p2ComboInOut)
						p2ComboInOut.Play("RightDamageInOut");
				}
				else if(nBlock >=3)
				{
					combo = ComboEffect.ReducedDamage;
					p1ComboLabel.text = "Bonus Armor Activated!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else if(counter>=3)
				{
					combo = ComboEffect.AddDamage;
					p1ComboLabel.text = "Counter Overload!";
					p1ComboInOut.Play("LeftDamageInOut");
				}
				else
				{
					// combo is overwritten on every move, so it reflects only the latest move and
					// falls back to None on the next move that completes no combo.
					combo = ComboEffect.None;
				}
				
				//Reset counters
				if(counter >= 3 || nBlock >= 3 ||taunt >= 3 ||damageBreak>=3||nBreak>=3||healthBreak>=3||ChargeAttack>=3||FastAttack >= 3||nattack >= 3)
				{
					// All nine counters are cleared together, so reaching one combo also discards
					// progress toward the others. For example, with two Defends and three Attacks,
					// nBlock is back at 0 after Power Attack.
					nattack = 0;
					FastAttack = 0;
					ChargeAttack = 0;
					nBlock = 0;
					taunt = 0;
					counter = 0;
					nBreak = 0;
					healthBreak = 0;
					damageBreak = 0;
				}
				
				// ActionIndex stops at 2, so the start check below reruns on every later call
				// until both queues are filled.
				if (ActionIndex < 2)
					ActionIndex++;
				else
				{
					if(AttackOpen)
						AttackActions.Play(true);
					
					if(DefenseOpen)
						DefenseActions.Play(true);
					
					if(BreakOpen)
						BreakActions.Play(true);

					// Here the wait and the panel Play calls come before the completeness check,
					// so the panels play even if the opponent's slot 2 is still empty.
					yield return new WaitForSeconds(0.1f);
					
					// If P2Action[2] is still None, no states are built and the round does not
					// start from this call.
					if(P1Action[2] != ActionTypes.None && P2Action[2] != ActionTypes.None)
					{
						for(int i = 0;i < 3 ; i++)
							GenerateActionState(i);
						
						BattleState = BattleStates.Action;
					}
					
					// Tutorial progress is checked only after the third move of a round is stored.
					// Which step follows depends on tutorialIndex and the handler's current Index.
					if(isTutorial && TutorialHandler.Manager.tutorialIndex > 0)
					{
						// In the first tutorial, steps before 6 advance directly, while at step 6
						// the third button is enabled instead of advancing.
						if(TutorialHandler.Manager.Index < 6 && TutorialHandler.Manager.tutorialIndex == 1)
							TutorialHandler.Manager.OnNext();
						else if(TutorialHandler.Manager.Index == 6 && TutorialHandler.Manager.tutorialIndex == 1)
							TutorialHandler.Manager.buttons[2].enabled = true;
						else if(TutorialHandler.Manager.tutorialIndex == 2 && TutorialHandler.Manager.Index < 10)
							TutorialHandler.Manager.OnNext();
						else if(TutorialHandler.Manager.tutorialIndex == 3)
							TutorialHandler.Manager.OnNext();
					}
				}
			}
		}
	}
	
	// Use for generation an action for the player and assigning it to the action slot of the enemy
	public IEnumerator AutoAction(ActionTypes iVal)
	{
		// Multiplayer handling matches AddAction, except that the turn timer is not reset and
		// ActionParent is left as it is.
		if(Game.Mode == GameModes.Multiplayer )
		{
			// Fill the slot only while it is still empty
			if(P1Action[ActionIndex] == ActionTypes.None)
				P1Action[ActionIndex] = iVal;	
			
			if(ActionIndex < 2)
				ActionIndex++;
			else
			{
				if(P1Action[2] !=  ActionTypes.None && P2Action[2] != ActionTypes.None)
				{
					for(int x = 0;x <= 2;x++)
						GenerateActionState(x);
					
					if(AttackOpen)
						AttackActions.Play(true);
					
					if(DefenseOpen)
						DefenseActions.Play(true);

					if(BreakOpen)
						BreakActions.Play(true);
					
					yield return new WaitForSeconds(0.1f);
					
					BattleState = BattleStates.Action;
				}
			}
		}
		else
		{	
			// Same Special handling as AddAction: every remaining slot becomes Special, each
			// paired with an opponent move and its state.
			if(iVal == ActionTypes.Special)
			{
				while(ActionIndex <= 2)
				{
					P1Action[ActionIndex] = iVal;
					
					if(AutoGenerate == true)
						GenerateAction();	
					else
						StartCoroutine(EnemyAction(ActionTypes.Attack));
					
					GenerateActionState(ActionIndex);
					ActionIndex++;
				}			
				BattleState = BattleStates.Action;
			}
			else
			{
				// Assign the action of the player
				P1Action[ActionIndex] = iVal;	
				// Unlike AddAction, the state for this slot is built as soon as the move is
				// stored, and no combo counters are touched.
				GenerateActionState(ActionIndex);
				
				if (ActionIndex < 2)
					ActionIndex++;
				else
				{
					// At the last slot the round starts after 0.1 seconds without checking
					// P2Action[2], unlike AddAction.
					if(AttackOpen)
						AttackActions.Play(true);
					
					if(DefenseOpen)
						DefenseActions.Play(true);

					if(BreakOpen)
						BreakActions.Play(true);
					
					yield return new WaitForSeconds(0.1f);
					
					BattleState = BattleStates.Action;
				}
			}
		}
	}
	
	// Use for generation AI's action
	public IEnumerator EnemyAction(ActionTypes iVal) 
	{
		// In multiplayer the opponent uses its own EnemyIndex and, like the player side, fills
		// only an empty slot, so a repeated input for a filled slot is ignored but still advances
		// the index. In other modes the move goes straight into the slot at the shared ActionIndex
		// without yielding.
		if(Game.Mode == GameModes.Multiplayer )
		{
			//USE WHEN PLAYERS ARE USING A REMOTE DEVICE
			if(P2Action[EnemyIndex] == ActionTypes.None)
				P2Action[EnemyIndex] = iVal;
			
			if(EnemyIndex < 2)
				EnemyIndex++;
			else
			{
				// Whichever of AddAction, AutoAction or EnemyAction completes the second slot 2
				// runs this same start sequence.
				if(P1Action[2] !=  ActionTypes.None && P2Action[2] != ActionTypes.None)
				{
					for(int x = 0;x <= 2;x++)
						GenerateActionState(x);
					
					if(AttackOpen)
						AttackActions.Play(true);
					
					if(DefenseOpen)
						DefenseActions.Play(true);

					if(BreakOpen)
						BreakActions.Play(true);
	
					yield return new WaitForSeconds(0.1f);

					BattleState = BattleStates.Action;
				}
			}
		}
		else
			P2Action[ActionIndex] = iVal;
	}
	
	/// <summary>
	/// Picks one opponent move and returns it without writing P2Action. It reads and sets the
	/// fields firstAction and SpecialCheck, so its results depend on earlier calls.
	/// </summary>
	public ActionTypes GetAction()
	{
		ActionTypes action = ActionTypes.None;
		
		float iRand = Random.value;

		if(Game.Manager != null)
		{
			// Check whether the enemy should open with its special move.
			Debug.Log("EnemySpecialCount:" + Game.Manager.P2Special);
			
			// The special roll runs only while the meter is at 3 and SpecialCheck is false.
			// SpecialCheck is true after one pass, so later calls skip the roll while it stays
			// true.
			if(Game.Manager.P2Special == 3 && SpecialCheck == false)
			{
				Debug.Log("Check for special");
				// The health ratio is InverseLerp(0, max, current), that is current/max clamped to
				// 0..1. With a maximum of 200 and 70 left, the ratio is 0.35 and this branch
				// applies. Two independent 50% rolls give about a 25% chance of opening with
				// Special.
				if (Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.40f && firstAction == ActionTypes.None && Game.Manager.P2Special == 3 )
				{
					Debug.Log("Enemy health is less than 40%.");
					iRand = Random.value * 100;
				
						if(iRand <= 50)
						{
							Debug.Log("Random number generated is " + iRand);
							
							if(Random.value * 100 <= 50)
							{
								firstAction = ActionTypes.Special;
							}
							else
							{
								SpecialCheck = true;
							}
						}
						else
						{
							SpecialCheck = true;
						}
				}
				else if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) >= 0.40f && Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.80f && firstAction == ActionTypes.None && Game.Manager.P2Special == 3 )
				{
					// Between 40% and 80% health both rolls must pass at 20%, which gives about a
					// 4% chance.
					Debug.Log("Enemy health is between 40-80%.");
					iRand = Random.value * 100;
					if(iRand <= 20)
					{
						Debug.Log("Random number generated is " + iRand);
						
						if(Random.value * 100 <= 20)
						{
							firstAction = ActionTypes.Special;
						}
						else
						{
							SpecialCheck = true;
						}
					}
					else
					{
						SpecialCheck = true;	
					}
				}
				else
				{
					// This else catches health of 80% or more, and also any health once
					// firstAction already holds a move, since both branches above require
					// firstAction to be None. Two 10% rolls give about a 1% chance.
					Debug.Log("Enemy health is " + (Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) * 100) + "%");
					iRand = Random.value * 100;
					if (iRand < 10)
					{
						Debug.Log("Random number generated is " + iRand);
						
						if(Random.value * 100 <= 10)
						{
							firstAction = ActionTypes.Special;
						}
						else
						{
							SpecialCheck = true;	
						}
					}
					else
					{
						SpecialCheck = true;
					}
				}
				// SpecialCheck ends up true after every pass through this block, whichever branch
				// ran.
				SpecialCheck = true;
				Debug.Log("Checked Special:" + SpecialCheck);
			}
			
			
			// Once firstAction is Special, every later call returns Special while firstAction
			// keeps that value.
			if(firstAction == ActionTypes.Special )
			{
				Debug.Log("First Action:" + firstAction);
				action = ActionTypes.Special;
			}
			else
			{
				// Weighted pick among three groups of enum values: 1 to 3, 4 to 6 and 7 to 9,
				// since Random.Range excludes its int maximum. Above 30% health the groups get
				// 30/30/40, and at or below 30% they get 25/25/50, with the larger share going to
				// the character type's favoured group.
				iRand = Random.value;
				switch(Game.Manager.P2.Type)
				{
				// For Power, the first 30% of rolls give 7 to 9, the next 30% give 4 to 6, and the
				// rest, including a roll of exactly 0, give 1 to 3.
				case CharacterType.Power:
					if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3f)
					{
						if (iRand > 0.00f && iRand <= 0.30f)
							action = (ActionTypes)Random.Range(7,10);
						
						else if (iRand >= 0.30f && iRand <= 0.60f)
							action = (ActionTypes)Random.Range(4,7);
						
						else
							action = (ActionTypes)Random.Range(1,4);
				
					}
					else
					{
						if (iRand > 0.00f && iRand <= 0.25f)
							action = (ActionTypes)Random.Range(7,10);
						
						else if (iRand >= 0.25f && iRand <= 0.50f)
							action = (ActionTypes)Random.Range(4,7);
						else
							action = (ActionTypes)Random.Range(1,4);
					}
					break;
				// Defense favours 4 to 6, with 1 to 3 and 7 to 9 sharing the rest equally.
				case CharacterType.Defense:
					if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3f)
					{
						if (iRand > 0.00f && iRand <= 0.30f)
							action = (ActionTypes)Random.Range(1,4);
						
						else if (iRand >= 0.30f && iRand <= 0.60f)
							action = (ActionTypes)Random.Range(7,10);
						else
							action = (ActionTypes)Random.Range(4,7);

					}
					else
					{
						if (iRand > 0.00f && iRand <= 0.25f)
							action = (ActionTypes)Random.Range(1,4);
						
						else if (iRand >= 0.25f && iRand <= 0.50f)
							action = (ActionTypes)Random.Range(7,10);
						else
							action = (ActionTypes)Random.Range(4,7);
					}
					break;
				// Speed favours 7 to 9, with 1 to 3 and 4 to 6 sharing the rest equally.
				case CharacterType.Speed:
					if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3f)
					{
						if (iRand > 0.00f && iRand <= 0.30f)
							action = (ActionTypes)Random.Range(1,4);
						
						else if (iRand >= 0.30f && iRand <= 0.60f)
							action = (ActionTypes)Random.Range(4,7);
						else
							action = (ActionTypes)Random.Range(7,10);
						
					}
					else
					{
						if (iRand > 0.00f && iRand <= 0.25f)
							action = (ActionTypes)Random.Range(1,4);
						
						else if (iRand >= 0.25f && iRand <= 0.50f)
							action = (ActionTypes)Random.Range(4,7);
						else
							action = (ActionTypes)Random.Range(7,10);
					}
					break;
				}
				
				// firstAction keeps the first move ever chosen. While it holds a move, the special
				// roll's firstAction == None tests fail.
				if(firstAction == ActionTypes.None)	
					firstAction = action;

				Debug.Log("First Action:" + firstAction);
			}
		}

		// Reached when nothing above assigned a move, for example when Game.Manager is null or
		// P2.Type matches no case. Random.Range(1, 9) yields a value from 1 to 8.
		if(action == ActionTypes.None)	// if aiAction does not give any action...
		{
			Debug.Log("aiAction is still None. forcing aiAction to have a value...");
			action = (ActionTypes)Random.Range(1, 9);	//...force to get a value
			
			if(firstAction == ActionTypes.None)	
				firstAction = action;

			Debug.Log("First Action after aiAction was force to have a value:" + firstAction);
		}
		
		Debug.Log("return:" + action);
		
		return action;
	}
	
	/// <summary>
	/// Writes the opponent's move for the current ActionIndex straight into P2Action. It may also
	/// start OnEnemySub, play a tell animation and update the opponent's combo counters.
	/// </summary>
	public void GenerateAction()
	{
		float iRand;

		// Check whether the enemy should switch to its sub character.
		if(ActionIndex == 0)
		{
			// A fighter swap is considered only at slot 0, so at most once per round. The lower
			// the health, the likelier the roll: 90% under 40%, 60% from 40% to 80%, and 20% above
			// that.
			if (Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.40f)
			{
				Debug.Log("Enemy health is less than 40%.");
				iRand = Random.value * 100;
				if(iRand <= 90)
				{
					Debug.Log("Random number generated is " + iRand);

					// A swap starts only when the other fighter has more health than the active
					// one, whichever of P2Temp or P2Sub is active. For example, with P2Temp active
					// at 30 and P2SubHealth at 120, the swap starts.
					if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth)
						StartCoroutine(OnEnemySub());
					else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth)
						StartCoroutine(OnEnemySub());
				}
			}
			else if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) >= 0.40f && Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.80f)
			{
				Debug.Log("Enemy health is between 40-80%.");
				iRand = Random.value * 100;
				if(iRand <= 60)
				{
					if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth)
						StartCoroutine(OnEnemySub());
					else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth)
						StartCoroutine(OnEnemySub());
				}	
			}
			else
			{
				Debug.Log("Enemy health is " + (Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) * 100) + "%");
				iRand = Random.value * 100;
				if(iRand < 20)
				{
					if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth)
						StartCoroutine(OnEnemySub());
					else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth)
						StartCoroutine(OnEnemySub());
				}
			}
		}
		
		// Unlike GetAction, SpecialCheck is set only when the outer roll fails. A success writes
		// Special into slot 0 only, and the test after this block copies it into later slots.
		if(Game.Manager.P2Special == 3 && ActionIndex == 0 && SpecialCheck == false)
		{
			if (Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.40f)
			{
				Debug.Log("Enemy health is less than 40%.");
				iRand = Random.value * 100;
				if(iRand <= 50)
				{
					Debug.Log("Random number generated is " + iRand);
					
					if(Random.value * 100 <= 50)
					{
						P2Action[0] = ActionTypes.Special;
					}
					else
					{
						// If the inner roll fails, the enemy may switch fighters, and slot 0 gets
						// an ordinary move below, as it does when the outer roll fails.
						// SpecialCheck stays false, so the roll can run again next round.
						if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth)
							StartCoroutine(OnEnemySub());
						else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth)
							StartCoroutine(OnEnemySub());
					}
				}
				else
				{
					SpecialCheck = true;
				}
			}
			else if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) >= 0.40f && Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.80f)
			{
				// Same two-roll scheme at 20% each, about 4% overall, with the same fallback to a
				// possible swap.
				Debug.Log("Enemy health is between 40-80%.");
				iRand = Random.value * 100;
				if(iRand <= 20)
				{
					Debug.Log("Random number generated is " + iRand);
					
					if(Random.value * 100 <= 20)
					{
						P2Action[0] = ActionTypes.Special;
					}
					else
					{
						if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth)
							StartCoroutine(OnEnemySub());
						else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth)
							StartCoroutine(OnEnemySub());
					}
				}
				else
				{
					SpecialCheck = true;	
				}
				
			}
			else
			{
				// At 80% health or more, both rolls use 10%.
				Debug.Log("Enemy health is " + (Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) * 100) + "%");
				iRand = Random.value * 100;
				if (iRand < 10)
				{
					Debug.Log("Random number generated is " + iRand);
					
					if(Random.value * 100 <= 10)
					{
						P2Action[0] = ActionTypes.Special;
					}
					else
					{
						if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth)
							StartCoroutine(OnEnemySub());
						else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth)
							StartCoroutine(OnEnemySub());
					}
				}
				else
				{
					SpecialCheck = true;
				}
			}
		}
		// Once slot 0 is Special and the meter is still 3, every later slot of the round is
		// Special too, and this path changes no combo counters.
		if(Game.Manager.P2Special == 3 && P2Action[0] == ActionTypes.Special )
		{
			P2Action[ActionIndex] = ActionTypes.Special;
		}
		else
		{
			// Same group weights as GetAction. iRand2 is a separate roll that decides whether a
			// tell animation plays.
			iRand = Random.value;
			float iRand2 = Random.Range(0f, 1f);
			// If P2.Type matches no case, the slot receives default(ActionTypes).
			ActionTypes action = default(ActionTypes);
			switch(Game.Manager.P2.Type)
			{
				case CharacterType.Power:
					if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3f)
					{
						if (iRand > 0.00f && iRand <= 0.30f)
						{
							// The tell always matches the group picked: TellBreak with 7 to 9,
							// TellBlock with 4 to 6 and TellAttack with 1 to 3. Its chance runs
							// from 5% to 15%. For example, for Power at or below 30% health, a
							// move from 1 to 3 shows TellAttack 15% of the time.
							action = (ActionTypes)Random.Range(7,10);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellBreak);
						}
						else if (iRand >= 0.30f && iRand <= 0.60f)
						{
							action = (ActionTypes)Random.Range(4,7);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellBlock);
						}
						else
						{
							action = (ActionTypes)Random.Range(1,4);
							if(iRand2 <= 0.10f)
								P2Animator.PlayGroup(AnimGroup.TellAttack);
						}
					}
					else
					{
						if (iRand > 0.00f && iRand <= 0.25f)
						{
							action = (ActionTypes)Random.Range(7,10);
							if(iRand2 <= 0.10f)
								P2Animator.PlayGroup(AnimGroup.TellBreak);
						}
						else if (iRand >= 0.25f && iRand <= 0.50f)
						{
							action = (ActionTypes)Random.Range(4,7);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellBlock);
						}
						else
						{
							action = (ActionTypes)Random.Range(1,4);
							if(iRand2 <= 0.15f)
								P2Animator.PlayGroup(AnimGroup.TellAttack);
						}
					}
					break;
				case CharacterType.Defense:
					if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3f)
					{
						if (iRand > 0.00f && iRand <= 0.30f)
						{
							action = (ActionTypes)Random.Range(1,4);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellAttack);
						}
						else if (iRand >= 0.30f && iRand <= 0.60f)
						{
							action = (ActionTypes)Random.Range(7,10);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellBreak);
						}
						else
						{
							action = (ActionTypes)Random.Range(4,7);
							if(iRand2 <= 0.10f)
								P2Animator.PlayGroup(AnimGroup.TellBlock);
						}
					}
					else
					{
						if (iRand > 0.00f && iRand <= 0.25f)
						{
							action = (ActionTypes)Random.Range(1,4);
							if(iRand2 <= 0.10f)
								P2Animator.PlayGroup(AnimGroup.TellAttack);
						}
						else if (iRand >= 0.25f && iRand <= 0.50f)
						{
							action = (ActionTypes)Random.Range(7,10);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellBreak);
						}
						else
						{
							action = (ActionTypes)Random.Range(4,7);
							if(iRand2 <= 0.15f)
								P2Animator.PlayGroup(AnimGroup.TellBlock);
						}
					}
					break;
				case CharacterType.Speed:
					if(Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3f)
					{
						if (iRand > 0.00f && iRand <= 0.30f)
						{
							action = (ActionTypes)Random.Range(1,4);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellAttack);
						}
						else if (iRand >= 0.30f && iRand <= 0.60f)
						{
							action = (ActionTypes)Random.Range(4,7);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellBlock);
						}
						else
						{
							action = (ActionTypes)Random.Range(7,10);
							if(iRand2 <= 0.10f)
								P2Animator.PlayGroup(AnimGroup.TellBreak);
						}
					}
					else
					{
						if (iRand > 0.00f && iRand <= 0.25f)
						{
							action = (ActionTypes)Random.Range(1,4);
							if(iRand2 <= 0.05f)
								P2Animator.PlayGroup(AnimGroup.TellAttack);
						}
						else if (iRand >= 0.25f && iRand <= 0.50f)
						{
							action = (ActionTypes)Random.Range(4,7);
							if(iRand2 <= 0.10f)
								P2Animator.PlayGroup(AnimGroup.TellBlock);
						}
						else
						{
							action = (ActionTypes)Random.Range(7,10);
							if(iRand2 <= 0.15f)
								P2Animator.PlayGroup(AnimGroup.TellBreak);
						}
					}
					break;
			}
			
			P2Action[ActionIndex] = action;
		
			// Count the number of enemy's moves.
			if(P2Action[ActionIndex] == ActionTypes.Attack)
				p2nattack++;
			// The opponent's counters mirror the player's in AddAction: they persist across
			// rounds, one is raised per generated move, and only the non-Special path reaches
			// them.
			if(P2Action[ActionIndex] == ActionTypes.FastAttack)
				p2FastAttack++;
			if(P2Action[ActionIndex] == ActionTypes.ChargeAttack)
				p2ChargeAttack++;
			if(P2Action[ActionIndex] == ActionTypes.Defend)
				p2nBlock++;
			if(P2Action[ActionIndex] == ActionTypes.Counter)
				p2counter++;
			if(P2Action[ActionIndex] == ActionTypes.Taunt)
				p2taunt++;
			if(P2Action[ActionIndex] == ActionTypes.Break)
				p2nBreak++;
			if(P2Action[ActionIndex] == ActionTypes.DamageBreak)
				p2damageBreak++;
			if(P2Action[ActionIndex] == ActionTypes.HealthBreak)
				p2healthBreak++;
			
			//COMBO FEEDBACK FOR PC					
			if(p2nattack >= 3)
			{
				// Same priority order and effects as the player's combos, applied to the
				// opponent's side. p2combo returns to None on any move that completes no combo.
				p2combo = ComboEffect.PowerAttack;
				p2ComboLabel.text = "Power Attack!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else if(p2FastAttack >= 3)
			{
				p2combo = ComboEffect.SpeedBonus;
				p2ComboLabel.text = "Double Speed Bonus!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else if(p2ChargeAttack >=3)
			{
				Game.Manager.P2Special = 3;
				p2combo = ComboEffect.FullTagBar;
				p2ComboLabel.text = "Full Recharge!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else if(p2healthBreak >=3)
			{
				// Heals 10% of the opponent fighter's maximum health, truncated and capped. With a
				// maximum of 300 and 290 left, 30 is added and the resulting 320 is clamped to
				// 300.
				int addHealth = (int)(Game.Manager.P2.Health * 0.10f);
				
				Game.Manager.P2Health = Mathf.Clamp( addHealth+Game.Manager.P2Health, 0, Game.Manager.P2.Health);
				
				p2combo = ComboEffect.PlusHealth;
				p2ComboLabel.text = "Instant Health Bonus!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else if(p2nBreak>=3)
			{
				p2combo = ComboEffect.HealthDamageBonus;
				p2ComboLabel.text = "70/70 Combo!";
				p2ComboInOut.Play("RightDamageInOut");

			}
			else if(p2damageBreak>=3)
			{
				p2combo = ComboEffect.Critical;
				p2ComboLabel.text = "Critical Combo!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else if(p2taunt>=3)
			{
				// The opponent's taunt combo empties the player's special meter and reports it on
				// the player's left-hand label.
				Game.Manager.P1Special = 0;
				p2combo = ComboEffect.LoseEnemyBar;
				p1ComboLabel.text = "Energy Drain!";
				p1ComboInOut.Play("LeftDamageInOut");
			}
			else if(p2nBlock >=3)
			{
				p2combo = ComboEffect.ReducedDamage;
				p2ComboLabel.text = "Bonus Armor Activated!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else if(p2counter>=3)
			{
				p2combo = ComboEffect.AddDamage;
				p2ComboLabel.text = "Counter Overload!";
				p2ComboInOut.Play("RightDamageInOut");
			}
			else
			{
				p2combo = ComboEffect.None;
			}
			
			// Reset counters
			if(p2counter >= 3 || p2nBlock >= 3 ||p2taunt >= 3 ||p2damageBreak>=3||p2nBreak>=3||p2healthBreak>=3||p2ChargeAttack>=3||p2FastAttack >= 3||p2nattack >= 3)
			{
				// Every opponent counter is cleared once any reaches three, so progress toward the
				// other combos is lost.
				p2nattack = 0;
				p2FastAttack = 0;
				p2ChargeAttack = 0;
				p2nBlock = 0;
				p2taunt = 0;
				p2counter = 0;
				p2nBreak = 0;
				p2healthBreak = 0;
				p2damageBreak = 0;
			}
		}
	}
}
