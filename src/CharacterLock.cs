/*
 * Keeps this object active only while the character at characterIndex is still locked, checked
 * every frame.
 */
using UnityEngine;

[System.Serializable]
public class CharacterLock : MonoBehaviour {
	
	public int characterIndex;
	
	public virtual void OnEnable ()
	{
		
	}
	
	public virtual void Update () {
		// Once hidden, Update stops running, so relocking the character won't reactivate it.
		if (gameObject != null)
		gameObject.active = !Character.Manager.GetCharacter(characterIndex).Unlocked;
	}
	
	public virtual void Main ()
	{
		
	}
}
