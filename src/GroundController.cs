/*
 * Spawns a ground or spray effect at the first contact point when a strong or low attack tagged
 * for either player hits. After each spawn, isHit blocks further spawns until Update has counted
 * more than hitDelay seconds.
 */
using UnityEngine;

[System.Serializable]
public class GroundController : MonoBehaviour {
	
	public Transform groundFX;
	public Transform sprayFX;
	public float hitDelay = 1f;
	private float hitCounter;
	private bool isHit;	
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		if(isHit)
		{
			// With hitDelay 1 at 60 frames per second, about 61 frames pass before the counter
			// exceeds the delay and is reset.
			if(hitCounter>hitDelay)	
			{
				isHit = false;
				hitCounter = 0;
			}
			else
			{
				hitCounter += 1* Time.deltaTime;
			}
			
		}
	}
	
	public virtual void OnCollisionEnter(Collision col)
	{
		ContactPoint contact = col.contacts[0];
		// Turns the effect so its up axis lines up with the surface normal at the contact.
		Quaternion dir = Quaternion.FromToRotation(Vector3.up,contact.normal);
		Vector3 pos = contact.point;
		
		if(col.gameObject.tag == "P1Strong" || col.gameObject.tag == "P2Strong")
			if(!isHit)
			{
				isHit = true;
				Instantiate(groundFX,pos,dir);
			}
		// Both tag checks share one isHit, so a strong hit also blocks a low one during the delay.
		if(col.gameObject.tag == "P1Low" || col.gameObject.tag == "P2Low")
			if(!isHit)
			{
				isHit = true;
				Instantiate(sprayFX,pos,dir);
			}
		
	}
}
