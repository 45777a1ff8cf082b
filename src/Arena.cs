using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaEntry {
	public string Name;
	public int levelIndex;
	public bool Unlocked;
}

[System.Serializable]
public class Arena : MonoBehaviour {

	[System.NonSerialized]
	public static Arena Manager;
	public ArenaEntry[] arenas;
	
	[System.NonSerialized]
	public static Dictionary<string, ArenaEntry> Arenas = new Dictionary<string, ArenaEntry>();

	public virtual void Awake() {
		DontDestroyOnLoad(this);

		//Assume ArenaList is populated in-Editor

	}


	// Use this for initialization
	public virtual void Start () {

		// Entries with the same Name overwrite earlier ones in the dictionary.
		foreach(ArenaEntry data in arenas) {
			Arenas[data.Name] = data;
		}

		// If the player doesn't have Arena Prefs
		int[] arenasFlag = null;
		// On first run the editor's Unlocked flags are written as 1 for unlocked and 0 for locked,
		// so saved progress takes over afterwards.
		if(SecurePrefs.HasKey("Arenas") == false)
		{			
			arenasFlag = new int[arenas.Length];
			for(var i=0; i<arenas.Length; ++i)
				arenasFlag[i]=((arenas[i].Unlocked==false)?0:1);
			
			ArrayPrefs.SetIntArray("Arenas",arenasFlag);
		}
		
		
		// get the prefs and populate the status
		// An arena added after the save keeps its editor flag until OnDisable saves it.
		arenasFlag = ArrayPrefs.GetIntArray("Arenas");
		for (var i = 0; i < arenas.Length && i < arenasFlag.Length; ++i){
			// Only a stored value of exactly 1 counts as unlocked.
			arenas[i].Unlocked = ((arenasFlag[i] != 1) ? false : true);
		}

	}

	/// <summary>
	/// Unlock status is written back whenever the component is disabled, including on quit.
	/// </summary>
	public virtual void OnDisable() {
		// Arenas Status preferences
		var arenasFlag = new int[arenas.Length];
		for(var i=0; i<arenas.Length; ++i)
			arenasFlag[i]=((arenas[i].Unlocked==false)?0:1);				
		ArrayPrefs.SetIntArray("Arenas",arenasFlag);
	}


	/// <summary>
	/// These accessors expect a valid index into arenas and throw otherwise.
	/// </summary>
	public virtual string GetName(int iVal) {
		return arenas[iVal].Name;
	}
	public virtual int GetIndex(int iVal) {
		return arenas[iVal].levelIndex;
	}

	public virtual ArenaEntry GetArena(int iVal) {
		return arenas[iVal];
	}

	public virtual void Main() {
		Manager = FindObjectOfType(typeof(Arena)) as Arena;

		if (Manager == null) {
			Debug.Log("Could not locate the Arena Manager.");
		}
	}
}
