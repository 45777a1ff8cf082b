// Stand-in for the Unity engine (not Unity's code): GameObject, with components, tags,
// active flags, lookup by name/tag and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool selfActive = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		internal bool dying;
		string tagName = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			Engine.RegisterObject(this);
			tr = new Transform();
			Engine.Attach(this, tr);
		}

		public Transform transform { get { return tr; } }

		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return tagName; }
			// Any string is accepted as a tag here, while Unity throws when the tag is not defined
			// in the project's tag list.
			set { tagName = value; }
		}

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentTransform)
					if (!t.go.selfActive) return false;
				return true;
			}
		}

		// Unity 4's obsolete flag: reads the hierarchy state, writes as SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Engine.RefreshTree(this);
		}

		// Unity 4's obsolete call: sets the flag of this object and of every descendant.
		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Engine.Subtree(this)) g.selfActive = state;
			Engine.RefreshTree(this);
		}

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		// Unity 4: only components on active objects, depth first, this object first.
		public T GetComponentInChildren<T>() where T : Component
		{
			foreach (GameObject g in Engine.Subtree(this))
			{
				if (!g.activeInHierarchy) continue;
				T c = g.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Engine.Subtree(this))
				if (g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}

		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, true, value, options); }

		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, false, null, options); }

		public void BroadcastMessage(string methodName) { Engine.BroadcastMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.BroadcastMessage(this, methodName, false, null, options); }

		// Poses the object at a clip time; there are no curves here, so nothing changes.
		public void SampleAnimation(AnimationClip clip, float time) { }

		// Active objects only; "a/b" walks the path from an object named "a" ("/a/b": a root).
		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (rootOnly && g.tr.parentTransform != null) continue;
				Transform t = g.tr;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform next = null;
					foreach (Transform child in t.children)
						if (child.go.name == parts[i] && child.go.activeInHierarchy) { next = child; break; }
					t = next;
				}
				if (t != null) return t.go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, and FindGameObjectsWithTag gives
			// an empty array. Unity throws in both cases.
			foreach (GameObject g in Engine.SceneObjects())
				if (g.tagName == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjects())
				if (g.tagName == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
