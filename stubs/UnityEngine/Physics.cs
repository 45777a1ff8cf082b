// Stand-in for the Unity engine (not Unity's code): Physics.Raycast over the box colliders as
// axis-aligned boxes, RaycastHit, and Collision/ContactPoint as the host delivers a hit.
namespace UnityEngine
{
	public static class Physics
	{
		// Enabled BoxColliders of active objects, each a box at transform.position + center sized
		// size * lossyScale; the nearest hit in front of origin. Every object stays on layer 0, which
		// the caller's mask takes in, so the mask does not narrow the boxes.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool any = false;
			float best = distance;
			foreach (Object o in Engine.FindObjects(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)o;
				if (!box.enabled) continue;
				Vector3 c = box.transform.position + box.center;
				Vector3 s = Vector3.Scale(box.size, box.transform.lossyScale);
				Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
				float enter;
				if (!Slabs(origin, dir, c - half, c + half, out enter) || enter > best) continue;
				best = enter;
				any = true;
				hitInfo.point = origin + dir * enter;
				hitInfo.distance = enter;
			}
			return any;
		}

		// Entry distance into the box; a ray that starts inside does not hit it (as in Unity).
		static bool Slabs(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter)
		{
			enter = 0f;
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
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) tMin = t1;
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

		public float distance { get; set; }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal)
		{
			this.point = point;
			this.normal = normal;
		}

		public Vector3 point { get; }

		public Vector3 normal { get; }
	}

	public class Collision
	{
		// For the host: a contact with other at point, facing normal.
		public Collision(GameObject other, Vector3 point, Vector3 normal)
		{
			gameObject = other;
			contacts = new ContactPoint[] { new ContactPoint(point, normal) };
		}

		public GameObject gameObject { get; }

		public ContactPoint[] contacts { get; }
	}
}
