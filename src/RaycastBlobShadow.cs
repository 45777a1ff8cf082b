using UnityEngine;

[System.Serializable]
public class RaycastBlobShadow : MonoBehaviour {

	// Use this for initialization
	public virtual void Start () {

	}

	// Update is called once per frame
	public virtual void Update () {
	    RaycastHit hit;

	    // Casts down up to 100 units against layers 0, 1 and 3 only.
	    if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100, (1<<0) | (1<<1) | (1<<3))) {
	    	Debug.Log("Ground!");
	    	// The object is placed 0.1 above the hit point; for ground at y = 2 it ends at y =
	    	// 2.1.
	    	var height = hit.point.y + .1f;
	    	Vector3 position = transform.position;
	    	position.y = height;
	        transform.position = position;
	    }

	}
}
