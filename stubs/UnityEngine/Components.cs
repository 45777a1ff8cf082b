// Stand-in for the Unity engine (not Unity's code): Camera, AudioClip, AudioSource, Collider,
// BoxCollider, ParticleSystem, Projector and Material. Nothing is rendered or heard: they keep
// their state (an AudioSource plays for its clip's length).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindObjects(typeof(Camera)))
					if (((Camera)o).isEnabled && ((Camera)o).go.tag == "MainCamera") return (Camera)o;
				return null;
			}
		}
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }

		// Settable here (Unity reads it from the sound data): the host gives each clip its length.
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public bool mute { get; set; }

		public float volume { get; set; } = 1f;

		public float minDistance { get; set; }

		// Playing for the clip's length after Play (unscaled time), or until Stop when looping.
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
		}

		public void Play()
		{
			playing = clip != null;
			startedAt = Time.unscaledTime;
		}

		internal override void EngineDisable() { playing = false; }

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			AudioSource a = (AudioSource)original;
			clip = a.clip;
			loop = a.loop;
			volume = a.volume;
		}
	}

	// Unity 4: a Collider is a Component with its own enabled flag (no OnEnable/OnDisable).
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			Collider c = (Collider)original;
			enabled = c.enabled;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			BoxCollider b = (BoxCollider)original;
			center = b.center;
			size = b.size;
		}
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { Play(true); }

		public void Play(bool withChildren) { }
	}

	public sealed class Projector : Behaviour
	{
		public float orthographicSize { get; set; }
	}

	public class Material : Object
	{
	}
}
