using UnityEngine;

// Base of EffectsController, the effects component on the fighter prefabs.
[System.Serializable]
public class EffectsHandler : MonoBehaviour
{
}
