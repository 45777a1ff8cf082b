/*
 * Sets up a random mission card and starts that fight when chosen. Start picks the enemy sheet,
 * level and arena once, and LoadLevel builds both teams from those same picks and loads the
 * arena's scene.
 */
using UnityEngine;

public class MissionController : MonoBehaviour 
{
	public UILabel displayName;
	public UISprite displayImage;
	public UILabel displayLevel;
	public UILabel displayArena;
	
	//Local Vars
	private CharacterSheet enemySheet;
	private int enemyLevel;
	private int missionStage;
	
	public virtual void Start () 
	{
		// Integer Random.Range excludes its maximum, so the enemy index runs from 9 to Length-10:
		// with 30 characters, 9 to 20. Levels run from 1 to 4.
		enemySheet = Character.Manager.Characters[Random.Range(9,Character.Manager.Characters.Length-9)];
		enemyLevel = Random.Range(1,5);
		missionStage = Random.Range(0,Arena.Arenas.Count);	//Using Index
		
		displayName.text = enemySheet.Name;
		displayImage.spriteName = enemySheet.Name + " Hex";
		displayLevel.text = "Lv:" + enemyLevel;
		displayArena.text = Arena.Manager.GetName(missionStage);	
	}
	
	
	public virtual void Update () {
	
	}
	
	public virtual void LoadLevel()
	{
		Game.Manager.P1 = Character.Manager.GetCharacter(0);
		
		Game.Manager.P2 = enemySheet.GenerateCharacter(enemyLevel,enemyLevel);
		Game.Manager.P1Sub = Character.Manager.GetCharacter(3);
		Game.Manager.P2Sub = Character.Manager.GenerateCharacter(enemyLevel, enemyLevel, new int[] {11, 13, 14});
		Game.BattleArena = Arena.Manager.GetArena(missionStage);
		// A random fight is an arcade fight, as the world map's Random button makes it.
		Game.Mode = GameModes.Arcade;
		Game.P2Index = System.Array.IndexOf(Character.Manager.Characters, enemySheet);
		
		Game.Manager.LoadLevel(Arena.Manager.GetIndex(missionStage));
	}
}
