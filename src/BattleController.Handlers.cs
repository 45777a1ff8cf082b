/*
 * Resolves each round's pair of player and enemy action choices into an action state and a counter
 * state per slot. It also handles the button callbacks that queue actions, toggle the three action
 * menus, and move the battle state machine forward. Player buttons start the AddAction coroutine
 * and enemy hooks start EnemyAction; GenerateActionState then reads the P1Action and P2Action
 * arrays by slot index. The ActionScale methods keep the attack, defense and break menus from
 * staying open together, and OnStateEnd runs the wrap-up for whichever BattleState is ending. In
 * multiplayer, OnDamageEnd and AutoActionCheck tick ActionCounter down, show it on the P1 damage
 * indicator, and can start a random AutoAction.
 */
using UnityEngine;
using System.Collections;

public partial class BattleController : MonoBehaviour
{
	/// <summary>
	/// Writes Game.ActionState[iVal] (the action that plays) and Game.CounterState[iVal] (a
	/// follow-up action, or None) for one slot, then returns the ActionState. Where both sides pick
	/// comparable actions, speed decides with a strict P1Speed &lt; P2Speed test, so a tie goes to
	/// P1. For example, if P1 has speed 5 with SpeedBonus (doubled to 10) and P2 has 8, Attack
	/// against Attack gives P1Attack with P2Attack as the counter.
	/// </summary>
	public virtual ActionStates GenerateActionState(int iVal) {
		// Only for slot 2: if one side used Special in slot 0 and the other chose Defend in all
		// three slots, slot 0 is rewritten to a DefendSpecial state with no counter. The method
		// then returns default(ActionStates) without resolving slot 2, so Game.ActionState[2]
		// keeps its old value.
		if (iVal == 2) {
			if (P1Action[0] == ActionTypes.Special && P2Action[0] == ActionTypes.Defend && P2Action[1] == ActionTypes.Defend && P2Action[2] == ActionTypes.Defend) {
				Game.ActionState[0] = ActionStates.P2DefendSpecial;
				Game.CounterState[0] = ActionStates.None;
				return default(ActionStates);
			}
			else if (P2Action[0] == ActionTypes.Special && P1Action[0] == ActionTypes.Defend && P1Action[1] == ActionTypes.Defend && P1Action[2] == ActionTypes.Defend) {
				Game.ActionState[0] = ActionStates.P1DefendSpecial;
				Game.CounterState[0] = ActionStates.None;
				return default(ActionStates);
			}
		}
		// A SpeedBonus combo doubles that side's speed for every speed comparison in this call;
		// combo applies to P1 and p2combo to P2.
		float P1Speed = combo == ComboEffect.SpeedBonus ? Game.Manager.P1.Speed*2 : Game.Manager.P1.Speed;
		float P2Speed = p2combo == ComboEffect.SpeedBonus ? Game.Manager.P2.Speed*2 : Game.Manager.P2.Speed;
		// The outer switch is on P1's action and the inner one on P2's. A pairing with no matching
		// case, such as a P1 action of None, writes nothing, and the method returns whatever
		// Game.ActionState[iVal] already held.
		switch (P1Action[iVal]) {
		case ActionTypes.Attack:
			switch (P2Action[iVal]) {
			case ActionTypes.Attack:
				// Same-type clashes set ActionState and CounterState to mirror images, so the
				// slower side still acts second through the counter state.
				Game.ActionState[iVal] = P1Speed < P2Speed ? ActionStates.P2Attack : ActionStates.P1Attack;
				Game.CounterState[iVal] = P1Speed < P2Speed ? ActionStates.P1Attack : ActionStates.P2Attack;
				break;
			// FastAttack beats a plain Attack whatever the speeds, and the attacker still gets its
			// Attack as the counter.
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = ActionStates.P2FastAttack;
				Game.CounterState[iVal] = ActionStates.P1Attack;
				break;
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = (P1Speed < P2Speed) ? ActionStates.P2ChargeAttack : ActionStates.P1Attack;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1Attack : ActionStates.P2ChargeAttack;
				break;
			case ActionTypes.Defend:
				Game.ActionState[iVal] = ActionStates.P2Defend;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			// A Counter against any attack becomes the counter animation followed by a FastAttack
			// from the countering side.
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.P2Counter;
				Game.CounterState[iVal] = ActionStates.P2FastAttack;
				break;
			// Taunt and all three break variants leave an incoming attack unanswered, so the
			// attacker acts and there is no counter.
			case ActionTypes.Taunt:
				Game.ActionState[iVal] = ActionStates.P1Attack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = ActionStates.P1Attack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = ActionStates.P1Attack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal] = ActionStates.P1Attack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			// A Special from P2 wins against every P1 action except Special, which is resolved by
			// speed further down.
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		case ActionTypes.FastAttack:
			switch (P2Action[iVal]) {
			case ActionTypes.Attack:
				Game.ActionState[iVal] = ActionStates.P1FastAttack;
				Game.CounterState[iVal] = ActionStates.P2Attack;
				break;
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = (P1Speed < P2Speed) ? ActionStates.P2FastAttack : ActionStates.P1FastAttack;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1FastAttack : ActionStates.P2FastAttack;
				break;
			// FastAttack also beats ChargeAttack outright, and the ChargeAttack follows as the
			// counter.
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = ActionStates.P1FastAttack;
				Game.CounterState[iVal] = ActionStates.P2ChargeAttack;
				break;
			case ActionTypes.Defend:
				Game.ActionState[iVal] = ActionStates.P2Defend;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.P2Counter;
				Game.CounterState[iVal] = ActionStates.P2FastAttack;
				break;
			case ActionTypes.Taunt:
				Game.ActionState[iVal] = ActionStates.P1FastAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = ActionStates.P1FastAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = ActionStates.P1FastAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal] = ActionStates.P1FastAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		case ActionTypes.ChargeAttack:
			switch (P2Action[iVal]) {
			case ActionTypes.Attack:
				// ChargeAttack against Attack is decided by speed, with the loser's move kept as
				// the counter.
				Game.ActionState[iVal] = (P1Speed < P2Speed) ? ActionStates.P2Attack : ActionStates.P1ChargeAttack;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1ChargeAttack : ActionStates.P2Attack;
				break;
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = ActionStates.P2FastAttack;
				Game.CounterState[iVal] = ActionStates.P1ChargeAttack;
				break;
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = (P1Speed < P2Speed) ? ActionStates.P2ChargeAttack : ActionStates.P1ChargeAttack;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1ChargeAttack : ActionStates.P2ChargeAttack;
				break;
			case ActionTypes.Defend:
				Game.ActionState[iVal] = ActionStates.P2Defend;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.P2Counter;
				Game.CounterState[iVal] = ActionStates.P2FastAttack;
				break;
			case ActionTypes.Taunt:
				Game.ActionState[iVal] = ActionStates.P1ChargeAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = ActionStates.P1ChargeAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = ActionStates.P1ChargeAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal] = ActionStates.P1ChargeAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		// Defend blocks all three attack types. Against Defend or Counter nothing happens (Skip),
		// a Taunt goes through, and any break variant gets through as a throw by P2.
		case ActionTypes.Defend:
			switch (P2Action[iVal]) {
			case ActionTypes.Attack:
				Game.ActionState[iVal] = ActionStates.P1Defend;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = ActionStates.P1Defend;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = ActionStates.P1Defend;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Defend:
				Game.ActionState[iVal] = ActionStates.Skip;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.Skip;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Taunt:
				Game.ActionState[iVal] = ActionStates.P2Taunt;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		// Counter behaves like Defend against non-attacks, but against any attack it produces
		// P1Counter followed by a P1FastAttack.
		case ActionTypes.Counter:
			switch (P2Action[iVal]) {
			case ActionTypes.Attack:
				Game.ActionState[iVal] = ActionStates.P1Counter;
				Game.CounterState[iVal] = ActionStates.P1FastAttack;
				break;
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = ActionStates.P1Counter;
				Game.CounterState[iVal] = ActionStates.P1FastAttack;
				break;
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = ActionStates.P1Counter;
				Game.CounterState[iVal] = ActionStates.P1FastAttack;
				break;
			case ActionTypes.Defend:
				Game.ActionState[iVal] = ActionStates.Skip;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.Skip;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Taunt:
				Game.ActionState[iVal] = ActionStates.P2Taunt;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		// Taunt loses to attacks and breaks but lands against Defend or Counter. Taunt against
		// Taunt plays both, with P1 first.
		case ActionTypes.Taunt:
			switch (P2Action[iVal]) {
			case ActionTypes.Attack:
				Game.ActionState[iVal] = ActionStates.P2Attack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = ActionStates.P2FastAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = ActionStates.P2ChargeAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Defend:
				Game.ActionState[iVal] = ActionStates.P1Taunt;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.P1Taunt;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Taunt:
				// Taunt against Taunt is the only pairing where each side's taunt plays, one as
				// the action state and one as the counter state.
				Game.ActionState[iVal] = ActionStates.P1Taunt;
				Game.CounterState[iVal] = ActionStates.P2Taunt;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = ActionStates.P2Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		// The three break variants share one case on P1's side, so they resolve the same way. Any
		// break variant from P2 is compared by speed, with the loser's throw as the counter.
		case ActionTypes.Break:
		case ActionTypes.DamageBreak:
		case ActionTypes.HealthBreak:
			switch (P2Action[iVal])
			{ 
			case ActionTypes.Attack:
				Game.ActionState[iVal] = ActionStates.P2Attack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.FastAttack:
				Game.ActionState[iVal] = ActionStates.P2FastAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.ChargeAttack:
				Game.ActionState[iVal] = ActionStates.P2ChargeAttack;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Defend:
				// Breaks beat Defend, Counter and Taunt, giving P1Throw with no counter.
				Game.ActionState[iVal] = ActionStates.P1Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Counter:
				Game.ActionState[iVal] = ActionStates.P1Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Taunt:
				Game.ActionState[iVal] = ActionStates.P1Throw;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			case ActionTypes.Break:
				Game.ActionState[iVal] = (P1Speed < P2Speed) ? ActionStates.P2Throw : ActionStates.P1Throw;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1Throw : ActionStates.P2Throw;
				break;
			case ActionTypes.DamageBreak:
				Game.ActionState[iVal] = (P1Speed < P2Speed) ? ActionStates.P2Throw : ActionStates.P1Throw;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1Throw : ActionStates.P2Throw;
				break;
			case ActionTypes.HealthBreak:
				Game.ActionState[iVal]= (P1Speed < P2Speed) ? ActionStates.P2Throw : ActionStates.P1Throw;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1Throw : ActionStates.P2Throw;
				break;
			case ActionTypes.Special:
				Game.ActionState[iVal] = ActionStates.P2Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		// P1 Special beats everything except P2 Special, and that pairing alone goes by speed.
		case ActionTypes.Special:
			switch (P2Action[iVal]) {
			case ActionTypes.Special:
				Game.ActionState[iVal]= (P1Speed < P2Speed) ? ActionStates.P2Special : ActionStates.P1Special;
				Game.CounterState[iVal] = (P1Speed < P2Speed) ? ActionStates.P1Special : ActionStates.P2Special;
				break;
			default:
				Game.ActionState[iVal] = ActionStates.P1Special;
				Game.CounterState[iVal] = ActionStates.None;
				break;
			}
			break;
		}
		// Returns the stored state, which is the new state for every pairing that has a matching
		// case.
		return Game.ActionState[iVal];
	}

	/// <summary>
	/// Ignored while either side is tagging. It queues Special, hides the special button, sends the
	/// slot machine out and resets the card monte. At tutorial step 0 it also advances the
	/// tutorial.
	/// </summary>
	public virtual void OnSpecial() {
		if (enemyTagging || tagging)
			return;
		StartCoroutine(AddAction(ActionTypes.Special));
		SpecialButton.gameObject.active = false;
		slotMachine.BounceOut();
		CardMonte.Instance.ResetCards();
		if (isTutorial && TutorialHandler.Manager.tutorialIndex == 0)
			TutorialHandler.Manager.OnNext();
	}

	/// <summary>
	/// Each OnEnemy handler only starts EnemyAction with the matching type and changes no UI,
	/// unlike the player handlers.
	/// </summary>
	public virtual void OnEnemySpecial() {
		StartCoroutine(EnemyAction(ActionTypes.Special));
	}

	/// <summary>
	/// Queues the action, hides the special button, and flips AttackOpen through OnAttack; the same
	/// pattern repeats for the defense and break handlers.
	/// </summary>
	public virtual void OnNormalAttack() {
		StartCoroutine(AddAction(ActionTypes.Attack));
		SpecialButton.gameObject.active = false;
		OnAttack();
	}

	public virtual void OnEnemyNormalAttack() {
		StartCoroutine(EnemyAction(ActionTypes.Attack));
	}

	/// <summary>
	/// Unity calls this with false when the app resumes, and OnPause runs then only if no tutorial
	/// manager exists.
	/// </summary>
	public virtual void OnApplicationPause(bool isPause) {
		if(!isPause && TutorialHandler.Manager == null)
			OnPause();
	}

	public virtual void OnFastAttack() {
		StartCoroutine(AddAction(ActionTypes.FastAttack));
		SpecialButton.gameObject.active = false;
		OnAttack();
	}

	public virtual void OnEnemyFastAttack() {
		StartCoroutine(EnemyAction(ActionTypes.FastAttack));
	}

	public virtual void OnChargeAttack() {
		StartCoroutine(AddAction(ActionTypes.ChargeAttack));
		SpecialButton.gameObject.active = false;
		OnAttack();
	}

	public virtual void OnEnemyChargeAttack() {
		StartCoroutine(EnemyAction(ActionTypes.ChargeAttack));
	}

	/// <summary>
	/// Only flips the flag; the visual change for the defense menu is handled in
	/// OnDefenseActionScale.
	/// </summary>
	public virtual void OnDefend() {
		DefenseOpen = !DefenseOpen;
	}

	/// <summary>
	/// Block, Taunt and Counter all close the defense menu through OnDefend after queuing their
	/// action.
	/// </summary>
	public virtual void OnBlock() {
		StartCoroutine(AddAction(ActionTypes.Defend));
		SpecialButton.gameObject.active = false;
		OnDefend();
	}

	public virtual void OnEnemyBlock() {
		StartCoroutine(EnemyAction(ActionTypes.Defend));
	}

	public virtual void OnTaunt() {
		StartCoroutine(AddAction(ActionTypes.Taunt));
		SpecialButton.gameObject.active = false;
		OnDefend();
	}

	public virtual void OnEnemyTaunt() {
		StartCoroutine(EnemyAction(ActionTypes.Taunt));
	}

	public virtual void OnCounter() {
		StartCoroutine(AddAction(ActionTypes.Counter));
		SpecialButton.gameObject.active = false;
		OnDefend();
	}

	public virtual void OnEnemyCounter() {
		StartCoroutine(EnemyAction(ActionTypes.Counter));
	}

	/// <summary>
	/// Flips BreakOpen, the flag for the break menu used by the three break handlers.
	/// </summary>
	public virtual void OnThrow() {
		BreakOpen = !BreakOpen;
	}

	public virtual void OnNormalBreak() {
		StartCoroutine(AddAction(ActionTypes.Break));
		SpecialButton.gameObject.active = false;
		OnThrow();
	}

	public virtual void OnEnemyNormalBreak()
	{
		StartCoroutine(EnemyAction(ActionTypes.Break));
	}

	public virtual void OnDamageBreak() {
		StartCoroutine(AddAction(ActionTypes.DamageBreak));
		SpecialButton.gameObject.active = false;
		OnThrow();
	}

	public virtual void OnEnemyDamageBreak() {
		StartCoroutine(EnemyAction(ActionTypes.DamageBreak));
	}

	public virtual void OnHealthBreak() {
		StartCoroutine(AddAction(ActionTypes.HealthBreak));
		SpecialButton.gameObject.active = false;
		OnThrow();
	}

	public virtual void OnEnemyHealthBreak() {
		StartCoroutine(EnemyAction(ActionTypes.HealthBreak));
	}

	/// <summary>
	/// Flips AttackOpen, which OnAttackActionScale and the multiplayer countdown both read.
	/// </summary>
	public virtual void OnAttack() {
		AttackOpen = !AttackOpen;
	}

	/// <summary>
	/// Runs only when the attack menu is open. It closes the defense and break menus if they are
	/// open, resets their animations and plays them again, so at most one menu stays open.
	/// </summary>
	public virtual void OnAttackActionScale() {
		if (!AttackOpen) return;
		if (DefenseOpen){
			DefenseOpen = !DefenseOpen;
			DefenseActions.Reset();

			DefenseActions.Play(true);
		}
		if (BreakOpen) {
			BreakOpen = !BreakOpen;
			BreakActions.Reset();

			BreakActions.Play(true);
		}
	}

	/// <summary>
	/// Same rule as OnAttackActionScale, with the defense menu kept open and the attack and break
	/// menus closed.
	/// </summary>
	public virtual void OnDefenseActionScale() {
		if (!DefenseOpen) return;
		if (AttackOpen) {
			AttackOpen = !AttackOpen;
			AttackActions.Reset();

			AttackActions.Play(true);
		}
		if (BreakOpen) {
			BreakOpen = !BreakOpen;
			BreakActions.Reset();

			BreakActions.Play(true);
		}
	}

	/// <summary>
	/// Same rule again, with the break menu kept open and the attack and defense menus closed.
	/// </summary>
	public virtual void OnBreakActionScale() {
		if (!BreakOpen) return;
		if (AttackOpen) {
			AttackOpen = !AttackOpen;
			AttackActions.Reset();

			AttackActions.Play(true);
		}
		if (DefenseOpen) {
			DefenseOpen = !DefenseOpen;
			DefenseActions.Reset();

			DefenseActions.Play(true);
		}
	}
	/// <summary>
	/// A coroutine run when a battle phase ends; what it does depends on the current BattleState,
	/// and Bonus does nothing.
	/// </summary>
	public virtual IEnumerator OnStateEnd()
	{
		// Start moves on to Select only once both sides are ready; otherwise the coroutine ends
		// and the state stays Start.
		if (BattleState == BattleStates.Start)
		{
			if (!PlayerReady || !EnemyReady)
				yield break;
			else
			{
				BattleState = BattleStates.Select;
				if (Game.Mode != GameModes.Multiplayer)
				{
					// Actions are generated automatically only outside multiplayer, when no card
					// monte instance exists and AutoGenerate is set.
					if (CardMonte.Instance == null && AutoGenerate)
						GenerateAction();
				}

				Game.isCameraReady = true;
				// Waits one frame after setting isCameraReady before asking the camera to open the
				// intermission. DontRequireReceiver means a missing handler causes no error.
				yield return null;

				CameraController.Manager.SendMessage("OpenIntermission", SendMessageOptions.DontRequireReceiver);
				if(Game.Mode == GameModes.Multiplayer) {
					// In multiplayer, if P1 has not picked an action for the current slot, the
					// remaining countdown is shown in the P1 damage indicator.
					if (P1Action[ActionIndex] == ActionTypes.None) {
						Manager.P1DamageType.text = string.Empty;
						Manager.P1Damage.text = ActionCounter + "";
						Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
					}
				}
			}
		}
		else if (BattleState == BattleStates.BonusChance) {
			// A P1ActionSum of exactly 3 sets the bonus state to P2Defend and exactly -3 sets it
			// to P2Attack. Any other sum leaves Game.BonusState unchanged, and the sum is cleared
			// either way.
			BtnScreen.enabled = false;
			if (P1ActionSum == 3) {
				Game.BonusState = ActionStates.P2Defend;
			}
			else if (P1ActionSum == -3)
			{
				Game.BonusState = ActionStates.P2Attack;
			}
			P1ActionSum = 0;
			BattleState = BattleStates.Bonus;
		}
		else if (BattleState == BattleStates.Bonus) {}
		else if (BattleState == BattleStates.Select)
		{
			// Leaving Select hides both action tweeners and resets the slot machine.
			P1ActionTweener.Play(false);
			P2ActionTweener.Play(false);
			slotMachine.Reset();
			if (Game.Mode == GameModes.Multiplayer) {
				// In multiplayer, an open menu restarts the countdown at MaxActionTime and ends
				// the coroutine before the indicator is updated.
				if (AttackOpen || DefenseOpen || BreakOpen) {
					ActionCounter = MaxActionTime;
					yield break;
				}
				if (P1Action[ActionIndex] == ActionTypes.None) {
					Manager.P1DamageType.text = string.Empty;
					Manager.P1Damage.text = ActionCounter + "";
					Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
				}
			}
			else if(CardMonte.Instance != null)
				CardMonte.Instance.initializing = false;
		}
		else if (BattleState == BattleStates.End) {
			if (Game.Mode == GameModes.Survival) {
				// In Survival, if the node still has enemies left, progress goes up by one and the
				// next enemy is assigned.
				if (Survival.CurrentNodeProgress < Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount) {
					Survival.CurrentNodeProgress++;
					Survival.Manager.AssignEnemy ();
																
					// If the active P1 is the same object as the substitute and a temp character
					// with a non-empty name exists, the temp character becomes active again. Its
					// health is restored from P1TempHealth and the substitute's health is saved.
					// Otherwise the current health is stored in P1TempHealth for later.
					if (Game.Manager.P1 == Game.Manager.P1Sub) {
						if (Game.Manager.P1Temp.Name != string.Empty) {
							Game.Manager.P1Sub = Game.Manager.P1;
							Game.Manager.P1 = Game.Manager.P1Temp;
							Game.Manager.P1SubHealth = Game.Manager.P1Health;
							Game.Manager.P1Health = Game.Manager.P1TempHealth;
						}
						else
							Debug.Log("Game.Manager.P1Temp is null");
					}
					else {
						Game.Manager.P1TempHealth = Game.Manager.P1Health;
					}
					
					// P2 gets the same swap back to its temp character, but no health values are
					// moved for P2.
					if (Game.Manager.P2 == Game.Manager.P2Sub) {
						if (Game.Manager.P2Temp.Name != string.Empty) {
							Game.Manager.P2Sub = Game.Manager.P2;
							Game.Manager.P2 = Game.Manager.P2Temp;
						}
						else
							Debug.Log("Game.Manager.P2Temp is null");
					}
					
					// A win reloads the level for the next enemy in the node; a loss fades out the
					// life bars and releases the camera.
					if (HasWon)
						Game.Manager.ReloadLevel ();
					else {
						Game.Manager.FadeToObject (lifeBars, characterPanel);
						Game.isCameraReady = false;
					}
				}
				else
				{
					// On the node's last enemy the same substitute swap-back runs, then a win
					// grants experience and processes the node results.
					if (Game.Manager.P1 == Game.Manager.P1Sub) {
						if (Game.Manager.P1Temp.Name != string.Empty) {
							Game.Manager.P1Sub = Game.Manager.P1;
							Game.Manager.P1 = Game.Manager.P1Temp;
							Game.Manager.P1SubHealth = Game.Manager.P1Health;
							Game.Manager.P1Health = Game.Manager.P1TempHealth;
						}
						else
							Debug.Log("Game.Manager.P1Temp is null");
					}

					if (Game.Manager.P2 == Game.Manager.P2Sub) {
						if (Game.Manager.P2Temp.Name != string.Empty) {
							Game.Manager.P2Sub = Game.Manager.P2;
							Game.Manager.P2 = Game.Manager.P2Temp;
						}
						else
							Debug.Log("Game.Manager.P2Temp is null");
					}
					
					if (HasWon) {
						AllocateExp ();
						Survival.Manager.ProcessNodeResults ();
					}
					
					Game.Manager.FadeToObject (lifeBars, characterPanel);
					Game.isCameraReady = false;
				}
			}
			else {
				// Modes other than Survival fade out the UI first, then swap substitutes back
				// without checking P1Temp or P2Temp.
				Game.Manager.FadeToObject(lifeBars, characterPanel);
				Game.isCameraReady = false;

				// Player 1
				if (Game.Manager.P1 == Game.Manager.P1Sub) {
					Game.Manager.P1Sub = Game.Manager.P1;
					Game.Manager.P1 = Game.Manager.P1Temp;
				}
				// Player 2
				if (Game.Manager.P2 == Game.Manager.P2Sub) {
					Game.Manager.P2Sub = Game.Manager.P2;
					Game.Manager.P2 = Game.Manager.P2Temp;
				}
				if (HasWon) {
					// Pregenerated P1 characters receive no experience.
					if (!Game.Manager.P1.Pregen) AllocateExp();

					// Save Character Sheet Data
					float[] fStats = null;
					CharacterSheet Char = null;
					if (Game.Mode == GameModes.Story)
						Campaign.CurrentNode.Finished = true;
					
					if(Game.Mode == GameModes.Arcade)
					{
						// In Arcade, the beaten character's ArcadeLevel rises only when P2's level
						// equals it and it is below 99. For example, 98 goes to 99, and after that
						// it no longer changes.
						Char = Character.Manager.Characters[Game.P2Index];
						if( Game.Manager.P2.Level == Char.ArcadeLevel && Char.ArcadeLevel < 99 ) {
							Char.ArcadeLevel++;

							// Layout of the saved array: indices 0 to 6 are health, attack,
							// defense, throw and the three experience values, 7 is level, 8 is the
							// unlocked flag (0 or 1), and 9 is ArcadeLevel.
							fStats = new float[10];
							fStats[7] = Char.Level;
							fStats[0] = Char.Health;
							fStats[1] = Char.Attack;
							fStats[2] = Char.Defense;
							fStats[3] = Char.Throw;
							fStats[4] = Char.AttackExp;
							fStats[5] = Char.DefenseExp;
							fStats[6] = Char.ThrowExp;
							fStats[8] = (!Char.Unlocked) ? 0.0f : 1.0f;
							fStats[9] = Char.ArcadeLevel;
							
							// The sheet is saved under the character's name with "CharacterSheet"
							// appended, which the unlock branch below also uses.
							ArrayPrefs.SetFloatArray(Char.Name+"CharacterSheet", fStats);
						}
					}
					// Save Missing if First win
					if (!Game.Manager.P2.Unlocked && Game.P2Index >= 9) {
						Char = Character.Manager.Characters[Game.P2Index];

						fStats = new float[10];
						fStats[7] = Char.Level;
						fStats[0] = Char.Health;
						fStats[1] = Char.Attack;
						fStats[2] = Char.Defense;
						fStats[3] = Char.Throw;
						fStats[4] = Char.AttackExp;
						fStats[5] = Char.DefenseExp;
						fStats[6] = Char.ThrowExp;
						fStats[8] = 1.0f;
						fStats[9] = Char.ArcadeLevel;
						
						ArrayPrefs.SetFloatArray(Char.Name+"CharacterSheet", fStats);
						Character.Manager.Characters[Game.P2Index].Unlocked = true;
					}

					// Any win in these modes unlocks the current battle arena.
					if (!Game.BattleArena.Unlocked)
						Game.BattleArena.Unlocked = true;
				}
			}
			// Both temp characters are cleared after the End phase in every mode, once the swaps
			// above have used them.
			Game.Manager.P1Temp = null;
			Game.Manager.P2Temp = null;
		}
	}

	/// <summary>
	/// Shows the rating prompt only at campaign mission 1, node 2.
	/// </summary>
	public virtual void RateUs() {
		if (Campaign.CurrentMissionIndex == 1 && Campaign.CurrentNodeIndex == 2)
			Game.Manager.RateUS (1);
	}

	/// <summary>
	/// Runs only during Select in multiplayer. If a menu is open it restarts the countdown and
	/// polls AutoActionCheck every 0.3 seconds, starting 0.3 seconds from now; otherwise each call
	/// takes one off ActionCounter.
	/// </summary>
	public virtual void OnDamageEnd() {
		if (BattleState == BattleStates.Select && Game.Mode == GameModes.Multiplayer) {
			if (AttackOpen || DefenseOpen || BreakOpen) {
				ActionCounter = MaxActionTime;
				InvokeRepeating("AutoActionCheck", .3f, .3f);
			}
			else {
				ActionCounter -= 1;

				// Acts when the countdown has run out or P1 has already chosen for the current
				// slot, as long as slot 0 is not a Special.
				if (ActionCounter <= 0 || P1Action[ActionIndex] != ActionTypes.None) {
					if(P1Action[0] != ActionTypes.Special)
					StartCoroutine(AutoAction((ActionTypes)(Mathf.RoundToInt(UnityEngine.Random.value*8)+1)));
					if (P1Action[ActionIndex] == ActionTypes.None) {
						Manager.P1DamageType.text = string.Empty;
						Manager.P1Damage.text = MaxActionTime + "";
						Manager.P1DamageIndicator.animation.Stop();
						Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
					}
					// The countdown restarts at MaxActionTime whether or not an action was just
					// started.
					ActionCounter = MaxActionTime;
				}
				else {
					// While still counting down with no choice made, the indicator shows the
					// remaining count and its animation is restarted.
					Manager.P1DamageType.text = string.Empty;
					Manager.P1Damage.text = ActionCounter + "";
					Manager.P1DamageIndicator.animation.Stop();
					Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
				}
			}
		}
	}

	/// <summary>
	/// While any menu is open it keeps resetting the countdown and stays scheduled. Once all menus
	/// are closed, it shows the count if P1 has not chosen yet and cancels its own repeating
	/// invoke.
	/// </summary>
	public virtual void AutoActionCheck() {
		if (AttackOpen || DefenseOpen || BreakOpen) {
			ActionCounter = MaxActionTime;
			return;
		}
		if (P1Action[ActionIndex] == ActionTypes.None) {
			Manager.P1DamageType.text = string.Empty;
			Manager.P1Damage.text = ActionCounter + "";
			Manager.P1DamageIndicator.animation.Stop();
			Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
		}
		CancelInvoke("AutoActionCheck");
	}
}
