/*
 * Defines a serializable character sheet and a roster component that loads each sheet's saved
 * progress and produces randomized, leveled copies for opponents. Awake runs first: it seeds a
 * ten-float record for any character without one, reads every record back into the
 * inspector-defined sheets, and indexes them by name in the static CharList. Start then fills
 * empty player slots in Game.Manager, P1 with a roster entry and P2 with a generated copy. Copies
 * scale attack, defense and throw from a level-based pool by where each base stat falls on a 0 to
 * 12 scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable]
public class CharacterSheet
{
	//Generated from Editor
	public String Name;
	public String AltName;
	public int baseHealth;
	public float baseAttack;
	public float baseDefense;
	public float baseThrow;
	public float Speed;
	public float Luck;
	public int hpModifier;
	public CharacterType Type;
	public bool useWideCam;
	public bool Unlocked;
	
	//For Generating Copies
	[HideInInspector]
	public int Level;
	
	//Misc
	public int Health;
	[HideInInspector]
	public float Attack;
	[HideInInspector]
	public float Defense;
	[HideInInspector]
	public float Throw;
	[HideInInspector]
	public int Special;
	[HideInInspector]
	public float AttackExp;
	[HideInInspector]
	public float DefenseExp;
	[HideInInspector]
	public float ThrowExp;
	[HideInInspector]
	public bool Pregen;
	[HideInInspector]
	public int Foresight;
	[HideInInspector]
	public int ReviveHealth;
	[HideInInspector]
	public int ArcadeLevel;

	/// <summary>
	/// Level and ArcadeLevel start at 1 so a fresh copy is valid before its fields are overwritten.
	/// </summary>
	public CharacterSheet()
	{
		Level = 1;
		ArcadeLevel = 1;
	}
	
	public virtual CharacterSheet GenerateCharacter(int minLevel, int maxLevel)
	{
		CharacterSheet temp = new CharacterSheet();
		
		//Generate the random number from the range given
		temp.Name = Name;
		temp.AltName = AltName;
		// Integer Random.Range excludes the max, so the level lies in minLevel to maxLevel-1, and
		// equal bounds give minLevel.
		temp.Level 	= UnityEngine.Random.Range(minLevel, maxLevel);
		temp.baseHealth = baseHealth;
		temp.baseAttack = baseAttack;
		temp.baseDefense = baseDefense;
		temp.baseThrow = baseThrow;
		temp.hpModifier = hpModifier;
		
		//Rank from 0 to 1 for each attribute
		temp.Health = baseHealth + (temp.Level * hpModifier - 20);
		
		// InverseLerp clamps to 0-12 and maps to 0-1, so baseAttack 6 gives 0.5 and anything above
		// 12 counts as 1.
		float rankA = Mathf.InverseLerp(0, 12, baseAttack);
		float rankD = Mathf.InverseLerp(0, 12, baseDefense);
		float rankT = Mathf.InverseLerp(0, 12, baseThrow);
		
		// Level 3 gives a pool of 24, so baseAttack 6 yields Attack 12; Health above is baseHealth
		// + Level*hpModifier - 20, e.g. 100 + 3*10 - 20 = 110.
		int pool = (temp.Level * 6) + 6;
		temp.Attack = pool * rankA;
		temp.Defense = pool * rankD;
		temp.Throw = pool * rankT;
		temp.Speed = Speed;
		temp.Luck = Luck;
		temp.Type = Type;
		temp.useWideCam = useWideCam;
		temp.Foresight = 0;
		temp.ReviveHealth = 0;
		temp.ArcadeLevel = ArcadeLevel;
		// Pregen is true on every generated copy, while sheets loaded in Awake keep the default
		// false.
		temp.Pregen = true;

		return temp;
	}
}

/// <summary>
/// Character Sheet
/// </summary>
[Serializable]
public class Character : MonoBehaviour
{	
	[NonSerialized]
	public static Character Manager;
	public CharacterSheet[] Characters;
	
	[NonSerialized]
	public static Dictionary<String, CharacterSheet> CharList = new Dictionary<String, CharacterSheet>();
	public virtual void Awake()
	{
		// Keeps the roster and its loaded stats alive across scene loads.
		DontDestroyOnLoad(this);
		
		float[] sheet = null;
		foreach(CharacterSheet current in Characters)
		{
			//New Character
			if(!SecurePrefs.HasKey(current.Name + "CharacterSheet"))
			{
				// Record layout: 0 health, 1-3 base attack/defense/throw, 4-6 experience, 7 level,
				// 8 unlocked flag, 9 arcade level.
				sheet = new float[10];
				sheet[7] = 1;
				sheet[0] = current.baseHealth; //base Health;
			    sheet[1] = current.baseAttack; //base Attack;
				sheet[2] = current.baseDefense; //base Defense;
				sheet[3] = current.baseThrow; //base Throw;
				sheet[4] = 0;
				sheet[5] = 0;
				sheet[6] = 0;
				sheet[8] = (current.Unlocked ? 1 : 0);
				sheet[9] = 1;
				ArrayPrefs.SetFloatArray(current.Name + "CharacterSheet", sheet);
			}
			
			// Every character is read back from its record, so saved values replace the editor
			// ones.
			sheet = ArrayPrefs.GetFloatArray(current.Name + "CharacterSheet");
			current.Level = (int)sheet[7];
			current.Health = (int)sheet[0];
			current.Attack = sheet[1];
			current.Defense = sheet[2];
			current.Throw = sheet[3];
			current.AttackExp = sheet[4];
			current.DefenseExp = sheet[5];
			current.ThrowExp = sheet[6];
			// The saved flag can only unlock; an editor-unlocked character stays unlocked even if
			// its record holds 0.
			if(current.Unlocked == false) current.Unlocked = (sheet[8] == 1 ? true : false);
			current.ArcadeLevel = (int)sheet[9];
			// Keyed by Name, so a later entry with the same name replaces an earlier one.
			CharList[current.Name] = current;
		}
	}
	
	public virtual void OnApplicationQuit()
	{
		Manager = null;
		Clear();
	}
	
	public virtual void Start()
	{
		if(Game.Manager.P1 == null)
		{ 
			// P1 receives the roster sheet itself rather than a copy.
			Game.Manager.P1 = GetCharacter(0);
			Game.P1Index = 0;
		}
		if(Game.Manager.P2 == null)
		{ 
			// Range(1, 1) returns 1, so the default opponent is roster index 9 at level 1, and
			// that index must exist.
			Game.Manager.P2 = GenerateCharacter(9, 1, 1);
			Game.P2Index = 0;
		}
	}
		
	public virtual CharacterSheet GetCharacter(int iVal)
	{
		return Characters[iVal];
	}
	
	public virtual CharacterSheet GenerateCharacter(int iVal,int minLevel, int maxLevel)
	{
		// Works on a copy, so the roster entry keeps its saved level and stats.
		CharacterSheet cs = Characters[iVal].GenerateCharacter(minLevel, maxLevel);
		// The level is rolled again and stats recomputed with the same formulas as the copy's own
		// generation.
		cs.Level = UnityEngine.Random.Range(minLevel, maxLevel);
		//Rank from 0 to 1 for each attribute
		cs.Health = cs.baseHealth + (cs.Level * cs.hpModifier - 20);
		
		float rankA = Mathf.InverseLerp(0, 12, cs.baseAttack);
		float rankD = Mathf.InverseLerp(0, 12, cs.baseDefense);
		float rankT = Mathf.InverseLerp(0, 12, cs.baseThrow);
		
		int pool = (cs.Level * 6) + 6;
		cs.Attack = pool * rankA;
		cs.Defense = pool * rankD;
		cs.Throw = pool * rankT;
		cs.Foresight = 0;
		cs.ReviveHealth = 0;
		cs.Pregen = true;
		return cs;
	}
	
	public virtual CharacterSheet GenerateCharacter(int minLevel, int maxLevel, int[] exception)
	{
		List<CharacterSheet> candidates = new List<CharacterSheet>();
		
		for(int i = 0; i < Characters.Length; i++)
		{
			bool excluded = false;
			// Locked characters are never eligible, whatever the exception array holds.
			if(Characters[i].Unlocked == false) excluded = true;
			// exception holds roster indices to leave out.
			for(int j = 0; j < exception.Length; j++)
			{
				if(exception[j] == i) excluded = true;
			}
			// An excluded entry is still added when its Name or AltName matches the current P2.
			if(!excluded || Characters[i].Name == Game.Manager.P2.Name || Characters[i].AltName == Game.Manager.P2.AltName) candidates.Add(Characters[i]);
		}
		
		// If nothing qualifies, candidates is empty and indexing it throws.
		int ranNumber = UnityEngine.Random.Range(0, candidates.Count);
		return candidates[ranNumber].GenerateCharacter(minLevel, maxLevel);
	}
	
	/// <summary>
	/// Nulls every slot but keeps the array length.
	/// </summary>
	public virtual void Clear(){ Array.Clear(Characters, 0, Characters.Length); }
	
	public virtual void Main()
	{
		// Manager is assigned only here.
		Manager = (Character)FindObjectOfType(typeof(Character));
		if(Manager == null) Debug.Log("Could not locate the Character Manager."); 
	}
}
