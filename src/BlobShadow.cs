using UnityEngine;

[System.Serializable]
public class BlobShadow : MonoBehaviour {

	// Blob Shadow Prefab
	public GameObject shadow;
	// Size of the Shadow (can't find a way to slice the sprite :/)
	public float size = 1;
	// The Clone that gets instantiated.
	private GameObject shadowClone;

	// Expose the projector from the clone;
	private Projector shadowProjector;



	// Use this for initialization
	public virtual void Start () {

		// The clone keeps the prefab's own rotation rather than this object's, so the projector
		// keeps facing the same way as the character turns.
		shadowClone = Instantiate(shadow, transform.position, shadow.transform.rotation) as GameObject;
		// Get the Projector from the Clone
		shadowProjector = shadowClone.GetComponent(typeof(Projector)) as Projector;
		// Give the clone it's size
		shadowProjector.orthographicSize = size;
	}

	/// <summary>
	/// The shadow clone is hidden and shown along with this component; the null check covers enable
	/// events before Start creates it.
	/// </summary>
	public virtual void OnDisable () {
		if (shadowClone) {
			shadowClone.SetActive(false);
		}
	}

	public virtual void OnEnable () {
		if (shadowClone) {
			shadowClone.SetActive(true);
		}
	}

	public virtual void OnDestroy () {
		if (shadowClone) {
			Destroy(shadowClone);
		}
	}

	// Update is called once per frame
	public virtual void Update () {
		// Only position follows the owner each frame; rotation stays fixed.
		shadowClone.transform.position = transform.position;
	}
}
