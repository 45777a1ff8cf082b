// Stand-in for the Unity engine (not Unity's code): Physics.Raycast over the box colliders as
// axis-aligned boxes, RaycastHit, and Collision/ContactPoint as the host delivers a hit.
namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Enabled BoxColliders of active objects in the layer mask, each a box at
		// transform.position + center sized size * lossyScale; the nearest hit in front of origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool any = false;
			float best = distance;
			foreach (Object o in Engine.FindObjects(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)o;
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 c = box.transform.position + box.center;
				Vector3 s = Vector3.Scale(box.size, box.transform.lossyScale);
				Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
				float enter;
				Vector3 normal;
				if (!Slabs(origin, dir, c - half, c + half, out enter, out normal) || enter > best) continue;
				best = enter;
				any = true;
				hitInfo.point = origin + dir * enter;
				hitInfo.normal = normal;
				hitInfo.distance = enter;
				hitInfo.collider = box;
			}
			return any;
		}

		// Entry distance into the box; a ray that starts inside does not hit it (as in Unity).
		static bool Slabs(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out Vector3 normal)
		{
			enter = 0f;
			normal = Vector3.zero;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (da == 0f)
				{
					if (oa < lo || oa > hi) return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				float sign = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tMin)
				{
					tMin = t1;
					normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
				}
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMin < 0f) return false;
			enter = tMin;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public Collider collider { get; internal set; }

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point;
			this.normal = normal;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
		}

		public Vector3 point { get; }

		public Vector3 normal { get; }

		public Collider thisCollider { get; }

		public Collider otherCollider { get; }
	}

	public class Collision
	{
		// For the host: a contact with other at point, facing normal.
		public Collision(GameObject other, Vector3 point, Vector3 normal)
		{
			gameObject = other;
			collider = other == null ? null : other.GetComponent<Collider>();
			contacts = new ContactPoint[] { new ContactPoint(point, normal, null, collider) };
			relativeVelocity = Vector3.zero;
		}

		public GameObject gameObject { get; }

		public Collider collider { get; }

		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }

		public ContactPoint[] contacts { get; }

		public Vector3 relativeVelocity { get; }
	}
}
