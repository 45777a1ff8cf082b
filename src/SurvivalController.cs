/*
 * Switches between the survival map and character select by fading one panel into the other. A
 * survival node's OnEnter sets Game.BattleArena and broadcasts OnCharacterSelect, and
 * OnCharacterGo then loads that arena's level. Escape returns to level 1.
 */
using UnityEngine;

[System.Serializable]
public class SurvivalController : MonoBehaviour
{	
	public new GameObject CharacterSelectUI;
	public new GameObject SurvivalUI;
	
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			OnBack();	
	}
	
	public virtual void OnBack()
	{
		Game.Manager.LoadLevel(1);		
	}
	
	public virtual void OnCharacterSelect()
	{
		Game.Manager.FadeToObject(SurvivalUI, CharacterSelectUI);
	}
	
	public virtual void OnCharacterBack()
	{
		Game.Manager.FadeToObject(CharacterSelectUI, SurvivalUI);
	}

	public virtual void OnCharacterGo ()
	{
		Game.Manager.LoadLevel(Game.BattleArena.levelIndex);				
	}
	
	public virtual void Main(){}
}
