/*
 * Attaches an empty Start and Update to its object and has no other behaviour.
 */
using UnityEngine;
 
public class MissionHeader : MonoBehaviour{
    public void Start(){}
    public void Update(){}
}
