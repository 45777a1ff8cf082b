// Stand-in for the Unity engine (not Unity's code): Component, Behaviour and MonoBehaviour
// (coroutines, Invoke). Script messages (Awake, Start, Update...) are found by name, not declared here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;   // Awake (and Main) has run
		internal bool live;     // OnEnable has run and OnDisable has not since
		internal bool started;  // Start has run
		internal bool dying;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go == null ? null : go.tr; } }

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}

		public Animation animation { get { return go.animation; } }

		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }

		// Engine-side hooks for the engine's own components.
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }

		// Instantiate: copy this component's state from the original (references remapped by map).
		internal virtual void CopyFrom(Component original, Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		// false→true runs OnEnable, true→false OnDisable, when the object is active.
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Engine.Refresh(this);
			}
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			isEnabled = ((Behaviour)original).isEnabled;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, false, null); }

		// Stops the coroutines of this behaviour that were started by that name.
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			Engine.CopySerializedFields(original, this, typeof(MonoBehaviour), map);
		}
	}
}
