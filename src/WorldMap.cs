/*
 * Routes menu buttons to scene loads by index. OnRandom, OnMulti and OnStory also set Game.Mode,
 * while OnBack loads the same level as OnStory without touching the mode.
 */
using UnityEngine;

[System.Serializable]
public class WorldMap : MonoBehaviour
{	
	public virtual void OnRandom ()
	{
		Game.Manager.LoadLevel(4);
		Game.Mode = GameModes.Arcade;
	}
	
	public virtual void OnMulti ()
	{
		Game.Manager.LoadLevel(5);
		Game.Mode = GameModes.Multiplayer;
	}
	
	public virtual void OnBack ()
	{
		Game.Manager.LoadLevel(9);		
	}
	
	public virtual void OnShop ()
	{
		Game.Manager.LoadLevel(10);		
	}
	
	public virtual void OnStory ()
	{
		Game.Manager.LoadLevel(9);
		Game.Mode = GameModes.Story;
	}
	
	public virtual void OnHome ()
	{
		Game.Manager.LoadLevel(13);		
	}
	
	public virtual void Main(){}
}
