using UnityEngine;

public class MissileController : MonoBehaviour 
{
	public string targetTag;
	public Transform fx;
	public AudioClip sfx;
	
	private Transform target; //the enemy's position
	private bool Initialized;
	
	public virtual void Start () 
	{
		// The missile always destroys itself after 3 seconds, hit or miss.
		Destroy(gameObject, 3);
	}
	
	public virtual void Initialize()
	{
		// FindGameObjectWithTag returns null when nothing has the tag; target then stays null.
		GameObject found = GameObject.FindGameObjectWithTag(targetTag);
		if (found != null) target = found.transform;
		
		if (target != null)
			transform.LookAt(target); //rotate to look at the target;
			
		Initialized = true;
	}
	
	public virtual void Update () 
	{	
		if ((target != null) && Initialized)
		{
			// Aims 10 units above the target position, turning at most Time.deltaTime of the way
			// per frame, and flies at 5 units per second.
			SmoothRotation(target.position+Vector3.up*10,1);
			transform.Translate(Vector3.forward * Time.deltaTime * 5);
		}
	}
	
	//Method for Smoothly rotating in the target direction
	public void SmoothRotation(Vector3 targetPos, float rotSpeed) 
	{
		Quaternion rotation = Quaternion.LookRotation(targetPos - transform.position); 
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotSpeed);
	}

	public void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == targetTag)
		{		
			// The first contact gives the hit point, and the effect's up axis is turned to the
			// surface normal.
			ContactPoint contact = collision.contacts[0];
			Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
			Vector3 position = contact.point;
			Instantiate(fx, position, rotation);
			
			if (sfx)
				Audio.PlaySound(sfx,false);
			
			Destroy(gameObject);
		}
	}
}
