// Stand-in for the Unity engine (not Unity's code): legacy Animation with named clips, their
// time, speed, wrap mode, queue and AnimationEvents (sent as messages to the animated object).
// There are no curves: a clip is a name, a length and its events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationEvent
	{
		public AnimationEvent()
		{
			stringParameter = "";
			functionName = "";
		}

		public float time { get; set; }

		public string functionName { get; set; }

		public string stringParameter { get; set; }

		public float floatParameter { get; set; }

		public int intParameter { get; set; }

		public Object objectReferenceParameter { get; set; }

		public SendMessageOptions messageOptions { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

		public AnimationClip() { }

		// Settable here (Unity computes it from the curves): the host gives each clip its length.
		public float length { get; set; }

		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
			int i = eventList.Count;
			while (i > 0 && eventList[i - 1].time > evt.time) i--;
			eventList.Insert(i, evt);
		}

		internal List<AnimationEvent> EventList { get { return eventList; } }
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal bool playing;
		internal bool fresh;       // started, not yet stepped: events at its start time fire
		internal bool queuedClone;
		internal int generation;  // changes on every Play/Stop, so a step interrupted by an event stops

		public string name { get; set; }

		public AnimationClip clip { get; internal set; }

		public float time { get; set; }

		public float speed { get; set; } = 1f;

		public WrapMode wrapMode { get; set; }

		public float length { get { return clip == null ? 0f : clip.length; } }

		// Playing; false pauses the state where it is.
		public bool enabled
		{
			get { return playing; }
			set
			{
				if (value && !playing) fresh = true;
				playing = value;
				generation++;
			}
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return WrapMode.Once;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queue = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		public bool playAutomatically { get; set; } = true;

		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
					if (!s.queuedClone && s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState();
				s.owner = this;
				s.name = newName;
				states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip == null ? WrapMode.Default : clip.wrapMode;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states) if (s.playing) return true;
				return false;
			}
		}

		// A queued clip counts once it plays.
		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in states)
				if (s.playing && s.name == name) return true;
			return false;
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Stops the other clips and drops the queue; a clip that is already playing goes on, a
		// stopped one starts from its time (0 unless set).
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			queue.Clear();
			foreach (AnimationState other in states.ToArray())
				if (other != s) StopState(other);
			if (!s.playing) s.enabled = true;
			return true;
		}

		// Plays a copy of the clip when every other clip has ended (at once if none plays).
		public AnimationState PlayQueued(string animation)
		{
			AnimationState original = this[animation];
			if (original == null) return null;
			AnimationState copy = new AnimationState();
			copy.owner = this;
			copy.name = original.name;
			copy.clip = original.clip;
			copy.speed = original.speed;
			copy.wrapMode = original.wrapMode;
			copy.queuedClone = true;
			states.Add(copy);
			if (!isPlaying) copy.enabled = true;
			else queue.Add(copy);
			return copy;
		}

		public void Stop()
		{
			queue.Clear();
			foreach (AnimationState s in states.ToArray()) StopState(s);
		}

		// Stopping rewinds; a queued copy goes away.
		void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			if (s.queuedClone)
			{
				states.Remove(s);
				queue.Remove(s);
			}
		}

		internal override void EngineEnable()
		{
			if (playAutomatically && clip != null) Play();
		}

		// One frame: each playing state moves by dt*speed, firing the events it passes; a clip
		// that is not looping stops at its end and the next queued clip starts.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
				if (s.playing) Step(s, dt);
			if (queue.Count > 0 && !isPlaying)
			{
				AnimationState next = queue[0];
				queue.RemoveAt(0);
				next.enabled = true;
			}
		}

		void Step(AnimationState s, float dt)
		{
			int generation = s.generation;
			bool fresh = s.fresh;
			s.fresh = false;
			float length = s.length;
			float from = s.time;
			float to = from + dt * s.speed;
			WrapMode wrap = s.EffectiveWrap;
			bool looping = (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) && length > 0f;
			if (s.speed >= 0f)
			{
				if (looping)
				{
					while (to >= length)
					{
						if (!Fire(s, from, length, fresh, generation)) return;
						from = 0f;
						fresh = true;
						to -= length;
					}
					s.time = to;
					Fire(s, from, to, fresh, generation);
					return;
				}
				if (to < length || wrap == WrapMode.ClampForever && from >= length)
				{
					s.time = to < length ? to : length;
					Fire(s, from, s.time, fresh, generation);
					return;
				}
				s.time = length;
				if (!Fire(s, from, length, fresh, generation)) return;
				if (wrap != WrapMode.ClampForever) StopState(s);
			}
			else
			{
				if (to > 0f || wrap == WrapMode.ClampForever)
				{
					s.time = to > 0f ? to : 0f;
					FireBackwards(s, s.time, from, fresh, generation);
					return;
				}
				if (!FireBackwards(s, 0f, from, fresh, generation)) return;
				if (looping) s.time = length;
				else StopState(s);
			}
		}

		// Events with from < time <= to (from <= time on the state's first step); false when an
		// event played or stopped this state.
		bool Fire(AnimationState s, float from, float to, bool inclusive, int generation)
		{
			if (s.clip == null) return true;
			foreach (AnimationEvent e in s.clip.EventList.ToArray())
			{
				if (e.time > to || e.time < from || (e.time == from && !inclusive)) continue;
				Engine.SendAnimationEvent(go, e);
				if (s.generation != generation || destroyed) return false;
			}
			return true;
		}

		bool FireBackwards(AnimationState s, float to, float from, bool inclusive, int generation)
		{
			if (s.clip == null) return true;
			List<AnimationEvent> list = s.clip.EventList;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				AnimationEvent e = list[i];
				if (e.time < to || e.time > from || (e.time == from && !inclusive)) continue;
				Engine.SendAnimationEvent(go, e);
				if (s.generation != generation || destroyed) return false;
			}
			return true;
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			Animation a = (Animation)original;
			clip = a.clip;
			playAutomatically = a.playAutomatically;
			wrapMode = a.wrapMode;
			foreach (AnimationState s in a.states)
			{
				if (s.queuedClone) continue;
				AddClip(s.clip, s.name);
				AnimationState copy = this[s.name];
				copy.speed = s.speed;
				copy.wrapMode = s.wrapMode;
				copy.time = s.time;
			}
		}
	}
}
