/*
 * Hides this object and its children at Start when Game.Manager.P1.Pregen is true, and shows them
 * otherwise.
 */
using UnityEngine;
 
public class DisableOnPregen : MonoBehaviour{
    public void Start(){
        gameObject.SetActiveRecursively(!Game.Manager.P1.Pregen);
    }
}
