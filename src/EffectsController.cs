/*
 * Adds nothing to EffectsHandler; it only makes that behaviour available under this component
 * name.
 */
using UnityEngine;

[System.Serializable]
public class EffectsController : EffectsHandler {

}
