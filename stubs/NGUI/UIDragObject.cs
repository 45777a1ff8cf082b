// Stand-in for NGUI 2.x's UIDragObject (not NGUI's code): names the transform a drag would move;
// the host delivers no drags, so it only keeps the target.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
}
