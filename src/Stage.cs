/*
 * Loads level 3 when this stage's name is "Bellwood City". Any other name does nothing.
 */
using UnityEngine;

[System.Serializable]
public class Stage : MonoBehaviour{

    public string stageName;

    public void Start(){}
    public void LoadLevel() {
        if(stageName == "Bellwood City"){
            Game.Manager.LoadLevel(3);
        }
    }
}
