/*
 * Resolves each round's damage for both fighters, turns earned experience into stat gains, and
 * handles pause, resume and swapping P1 with its substitute. ApplyDamage reads the pending
 * P1DamageTaken and P2DamageTaken from Game and scales each by type matchup (GetAdvantage), action
 * matchup (AttackAdvantage), a luck-based critical roll, the attacker's action and the active
 * combo effects. It then writes colored text to the damage labels, updates health and zeroes the
 * pending amount. P1ActionSum goes up when P1 wins an exchange or blocks and down when P2 does;
 * OnScreenTap turns a sum of 3 or -3 into a bonus state. AllocateExp saves the resulting character
 * sheet through ArrayPrefs, and OnSub is a coroutine guarded by the tagging flag so only one swap
 * runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class BattleController : MonoBehaviour
{
	/// <summary>
	/// Drains the three gain counters into Attack, Defense and Throw. Each step costs the stat's
	/// current value, so higher stats need more experience. Example: AttackExp 3, gain 10, Attack
	/// 5: 13 &gt;= 5 leaves gain 8 and Attack 6; 8 &gt;= 6 leaves gain 2 and Attack 7; 2 &lt; 7
	/// stores AttackExp 2 and stops.
	/// </summary>
	public virtual void AllocateExp()
	{
		float exp;
		while (Game.AttackExpGain > 0)
		{
			exp = Game.Manager.P1.AttackExp + Game.AttackExpGain;
			// Reaching the cost exactly also counts as a gain, because only exp below the stat
			// goes to the else branch.
			if (!(exp < Game.Manager.P1.Attack))
			{
				exp -= Game.Manager.P1.Attack;
				Game.AttackExpGain = exp;

				Game.Manager.P1.AttackExp = 0;
				// The stat is held between 1 and fifty times its base value. Once it reaches the
				// cap, later loop passes still use up the gain without raising it.
				Game.Manager.P1.Attack = Mathf.Clamp(Game.Manager.P1.Attack + 1, 1, Game.Manager.P1.baseAttack*50);
			}
			else
			{
				Game.Manager.P1.AttackExp = Game.Manager.P1.AttackExp + Game.AttackExpGain;
				Game.AttackExpGain = 0;
			}
		}
		
		while (Game.DefenseExpGain > 0)
		{
			exp = Game.Manager.P1.DefenseExp + Game.DefenseExpGain;

			if (!(exp < Game.Manager.P1.Defense))
			{
				exp -= Game.Manager.P1.Defense;
				Game.DefenseExpGain = exp;

				Game.Manager.P1.DefenseExp = 0;
				Game.Manager.P1.Defense = Mathf.Clamp(Game.Manager.P1.Defense + 1, 1, Game.Manager.P1.baseDefense*50);
			}
			else
			{
				Game.Manager.P1.DefenseExp = Game.Manager.P1.DefenseExp + Game.DefenseExpGain;
				Game.DefenseExpGain = 0;
			}
		}

		while (Game.BreakExpGain > 0)
		{
			exp = Game.Manager.P1.ThrowExp + Game.BreakExpGain;

			if (!(exp < Game.Manager.P1.Throw))
			{
				exp -= Game.Manager.P1.Throw;
				Game.BreakExpGain = exp;

				Game.Manager.P1.ThrowExp = 0;
				Game.Manager.P1.Throw = Mathf.Clamp(Game.Manager.P1.Throw + 1, 1, Game.Manager.P1.baseThrow*50);
			}
			else
			{
				Game.Manager.P1.ThrowExp = Game.Manager.P1.ThrowExp + Game.BreakExpGain;
				Game.BreakExpGain = 0;
			}
		}
		
		// Level comes from the stat total, with the integer cast dropping the fraction. Example: 8
		// + 8 + 8 gives (24 - 6) / 6 = 3.
		int newLevel = (int)((Game.Manager.P1.Attack + Game.Manager.P1.Defense + Game.Manager.P1.Throw - 6)/6);
		// The level only ever rises here, and max health is recomputed only when it does.
		if (newLevel > Game.Manager.P1.Level)
		{
			levelGained = true;
			Game.Manager.P1.Level = newLevel;
			
			float health;

			// Example: baseHealth 100, level 3, hpModifier 10 gives 100 + 30 - 20 = 110.
			health = Game.Manager.P1.baseHealth + (Game.Manager.P1.Level * Game.Manager.P1.hpModifier - 20);
			Game.Manager.P1.Health = (int)health;
		}
		
		// The sheet order is health, attack, defense, throw, their three experience values, level,
		// unlocked flag and arcade level. Code reading this key must use the same order.
		float[] sheetData = new float[] { Game.Manager.P1.Health, Game.Manager.P1.Attack, Game.Manager.P1.Defense, Game.Manager.P1.Throw , Game.Manager.P1.AttackExp, 
			Game.Manager.P1.DefenseExp, Game.Manager.P1.ThrowExp , Game.Manager.P1.Level, 0, 0 };
		
		// The unlocked flag is stored as 1 or 0 because the array holds only floats.
		sheetData[8] = !Game.Manager.P1.Unlocked ? 0 : 1;
		sheetData[9] = Game.Manager.P1.ArcadeLevel;
		
		ArrayPrefs.SetFloatArray(Game.Manager.P1.Name + "CharacterSheet", sheetData);
	}
	
	/// <summary>
	/// A sum of exactly 3 or -3 picks the bonus; any other sum is discarded. In every case the
	/// battle moves to the Bonus state.
	/// </summary>
	public virtual void OnScreenTap()
	{
		BtnScreen.enabled = false;
		BattleTextHolder.animation.Play("ScaleOut");
		
		if (P1ActionSum == 3)
			Game.BonusState = ActionStates.P1Attack;
		else if(P1ActionSum == -3)
			Game.BonusState = ActionStates.P1Defend;
		
		P1ActionSum = 0;
		BattleState = BattleStates.Bonus;
	}
	
	/// <summary>
	/// Handles the P1 hit first and then the P2 hit, each block mirroring the other with the roles
	/// swapped. Each label starts as a color tag, and the number is appended further down once the
	/// final damage is known.
	/// </summary>
	public virtual void ApplyDamage()
	{
		float damage;

		float bonus = 0;

		bool isCrit;

        bool advantage;
		
		// P1 is the target here and P2 the attacker.
		if (Game.P1DamageTaken > 0)
		{
			advantage = AttackAdvantage(P2Action[ActionStateIndex], P1Action[ActionStateIndex]);
			
			Advantage adv = GetAdvantage( Game.Manager.P2.Type, Game.Manager.P1.Type);
			
			// Type matchup and action matchup together set the bonus: Normal +10% or 0, Bad 0 or
			// -10%, Good +20% or +10%, the first value applying when P2's action had the
			// advantage. Example: 50 pending with Good and advantage gives bonus 10.
			if (adv == Advantage.Normal)
			{
				if (advantage)
				{
					Manager.P1DamageType.text = GoodText;
					Manager.P1Damage.text = "[FF8100]";
					bonus = Game.P1DamageTaken * 0.1f;
					// A won exchange by P2 moves the sum toward -3.
					--P1ActionSum;
				}
				else
				{
					Manager.P1DamageType.text = string.Empty;
					Manager.P1Damage.text = "[FFFFFF]";
					bonus = 0;
				}
			}
			else if (adv == Advantage.Bad)
			{
				if (advantage)
				{
					Manager.P1DamageType.text = string.Empty;
					Manager.P1Damage.text = "[FFFFFF]";
					bonus = 0;
					--P1ActionSum;
				}
				else
				{
					Manager.P1DamageType.text = BadText;
					Manager.P1Damage.text = "[FF0000]";
					bonus = -(Game.P1DamageTaken * 0.1f);
				}
			}
			else if (adv == Advantage.Good)
			{
				if (advantage)
				{
					Manager.P1DamageType.text = GreatText;
					bonus = Game.P1DamageTaken * 0.2f;
					Manager.P1Damage.text = "[FF8100]";
					--P1ActionSum;
				}
				else
				{
					Manager.P1DamageType.text = GoodText;
					Manager.P1Damage.text = "[FFD800]";
					bonus = Game.P1DamageTaken * 0.1f;
				}
			}
			
			// The roll is scaled to a percentage and counts as a critical when it is not above the
			// attacker's Luck. A Luck of 15 thus crits on rolls up to 15.
			isCrit = !(battleRandom.NextDouble()*100f > Game.Manager.P2.Luck);
			
			// Rounding happens only here. Example: 50 + 10 = 60, or 50 - 5 = 45 with a Bad
			// matchup.
			damage = Mathf.Round(Game.P1DamageTaken + bonus);
			
			if (Game.Mode != GameModes.Multiplayer)
			{
				// Criticals are skipped in multiplayer and add 35% without rounding again.
				// Example: 60 becomes 81, and 55 becomes 74.25, shown as 74.
				if (isCrit)
				{
					Manager.P1DamageType.text = CriticalText;
					Manager.P1Damage.text = "[FF8100]";
					damage += damage * 0.35f;
				}
			}
			
			// The attacker's action modifiers apply only when the manager is not in the Bonus
			// state.
			if (Manager.BattleState != BattleStates.Bonus)
			{
				ActionTypes action = P2Action[ActionStateIndex];
				if (action == ActionTypes.FastAttack)
				{
					damage *= 0.8f;
				}
				else if (action == ActionTypes.ChargeAttack)
				{
					// A charge attack with action advantage raises the attacker's special meter,
					// held between 1 and 3, while its damage is halved.
					if (advantage)
						Game.Manager.P2Special = Mathf.Clamp(Game.Manager.P2Special + 1 , 1, 3);
					damage *= 0.5f;
				}
				else if (action == ActionTypes.Break)
				{
					Manager.P2DamageType.text = HealthText;
					// The heal shown, the heal applied and the damage kept must use the same
					// expression. Without the 70/70 combo (HealthDamageBonus) it is half; with it, 70%
					// rounded up. Example: 20 gives 10 normally, or 14 with the 70/70 combo.
					Manager.P2Damage.text = "[00FF00]+" + string.Format("{0:N0}", p2combo != ComboEffect.HealthDamageBonus ? damage * 0.5f : Mathf.CeilToInt(damage * 0.7f)) + "[-]";
					Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
					Game.Manager.P2Health = Mathf.Clamp(Game.Manager.P2Health + (p2combo != ComboEffect.HealthDamageBonus ? damage * 0.5f : Mathf.CeilToInt(damage * 0.7f)), 0, Game.Manager.P2.Health);
					damage = p2combo != ComboEffect.HealthDamageBonus ? damage * 0.5f : Mathf.CeilToInt(damage * 0.7f);
				}
				else if (action == ActionTypes.HealthBreak)
				{
					Manager.P2DamageType.text = HealthText;
					Manager.P2Damage.text = "[00FF00]+" + string.Format("{0:N0}", damage) + "[-]";
					Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
					Game.Manager.P2Health = Mathf.Clamp(Game.Manager.P2Health + damage, 0, Game.Manager.P2.Health);
					damage = 0;
				}
				else if (action == ActionTypes.Special)
				{
					Game.Manager.P2Special = 0;
				}
			}
			// The display shows only the first matching branch, with P1's ReducedDamage checked
			// first. The health lines below apply P2's multiplier and P1's halving separately.
			// Example: 40 with AddDamage shows 40 and +8; with ReducedDamage it shows 40 and -20.
			if (combo == ComboEffect.ReducedDamage && damage != 0)
			{
				Manager.P1DamageType.text = string.Empty;
				Manager.P1Damage.text += string.Format("{0:N0}", damage) + "[-]\n[009cff]-" + string.Format("{0:N0}", (damage / 2)) + "[-]";
			}
			else if (p2combo == ComboEffect.SpeedBonus && damage != 0)
			{
				Manager.P1DamageType.text = "Speed X2";
				Manager.P1Damage.text += string.Format("{0:N0}", damage) + "[-]";
			}
			else if (p2combo == ComboEffect.AddDamage && damage != 0)
			{
				Manager.P1DamageType.text = string.Empty;
				Manager.P1Damage.text += string.Format("{0:N0}", damage) + "[-]\n[FF0000]+" + string.Format("{0:N0}", (damage * 0.2f)) + "[-]";
			}
			else if (p2combo == ComboEffect.Critical && damage != 0)
			{
				Manager.P1DamageType.text = CriticalText;
				Manager.P1Damage.text = "[FF8100]" + string.Format("{0:N0}", damage + damage * 0.3f) + "[-]";
			}
			else if (p2combo == ComboEffect.PowerAttack && damage != 0)
			{
				Manager.P1DamageType.text = string.Empty;
				Manager.P1Damage.text = "[FF8100]" + string.Format("{0:N0}", damage + damage * 0.3f) + "[-]";
			}
			else
				Manager.P1Damage.text += string.Format("{0:N0}", damage) + "[-]";

			Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
			
			// Applied damage gets P2's combo multiplier here. Example: 40 becomes 48 with
			// AddDamage, or 52 with Critical or PowerAttack.
			damage = p2combo == ComboEffect.AddDamage && damage != 0 ? damage + damage * 0.2f : damage;
			damage = p2combo == ComboEffect.Critical && damage != 0 ? damage + damage * 0.3f : damage;
			damage = p2combo == ComboEffect.PowerAttack && damage != 0 ? damage + damage * 0.3f : damage;
			// P1's ReducedDamage halves what is taken. Health is then held between 0 and the
			// character's maximum.
			Game.Manager.P1Health = Mathf.Clamp(Game.Manager.P1Health - (combo == ComboEffect.ReducedDamage && damage != 0 ? damage / 2 : damage), 0, Game.Manager.P1.Health);

			// Clearing the pending amount keeps the next call from applying this hit again.
			Game.P1DamageTaken = 0;
		}
		else
		{
			// P1 took no damage. A clean block counts as a won exchange for P1 and earns coins,
			// while BlockFlinch only shows the blocked label.
			if (Manager.P1Animator.CurrentAnim == AnimGroup.Block)
			{
				++P1ActionSum;
				ApplyCoinGain();
			}
			if (Manager.P1Animator.CurrentAnim == AnimGroup.Block || Manager.P1Animator.CurrentAnim == AnimGroup.BlockFlinch)
			{
				Manager.P1DamageType.text = string.Empty;
				Manager.P1Damage.text = "[009cff]" + BlockedText + "[-]";
				Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
			}
			// A special that dealt nothing still empties P2's meter.
			if (P2Action[ActionStateIndex] == ActionTypes.Special)
			{
				Game.Manager.P2Special = 0;
			}
		}
		
		if (Game.P2DamageTaken > 0)
		{
			// Coins are earned on every hit that lands on P2.
			ApplyCoinGain();
			advantage = AttackAdvantage(P1Action[ActionStateIndex], P2Action[ActionStateIndex]);
			
			Advantage adv = GetAdvantage(Game.Manager.P1.Type, Game.Manager.P2.Type);
			
			if (adv == Advantage.Normal)
			{
				if (advantage)
				{
					Manager.P2DamageType.text = GoodText;
					Manager.P2Damage.text = "[FFD800]";
					bonus = Game.P2DamageTaken * 0.1f;
					// A won exchange by P1 moves the sum toward 3.
					++P1ActionSum;
				}
				else
				{
					Manager.P2DamageType.text = string.Empty;
					Manager.P2Damage.text = "[FFFFFF]";
					bonus = 0;
				}
			}
			else if (adv == Advantage.Bad)
			{
				if (advantage)
				{
					Manager.P2DamageType.text = string.Empty;
					Manager.P2Damage.text = "[FFFFFF]";
					bonus = 0;
					++P1ActionSum;
				}
				else
				{
					Manager.P2DamageType.text = BadText;
					Manager.P2Damage.text = "[FF0000]";
					bonus = -(Game.P2DamageTaken * 0.1f);
				}
			}
			else if (adv == Advantage.Good)
			{
				if (advantage)
				{
					Manager.P2DamageType.text = GreatText;
					Manager.P2Damage.text = "[FF8100]";
					bonus = Game.P2DamageTaken * 0.2f;
					++P1ActionSum;
				}
				else
				{
					Manager.P2DamageType.text = GoodText;
					Manager.P2Damage.text = "[FFD800]";
					bonus = Game.P2DamageTaken * 0.1f;
				}
			}
			
			// The critical chance uses P1's Luck because P1 is the attacker in this block.
			isCrit = !(battleRandom.NextDouble()*100f > Game.Manager.P1.Luck);
			
			damage = Mathf.Round(Game.P2DamageTaken + bonus);
			
			if (Game.Mode != GameModes.Multiplayer)
			{
				if (isCrit)
				{
					Manager.P2DamageType.text = CriticalText;
					Manager.P2Damage.text = "[FF8100]";
					damage += damage * 0.35f;
				}
			}
			
			if (Manager.BattleState != BattleStates.Bonus)
			{
				ActionTypes action = P1Action[ActionStateIndex];
				if (action == ActionTypes.FastAttack)
				{
					damage *= 0.8f;
				}
				else if (action == ActionTypes.ChargeAttack)
				{
					if (advantage)
						Game.Manager.P1Special = Mathf.Clamp(Game.Manager.P1Special + 1 , 1, 3);
					damage *= 0.5f;
				}
				else if (action == ActionTypes.Break)
				{
					Manager.P1DamageType.text = HealthText;
					Manager.P1Damage.text = "[00FF00]+" + string.Format("{0:N0}", combo != ComboEffect.HealthDamageBonus ? damage * 0.5f : Mathf.CeilToInt(damage * 0.7f)) + "[-]";
					Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
					Game.Manager.P1Health = Mathf.Clamp(Game.Manager.P1Health + (combo != ComboEffect.HealthDamageBonus ? damage * 0.5f : Mathf.CeilToInt(damage * 0.7f)), 0, Game.Manager.P1.Health);
					damage = combo != ComboEffect.HealthDamageBonus ? damage * 0.5f : Mathf.CeilToInt(damage * 0.7f);
				}
				else if (action == ActionTypes.HealthBreak)
				{
					Manager.P1DamageType.text = HealthText;
					Manager.P1Damage.text = "[00FF00]+" + string.Format("{0:N0}", damage) + "[-]";
					Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
					Game.Manager.P1Health = Mathf.Clamp(Game.Manager.P1Health + damage, 0, Game.Manager.P1.Health);
					damage = 0;
				}
				else if (action == ActionTypes.Special)
				{
					Game.Manager.P1Special = 0;
				}
			}
			// P2's own ReducedDamage is checked first here, and P1's combos set the displayed
			// bonus.
			if (p2combo == ComboEffect.ReducedDamage && damage != 0)
				Manager.P2Damage.text += string.Format("{0:N0}", damage) + "[-]\n[009cff]-" + string.Format("{0:N0}", (damage / 2)) + "[-]";
			else if (combo == ComboEffect.SpeedBonus && damage != 0)
			{
				Manager.P2DamageType.text = "Speed X2";
				Manager.P2Damage.text += string.Format("{0:N0}", damage) + "[-]";
			}
			else if (combo == ComboEffect.AddDamage && damage != 0)
			{
				Manager.P2DamageType.text = string.Empty;
				Manager.P2Damage.text += string.Format("{0:N0}", damage) + "[-]\n[FF0000]+" + string.Format("{0:N0}", (damage * 0.2f)) + "[-]";
			}
			else if (combo == ComboEffect.Critical && damage != 0)
			{
				Manager.P2DamageType.text = CriticalText;
				Manager.P2Damage.text = "[FF8100]" + string.Format("{0:N0}", damage + damage * 0.3f) + "[-]";
			}
			else if (combo == ComboEffect.PowerAttack && damage != 0)
			{
				Manager.P2DamageType.text = string.Empty;
				Manager.P2Damage.text = "[FF8100]" + string.Format("{0:N0}", damage + damage * 0.3f) + "[-]";
			}
			else
				Manager.P2Damage.text += string.Format("{0:N0}", damage) + "[-]";

			Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
			
			// Mirrors the P1 block: P1's multiplier is applied, then P2's ReducedDamage halves the
			// result.
			damage = combo == ComboEffect.AddDamage && damage != 0 ? damage + damage * 0.2f : damage;
			damage = combo == ComboEffect.Critical && damage != 0 ? damage + damage * 0.3f : damage;
			damage = combo == ComboEffect.PowerAttack && damage != 0 ? damage + damage * 0.3f : damage;
			Game.Manager.P2Health = Mathf.Clamp(Game.Manager.P2Health - (p2combo == ComboEffect.ReducedDamage && damage != 0 ? damage / 2 : damage), 0, Game.Manager.P2.Health);
			Game.P2DamageTaken = 0;
		}
		else
		{
			// A P2 block moves the sum toward -3 but grants no coins.
			if (Manager.P2Animator.CurrentAnim == AnimGroup.Block)
				--P1ActionSum;
			if (Manager.P2Animator.CurrentAnim == AnimGroup.Block || Manager.P2Animator.CurrentAnim == AnimGroup.BlockFlinch)
			{
				Manager.P2DamageType.text = string.Empty;
				Manager.P2Damage.text = "[009cff]" + BlockedText + "[-]";
				Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
			}
			if (P1Action[ActionStateIndex] == ActionTypes.Special)
			{
			    Game.Manager.P1Special = 0;
		    }
		}
	}
	
	/// <summary>
	/// Adds any pending special gain into each meter and clears it. The meter is held between 1 and
	/// 3, so it ends at 1 or more whenever a gain is applied. Example: meter 2 and gain 2 gives 3.
	/// </summary>
	public virtual void ApplySpecial()
	{
		if (Game.P1SpecialGained != 0)
		{
			Game.Manager.P1Special = Mathf.Clamp(Game.Manager.P1Special + Game.P1SpecialGained, 1, 3);
			Game.P1SpecialGained = 0;
		}
		
		if (Game.P2SpecialGained != 0)
		{
			Game.Manager.P2Special = Mathf.Clamp(Game.Manager.P2Special + Game.P2SpecialGained, 1, 3);
			Game.P2SpecialGained = 0;
		}
	}

	/// <summary>
	/// Returns true when the attacker's action beats the target's. Attacks beat breaks and Taunt;
	/// breaks beat Defend, Taunt and Counter; Special beats attacks, breaks and Taunt. Any other
	/// pairing, including a Defend, Counter or Taunt used as the attacker, returns false.
	/// </summary>
	public static bool AttackAdvantage(ActionTypes attacker, ActionTypes target)
	{
		switch (attacker)
		{
			case ActionTypes.Attack:
			case ActionTypes.FastAttack:
			case ActionTypes.ChargeAttack:
				switch (target)
				{
					case ActionTypes.Attack:
					case ActionTypes.FastAttack:
					case ActionTypes.ChargeAttack:
						return false;
					case ActionTypes.Break:
					case ActionTypes.DamageBreak:
					case ActionTypes.HealthBreak:
					case ActionTypes.Taunt:
						return true;
					default:
						return false;
				}
			case ActionTypes.Break:
			case ActionTypes.DamageBreak:
			case ActionTypes.HealthBreak:
				switch (target)
				{
					case ActionTypes.Defend:
					case ActionTypes.Taunt:
					case ActionTypes.Counter:
						return true;
					case ActionTypes.Break:
					case ActionTypes.DamageBreak:
					case ActionTypes.HealthBreak:
						return false;
					default:
						return false;
				}
			case ActionTypes.Special:
				switch (target)
				{
					case ActionTypes.Attack:
					case ActionTypes.FastAttack:
					case ActionTypes.ChargeAttack:
					case ActionTypes.Break:
					case ActionTypes.DamageBreak:
					case ActionTypes.HealthBreak:
					case ActionTypes.Taunt:
						return true;
					default:
						return false;
				}
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Type matchup is a cycle: Power beats Speed, Speed beats Defense, Defense beats Power, and
	/// equal types are Normal. A type not listed leaves the enum's default value.
	/// </summary>
	public static Advantage GetAdvantage(CharacterType attacker, CharacterType target)
	{
		Advantage result = default(Advantage);

		switch(attacker)
		{
			case CharacterType.Power:
				switch (target)
				{
					case CharacterType.Power:
						result = Advantage.Normal;
					break;
					case CharacterType.Defense:
						result = Advantage.Bad;
					break;
					case CharacterType.Speed:
						result = Advantage.Good;
					break;
				}
			break;
			case CharacterType.Defense:
				switch (target)
				{
					case CharacterType.Power:
						result = Advantage.Good;
					break;
					case CharacterType.Defense:
						result = Advantage.Normal;
					break;
					case CharacterType.Speed:
						result = Advantage.Bad;
					break;
				}
			break;
			case CharacterType.Speed:
				switch (target)
				{
					case CharacterType.Power:
						result = Advantage.Bad;
					break;
					case CharacterType.Defense:
						result = Advantage.Good;
					break;
					case CharacterType.Speed:
						result = Advantage.Normal;
					break;
				}
			break;
		}

		return result;
	}
	
	public virtual void OnPause()
	{
		// && binds tighter than ||, so the method returns either while the card game is
		// initializing with a non-None state or once P1 has already chosen its first action.
		if (CardMonte.Instance != null && CardMonte.Instance.initializing && CardMonte.Instance.state != CardStates.None || P1Action[0] != ActionTypes.None)
			return;
		
		// The fade runs only if the menu is not already showing, so repeated taps don't start it
		// again.
		if (!pauseMenu.activeSelf)
			Game.Manager.FadeToObject(lifeBars, pauseMenu);
		
		// SendMessage with DontRequireReceiver reports the event without raising an error when
		// nothing handles Report.
		Game.Manager.gameObject.SendMessage("Report", "Battle_selected_pause", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnResume()
	{
		// Time.timeScale is set back to 1 so time-scaled updates and waits run at normal speed
		// again.
		Time.timeScale = 1;
		
		Game.Manager.FadeToObject(pauseMenu,lifeBars);
		
		Game.Manager.gameObject.SendMessage("Report", "Battle_selected_resume", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Adds the coin modifier once per call; ApplyDamage calls it on a P1 block and on each hit to
	/// P2.
	/// </summary>
	public virtual void ApplyCoinGain()
	{
		if (enableCoins)
			Game.CoinsGained += Game.Manager.CoinModifier;
	}
	
	public IEnumerator OnSub()
	{
		// No swap happens while P1 is animating, during the Action state, or once the first action
		// state is set.
		if (P1Animator.isAnimating ||
			BattleState == BattleStates.Action ||
			Game.ActionState[0] != ActionStates.None)
		    yield break;

		// The tagging flag blocks overlapping swaps and is cleared only after the swap finishes
		// below.
		if (tagging) yield break;
		tagging = true;
		
		BeamDown.Play();

		string locP1Name;

		// If the current animator belongs to P1, the main character is on the field and the
		// substitute comes in; otherwise the substitute leaves.
		if (P1Animator == P1.GetComponent<AnimationController>())
		{
			yield return new WaitForSeconds(0.2f);
			
			P1.SetActive(false);
			// The camera is unparented before the leaving model is hidden and parented to the
			// entering model later, so it never follows a disabled object.
			P1Camera.transform.parent = null;
			
			yield return new WaitForSeconds(0.2f);
			
			P1Sub.SetActive(true);
			
			// During the intermission, if the leaving character's intro camera is the selected
			// one, selection moves to the other intro camera.
			if (CameraController.Manager.isIntermission && CameraController.Manager.p1SubIntroCam != null && CameraController.Manager.SelectedCamera == CameraController.Manager.P1IntroCam)
			{
				CameraController.Manager.SelectedCamera = CameraController.Manager.p1SubIntroCam;
				
				CameraController.Manager.P1IntroCam.enabled = false;
				CameraController.Manager.p1SubIntroCam.enabled = true;
				
				CameraController.Manager.p1SubIntroCam.gameObject.SetActive(true);
			}
			
			P1Animator = P1Sub.GetComponent(typeof(AnimationController)) as AnimationController;
			P1Camera.transform.parent = P1Sub.transform;
			P1Animator.PlayGroup(AnimGroup.Idle);
			
			// The main character and its health are parked in P1Temp and P1TempHealth, and the
			// substitute's stored health becomes the active health.
			Game.Manager.P1Temp = Game.Manager.P1;
			Game.Manager.P1TempHealth = Game.Manager.P1Health;
			
			Game.Manager.P1Health = Game.Manager.P1SubHealth;
			Game.Manager.P1 = Game.Manager.P1Sub;

			locP1Name = loc.Get(Game.Manager.P1Sub.Name);
			if(locP1Name != P1Name.text)
				P1Name.text = locP1Name;
			
			P1Portrait.spriteName = Game.Manager.P1Sub.Name + " Hex";
			P1SubPortrait.spriteName = Game.Manager.P1Temp.Name + " Hex";
			
			P1Animator.isAnimating = false;
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
			
			P1Sub.SetActive(false);
			P1Camera.transform.parent = null;
			
			if (CameraController.Manager.isIntermission && CameraController.Manager.p1SubIntroCam != null && CameraController.Manager.SelectedCamera == CameraController.Manager.p1SubIntroCam)
			{
				CameraController.Manager.SelectedCamera = CameraController.Manager.P1IntroCam;
				
				CameraController.Manager.P1IntroCam.enabled = true;
				CameraController.Manager.p1SubIntroCam.enabled = false;
				
				CameraController.Manager.p1SubIntroCam.gameObject.SetActive(false);
			}
			
			yield return new WaitForSeconds(0.2f);
			
			P1.SetActive(true);
			
			P1Animator = P1.GetComponent(typeof(AnimationController)) as AnimationController;
			P1Camera.transform.parent = P1.transform;
			P1Animator.PlayGroup(AnimGroup.Idle);
			
			// The reverse swap saves the outgoing substitute's state back into P1Sub and restores
			// the main character from P1Temp. It relies on the first branch having filled P1Temp.
			Game.Manager.P1Sub = Game.Manager.P1;
			Game.Manager.P1SubHealth = Game.Manager.P1Health;
			
			Game.Manager.P1Health = Game.Manager.P1TempHealth;
			Game.Manager.P1 = Game.Manager.P1Temp;

			locP1Name = loc.Get(Game.Manager.P1.Name);
			if(locP1Name != P1Name.text)
				P1Name.text = locP1Name;
			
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
		
		// The bar fraction is current over maximum health. Example: 30 of 120 gives 0.25, and the
		// text rounds up to whole HP.
		float p1healthLerp = Mathf.InverseLerp(0, Game.Manager.P1.Health, Game.Manager.P1Health);
		P1HealthBar.sliderValue = p1healthLerp;
		P1HP.text = "HP: " + Mathf.Ceil(Game.Manager.P1Health);
		
		tagging = false;
		
		// In the first tutorial, steps below 6 advance on a swap, and at step 6 the third tutorial
		// button is enabled instead.
		if (isTutorial && TutorialHandler.Manager.tutorialIndex == 1 && TutorialHandler.Manager.Index < 6)
		    TutorialHandler.Manager.OnNext();
		else if (isTutorial && TutorialHandler.Manager.tutorialIndex == 1 && TutorialHandler.Manager.Index == 6)
			TutorialHandler.Manager.buttons[2].enabled = true;
	}
}
