using UnityEngine;

// On the 3D portrait prefabs (Resources/CharacterPortrait): omnitrix is the part hidden when the
// portrait shows an enemy.
[System.Serializable]
public class RotateObject : MonoBehaviour
{
	public GameObject omnitrix;
}
