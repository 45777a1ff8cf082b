/*
 * Runs the player's part of a battle turn. It records up to three chosen actions in P1Action,
 * counts repeated picks toward combo bonuses, moves BattleState through its phases and swaps the
 * active fighter with the tag partner. ComboAction and PlayerAction fill slots 0 to 2 through
 * ActionIndex. After the last slot is filled, they run GenerateActionState for every slot and
 * switch to the Action state. ProcessBattleState handles the Start, BonusChance, Select and End
 * states, and End restores any tagged-in fighter before it clears P1Temp and P2Temp. Tag swaps
 * fighter objects, stats, health and HUD between P1 and P1Sub.
 */
using UnityEngine;
using System.Collections;

public partial class BattleController : MonoBehaviour {

	/// <summary>
	/// Fills the current action slot and, outside multiplayer, raises the counter for the chosen
	/// action. A combo fires once any counter reaches three. In multiplayer the counters are not
	/// touched.
	/// </summary>
	public IEnumerator ComboAction(ActionTypes iVal) {
		if (Game.Mode == GameModes.Multiplayer) {
			// Each multiplayer pick restarts the selection timer.
			ActionCounter = MaxActionTime;
			// A slot that already holds an action keeps it, and the new pick is dropped for that
			// slot.
			if (P1Action[ActionIndex] == ActionTypes.None)
				P1Action[ActionIndex] = iVal;

			if (ActionIndex < 2) {
				ActionIndex++;
			} else {
				// The turn resolves only when both players have filled their third slot. Otherwise
				// ActionIndex stays at 2 and the state does not change.
				if (P1Action[2] != ActionTypes.None && P2Action[2] != ActionTypes.None) {
					for (int i = 0; i <= 2; i++)
						GenerateActionState(i);
					if (AttackOpen) AttackActions.Play(true);
					if (DefenseOpen) DefenseActions.Play(true);
					if (BreakOpen) BreakActions.Play(true);
					yield return new WaitForSeconds(0.1f);
					BattleState = BattleStates.Action;
				}
				// The panel is hidden as soon as this player's third slot is filled, even while
				// the other player is still choosing.
				if (P1Action[2] != ActionTypes.None && ActionParent.active)
					ActionParent.SetActiveRecursively(false);
			}
		} else if (iVal == ActionTypes.Special) {
			// Special fills every remaining slot. For example, at ActionIndex 1 both slots 1 and 2
			// become Special and ActionIndex ends at 3, not 2 as in the other branches.
			while (ActionIndex <= 2) {
				P1Action[ActionIndex] = iVal;
				GenerateActionState(ActionIndex);
				ActionIndex++;
			}
			BattleState = BattleStates.Action;
		} else {
			P1Action[ActionIndex] = iVal;

			// These counters are not cleared between turns, so picks add up across turns until one
			// reaches three. For example, Attack, Attack, Defend and then a later Attack gives
			// Power Attack.
			ActionTypes picked = P1Action[ActionIndex];
			if (picked == ActionTypes.Attack) nattack = nattack + 1;
			if (picked == ActionTypes.FastAttack) FastAttack = FastAttack + 1;
			if (picked == ActionTypes.ChargeAttack) ChargeAttack = ChargeAttack + 1;
			if (picked == ActionTypes.Defend) nBlock = nBlock + 1;
			if (picked == ActionTypes.Counter) counter = counter + 1;
			if (picked == ActionTypes.Taunt) taunt = taunt + 1;
			if (picked == ActionTypes.Break) nBreak = nBreak + 1;
			if (picked == ActionTypes.DamageBreak) damageBreak = damageBreak + 1;
			if (picked == ActionTypes.HealthBreak) healthBreak = healthBreak + 1;

			// Each pick raises at most one counter, and all counters are cleared once any reaches
			// three. So only one counter can be at three here, and the order of this chain never
			// chooses between combos.
			if (nattack >= 3) {
				combo = ComboEffect.PowerAttack;
				p1ComboLabel.text = "Power Attack!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (FastAttack >= 3) {
				combo = ComboEffect.SpeedBonus;
				p1ComboLabel.text = "Double Speed Bonus!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (ChargeAttack >= 3) {
				Game.Manager.P1Special = 3;
				combo = ComboEffect.FullTagBar;
				p1ComboLabel.text = "Full Recharge!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (healthBreak >= 3) {
				// Heals a tenth of P1.Health without going past it. With 200 maximum and 150
				// current, the result is 170. With 190 current, the sum of 210 is clamped to 200.
				int heal = (int)(Game.Manager.P1.Health * 0.1f);
				Game.Manager.P1Health = Mathf.Clamp(heal + Game.Manager.P1Health, 0, Game.Manager.P1.Health);
				combo = ComboEffect.PlusHealth;
				p1ComboLabel.text = "Instant Health Bonus!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (nBreak >= 3) {
				combo = ComboEffect.HealthDamageBonus;
				p1ComboLabel.text = "70/70 Combo!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (damageBreak >= 3) {
				combo = ComboEffect.Critical;
				p1ComboLabel.text = "Critical Combo!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (taunt >= 3) {
				// Taunt empties the opponent's special bar, and the message shows on the
				// opponent's side only if those UI objects exist.
				Game.Manager.P2Special = 0;
				combo = ComboEffect.LoseEnemyBar;
				if (p2ComboLabel) p2ComboLabel.text = "Energy Drain!";
				if (p2ComboInOut) p2ComboInOut.Play("RightDamageInOut");
			} else if (nBlock >= 3) {
				combo = ComboEffect.ReducedDamage;
				p1ComboLabel.text = "Bonus Armor Activated!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else if (counter >= 3) {
				combo = ComboEffect.AddDamage;
				p1ComboLabel.text = "Counter Overload!";
				p1ComboInOut.Play("LeftDamageInOut");
			} else {
				// After the reset below, the next pick leaves every counter at or below one, so
				// combo returns to None. A combo effect therefore lasts only until the next pick.
				combo = ComboEffect.None;
			}

			if (counter >= 3 || nBlock >= 3 || taunt >= 3 || damageBreak >= 3 || nBreak >= 3 ||
				healthBreak >= 3 || ChargeAttack >= 3 || FastAttack >= 3 || nattack >= 3) {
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

			if (ActionIndex < 2) {
				ActionIndex++;
			} else {
				// The check of both third slots runs only after this wait.
				yield return new WaitForSeconds(0.1f);

				if (P1Action[2] != ActionTypes.None && P2Action[2] != ActionTypes.None) {
					for (int i = 0; i < 3; i++)
						GenerateActionState(i);
					BattleState = BattleStates.Action;
				}

				// Moves the tutorial on according to its tutorialIndex and Index once the third
				// slot is filled.
				if (isTutorial && TutorialHandler.Manager.tutorialIndex > 0) {
					TutorialHandler tutorial = TutorialHandler.Manager;
					if (tutorial.Index < 6 && tutorial.tutorialIndex == 1)
						tutorial.OnNext();
					else if (tutorial.Index == 6 && tutorial.tutorialIndex == 1)
						tutorial.buttons[2].enabled = true;
					else if (tutorial.tutorialIndex == 2 && tutorial.Index < 10)
						tutorial.OnNext();
					else if (tutorial.tutorialIndex == 3)
						tutorial.OnNext();
				}
			}
		}
	}

	/// <summary>
	/// Same slot filling as ComboAction but with no combo counters. Outside multiplayer, the normal
	/// branch switches to Action without checking P2Action.
	/// </summary>
	public IEnumerator PlayerAction(ActionTypes iVal) {
		if (Game.Mode == GameModes.Multiplayer) {
			if (P1Action[ActionIndex] == ActionTypes.None)
				P1Action[ActionIndex] = iVal;

			if (ActionIndex < 2) {
				ActionIndex++;
			} else if (P1Action[2] != ActionTypes.None && P2Action[2] != ActionTypes.None) {
				for (int i = 0; i <= 2; i++)
					GenerateActionState(i);
				if (AttackOpen) AttackActions.Play(true);
				if (DefenseOpen) DefenseActions.Play(true);
				if (BreakOpen) BreakActions.Play(true);
				yield return new WaitForSeconds(0.1f);
				BattleState = BattleStates.Action;
			}
		} else if (iVal == ActionTypes.Special) {
			while (ActionIndex <= 2) {
				P1Action[ActionIndex] = iVal;
				// Each slot filled by Special also gets one enemy action, either generated or
				// started as an Attack coroutine.
				if (AutoGenerate)
					GenerateAction();
				else
					StartCoroutine(EnemyAction(ActionTypes.Attack));
				GenerateActionState(ActionIndex);
				ActionIndex++;
			}
			BattleState = BattleStates.Action;
		} else {
			P1Action[ActionIndex] = iVal;
			// The slot's action state is built right away, not for all three slots at the end as
			// in ComboAction.
			GenerateActionState(ActionIndex);

			if (ActionIndex < 2) {
				ActionIndex++;
			} else {
				if (AttackOpen) AttackActions.Play(true);
				if (DefenseOpen) DefenseActions.Play(true);
				if (BreakOpen) BreakActions.Play(true);
				yield return new WaitForSeconds(0.1f);
				BattleState = BattleStates.Action;
			}
		}
	}

	/// <summary>
	/// Does work based on the current BattleState. Start returns early until both sides are ready,
	/// so it has to be called again to move on.
	/// </summary>
	public IEnumerator ProcessBattleState() {
		if (BattleState == BattleStates.Start) {
			if (!PlayerReady || !EnemyReady)
				yield break;

			BattleState = BattleStates.Select;
			// In single-player modes, enemy actions are generated here only when no CardMonte
			// instance exists.
			if (Game.Mode != GameModes.Multiplayer && CardMonte.Instance == null && AutoGenerate)
				GenerateAction();
			Game.isCameraReady = true;
			// Waits one frame after marking the camera ready before opening the intermission.
			yield return null;

			CameraController.Manager.SendMessage("OpenIntermission", SendMessageOptions.DontRequireReceiver);
			if (Game.Mode == GameModes.Multiplayer && P1Action[ActionIndex] == ActionTypes.None) {
				Manager.P1DamageType.text = string.Empty;
				// Shows the remaining action time in the damage indicator while this player's
				// current slot is empty.
				Manager.P1Damage.text = ActionCounter + string.Empty;
				Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
			}
		} else if (BattleState == BattleStates.BonusChance) {
			BtnScreen.enabled = false;
			// A sum of exactly 3 or -3 sets the bonus state, and any other value leaves
			// Game.BonusState unchanged. The sum is reset in every case.
			if (P1ActionSum == 3)
				Game.BonusState = ActionStates.P2Defend;
			else if (P1ActionSum == -3)
				Game.BonusState = ActionStates.P2Attack;
			P1ActionSum = 0;
			BattleState = BattleStates.Bonus;
		} else if (BattleState == BattleStates.Select) {
			P1ActionTweener.Play(false);
			P2ActionTweener.Play(false);
			slotMachine.Reset();

			if (Game.Mode == GameModes.Multiplayer) {
				// While any action panel is open, the timer is refilled and the rest of Select is
				// skipped.
				if (AttackOpen || DefenseOpen || BreakOpen) {
					ActionCounter = MaxActionTime;
					yield break;
				}
				if (P1Action[ActionIndex] == ActionTypes.None) {
					Manager.P1DamageType.text = string.Empty;
					Manager.P1Damage.text = ActionCounter + string.Empty;
					Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
				}
			} else if (CardMonte.Instance != null) {
				CardMonte.Instance.initializing = false;
			}
		} else if (BattleState == BattleStates.End) {
			if (Game.Mode == GameModes.Survival) {
				// If the current node still has enemies left, the next enemy is assigned.
				// Otherwise the node is finished.
				if (Survival.CurrentNodeProgress < Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount) {
					Survival.CurrentNodeProgress++;
					Survival.Manager.AssignEnemy();

					// P1 equal to P1Sub means Tag has brought the partner in. The original fighter
					// and its saved health are restored from P1Temp, and the partner's health goes
					// back into P1SubHealth.
					if (Game.Manager.P1 == Game.Manager.P1Sub) {
						if (Game.Manager.P1Temp.Name != string.Empty) {
							Game.Manager.P1Sub = Game.Manager.P1;
							Game.Manager.P1 = Game.Manager.P1Temp;
							Game.Manager.P1SubHealth = Game.Manager.P1Health;
							Game.Manager.P1Health = Game.Manager.P1TempHealth;
						} else {
							Debug.Log("Game.Manager.P1Temp is null");
						}
					} else {
						// With the main fighter active, its current health is saved so that a
						// later tag-back restores it.
						Game.Manager.P1TempHealth = Game.Manager.P1Health;
					}

					if (Game.Manager.P2 == Game.Manager.P2Sub) {
						if (Game.Manager.P2Temp.Name != string.Empty) {
							Game.Manager.P2Sub = Game.Manager.P2;
							Game.Manager.P2 = Game.Manager.P2Temp;
						} else {
							Debug.Log("Game.Manager.P2Temp is null");
						}
					}

					// A win against a non-final enemy reloads the level for the next fight. A loss
					// fades out to the character panel.
					if (HasWon) {
						Game.Manager.ReloadLevel();
					} else {
						Game.Manager.FadeToObject(lifeBars, characterPanel);
						Game.isCameraReady = false;
					}
				} else {
					if (Game.Manager.P1 == Game.Manager.P1Sub) {
						if (Game.Manager.P1Temp.Name != string.Empty) {
							Game.Manager.P1Sub = Game.Manager.P1;
							Game.Manager.P1 = Game.Manager.P1Temp;
							Game.Manager.P1SubHealth = Game.Manager.P1Health;
							Game.Manager.P1Health = Game.Manager.P1TempHealth;
						} else {
							Debug.Log("Game.Manager.P1Temp is null");
						}
					}

					if (Game.Manager.P2 == Game.Manager.P2Sub) {
						if (Game.Manager.P2Temp.Name != string.Empty) {
							Game.Manager.P2Sub = Game.Manager.P2;
							Game.Manager.P2 = Game.Manager.P2Temp;
						} else {
							Debug.Log("Game.Manager.P2Temp is null");
						}
					}

					// Experience and node results are granted only for a win against the node's
					// last enemy.
					if (HasWon) {
						AllocateExp();
						Survival.Manager.ProcessNodeResults();
					}
					Game.Manager.FadeToObject(lifeBars, characterPanel);
					Game.isCameraReady = false;
				}
			} else {
				Game.Manager.FadeToObject(lifeBars, characterPanel);
				Game.isCameraReady = false;

				// Outside Survival the fighters are swapped back but health is not restored.
				if (Game.Manager.P1 == Game.Manager.P1Sub) {
					Game.Manager.P1Sub = Game.Manager.P1;
					Game.Manager.P1 = Game.Manager.P1Temp;
				}
				if (Game.Manager.P2 == Game.Manager.P2Sub) {
					Game.Manager.P2Sub = Game.Manager.P2;
					Game.Manager.P2 = Game.Manager.P2Temp;
				}

				if (HasWon) {
					if (!Game.Manager.P1.Pregen)
						AllocateExp();

					// The saved sheet layout is: 0 Health, 1 Attack, 2 Defense, 3 Throw, 4 to 6
					// the matching Exp values, 7 Level, 8 Unlocked as 1 or 0, 9 ArcadeLevel.
					float[] sheetData = null;
					CharacterSheet sheet = null;

					if (Game.Mode == GameModes.Story)
						Campaign.CurrentNode.Finished = true;

					if (Game.Mode == GameModes.Arcade) {
						sheet = Character.Manager.Characters[Game.P2Index];
						// ArcadeLevel goes up only when the opponent was beaten at the current
						// arcade level and the level is below 99. The sheet is then saved under
						// the character's name plus "CharacterSheet".
						if (Game.Manager.P2.Level == sheet.ArcadeLevel && sheet.ArcadeLevel < 99) {
							sheet.ArcadeLevel = sheet.ArcadeLevel + 1;
							sheetData = new float[10];
							sheetData[7] = sheet.Level;
							sheetData[0] = sheet.Health;
							sheetData[1] = sheet.Attack;
							sheetData[2] = sheet.Defense;
							sheetData[3] = sheet.Throw;
							sheetData[4] = sheet.AttackExp;
							sheetData[5] = sheet.DefenseExp;
							sheetData[6] = sheet.ThrowExp;
							sheetData[8] = sheet.Unlocked ? 1 : 0;
							sheetData[9] = sheet.ArcadeLevel;
							ArrayPrefs.SetFloatArray(sheet.Name + "CharacterSheet", sheetData);
						}
					}

					// Beating a locked opponent at index 9 or above saves its sheet with Unlocked
					// set to 1 and unlocks it in memory.
					if (!Game.Manager.P2.Unlocked && Game.P2Index >= 9) {
						sheet = Character.Manager.Characters[Game.P2Index];
						sheetData = new float[10];
						sheetData[7] = sheet.Level;
						sheetData[0] = sheet.Health;
						sheetData[1] = sheet.Attack;
						sheetData[2] = sheet.Defense;
						sheetData[3] = sheet.Throw;
						sheetData[4] = sheet.AttackExp;
						sheetData[5] = sheet.DefenseExp;
						sheetData[6] = sheet.ThrowExp;
						sheetData[8] = 1;
						sheetData[9] = sheet.ArcadeLevel;
						ArrayPrefs.SetFloatArray(sheet.Name + "CharacterSheet", sheetData);
						Character.Manager.Characters[Game.P2Index].Unlocked = true;
					}

					if (!Game.BattleArena.Unlocked)
						Game.BattleArena.Unlocked = true;
				}
			}

			// These are cleared last because the swap-back steps above read them.
			Game.Manager.P1Temp = null;
			Game.Manager.P2Temp = null;
		}
	}

	/// <summary>
	/// Swaps the active fighter with the tag partner over several timed steps. It refuses to run
	/// during animations, the Action state or while an action state is pending. The tagging flag
	/// stops a second call from overlapping one that is still running.
	/// </summary>
	public IEnumerator Tag() {
		if (P1Animator.isAnimating || BattleState == BattleStates.Action || Game.ActionState[0] != ActionStates.None)
			yield break;
		if (tagging)
			yield break;

		tagging = true;
		BeamDown.Play(true);

		string displayName;
		// The direction depends on which object owns the current animator: P1's own means the
		// partner comes in, anything else means the main fighter comes back.
		if (P1Animator == P1.GetComponent<AnimationController>()) {
			yield return new WaitForSeconds(0.2f);
			P1.SetActive(false);
			P1Camera.transform.parent = null;

			yield return new WaitForSeconds(0.2f);
			P1Sub.SetActive(true);

			CameraController cameras = CameraController.Manager;
			// The intro camera is switched only during intermission, and only when the main
			// fighter's intro camera is the selected one.
			if (cameras.isIntermission && cameras.p1SubIntroCam != null && cameras.SelectedCamera == cameras.P1IntroCam) {
				cameras.SelectedCamera = cameras.p1SubIntroCam;
				cameras.P1IntroCam.enabled = false;
				cameras.p1SubIntroCam.enabled = true;
				cameras.p1SubIntroCam.gameObject.SetActive(true);
			}

			P1Animator = P1Sub.GetComponent<AnimationController>();
			P1Camera.transform.parent = P1Sub.transform;
			P1Animator.PlayGroup(AnimGroup.Idle);

			// P1Temp and P1TempHealth are saved before P1 and P1Health are overwritten. End
			// processing and the reverse branch rely on these saved values.
			Game.Manager.P1Temp = Game.Manager.P1;
			Game.Manager.P1TempHealth = Game.Manager.P1Health;
			Game.Manager.P1Health = Game.Manager.P1SubHealth;
			Game.Manager.P1 = Game.Manager.P1Sub;

			displayName = loc.Get(Game.Manager.P1Sub.Name);
			if (displayName != P1Name.text)
				P1Name.text = displayName;
			P1Portrait.spriteName = Game.Manager.P1Sub.Name + " Hex";
			P1SubPortrait.spriteName = Game.Manager.P1Temp.Name + " Hex";
			P1Animator.isAnimating = false;
		} else {
			yield return new WaitForSeconds(0.2f);
			P1Sub.SetActive(false);
			P1Camera.transform.parent = null;

			CameraController cameras = CameraController.Manager;
			if (cameras.isIntermission && cameras.p1SubIntroCam != null && cameras.SelectedCamera == cameras.p1SubIntroCam) {
				cameras.SelectedCamera = cameras.P1IntroCam;
				cameras.P1IntroCam.enabled = true;
				cameras.p1SubIntroCam.enabled = false;
				cameras.p1SubIntroCam.gameObject.SetActive(false);
			}

			yield return new WaitForSeconds(0.2f);
			P1.SetActive(true);
			P1Animator = P1.GetComponent<AnimationController>();
			P1Camera.transform.parent = P1.transform;
			P1Animator.PlayGroup(AnimGroup.Idle);

			// This reverses the earlier swap, so the partner's health is stored back into
			// P1SubHealth before the main fighter's saved health is restored.
			Game.Manager.P1Sub = Game.Manager.P1;
			Game.Manager.P1SubHealth = Game.Manager.P1Health;
			Game.Manager.P1Health = Game.Manager.P1TempHealth;
			Game.Manager.P1 = Game.Manager.P1Temp;

			displayName = loc.Get(Game.Manager.P1.Name);
			if (displayName != P1Name.text)
				P1Name.text = displayName;
			P1Portrait.spriteName = Game.Manager.P1.Name + " Hex";
			P1SubPortrait.spriteName = Game.Manager.P1Sub.Name + " Hex";
			P1Animator.isAnimating = false;
		}

		CharacterType type = Game.Manager.P1.Type;
		if (type == CharacterType.Power)
			P1Type.spriteName = "PowerType";
		else if (type == CharacterType.Defense)
			P1Type.spriteName = "DefenseType";
		else if (type == CharacterType.Speed)
			P1Type.spriteName = "SpeedType";

		// The bar gets current health as a fraction of P1.Health. For example, 75 of 150 gives
		// 0.5, and the HP text rounds up.
		float healthRatio = Mathf.InverseLerp(0, Game.Manager.P1.Health, Game.Manager.P1Health);
		P1HealthBar.sliderValue = healthRatio;
		P1HP.text = "HP: " + Mathf.Ceil(Game.Manager.P1Health);
		// The flag is cleared before the tutorial step, so another tag can start from here on.
		tagging = false;

		if (isTutorial && TutorialHandler.Manager.tutorialIndex == 1 && TutorialHandler.Manager.Index < 6)
			TutorialHandler.Manager.OnNext();
		else if (isTutorial && TutorialHandler.Manager.tutorialIndex == 1 && TutorialHandler.Manager.Index == 6)
			TutorialHandler.Manager.buttons[2].enabled = true;
	}
}
