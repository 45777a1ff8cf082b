/*
 * Shows a random level on its own UILabel at start. The int Range excludes 20, so the level runs
 * from 1 to 19.
 */
using UnityEngine;

[System.Serializable]
public class RandomLevel : MonoBehaviour{
    public UILabel Level;
    private int lv;

    public void Start() {
        Level = (UILabel)GetComponent(typeof(UILabel));
        lv = Random.Range(1, 20);
        Level.text = "Lv:" + lv;
    }
    public void Update(){
    }
}
