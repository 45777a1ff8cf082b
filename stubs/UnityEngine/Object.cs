// Stand-in for the Unity engine (not Unity's code): Object, the base of every engine object,
// with Unity's null semantics for destroyed objects, Destroy, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object counts as null, as in Unity.
		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// Same object, or null compared with a destroyed object; the hash code is the instance id.
		public override bool Equals(object other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (other == null) return destroyed;
			return false;
		}

		public override int GetHashCode() { return id; }

		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			copy.destroyed = false;
			return copy;
		}

		public static void Destroy(Object obj) { Engine.DestroyLater(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }

		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, true, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindObjects(type)) return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindObjects(type)).ToArray(); }
	}
}
