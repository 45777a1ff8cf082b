// Stand-in for the Unity engine (not Unity's code): legacy Animation with named clips, their
// time, speed, wrap mode (once or loop), queue and AnimationEvents (sent as messages to the
// animated object). There are no curves: a clip is a name, a length and its events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }

		public string functionName { get; set; }

		public string stringParameter { get; set; }

		public int intParameter { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// Settable here (Unity computes it from the curves): the host gives each clip its length.
		public float length { get; set; }

		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
			int i = events.Count;
			while (i > 0 && events[i - 1].time > evt.time) i--;
			events.Insert(i, evt);
		}
	}

	public sealed class AnimationState
	{
		internal string name;
		internal bool playing;
		internal bool fresh;       // started, not yet stepped: events at its start time fire
		internal bool queuedClone;
		internal int generation;  // changes on every start and stop, so a step interrupted by an event stops

		public AnimationClip clip { get; internal set; }

		public float time { get; set; }

		public float speed { get; set; } = 1f;

		internal void Run(bool on)
		{
			playing = on;
			fresh = on;
			generation++;
		}
	}

	public sealed class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queue = new List<AnimationState>();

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
			AnimationState s = new AnimationState();
			s.name = newName;
			s.clip = clip;
			states.Add(s);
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

		// Stops the other clips and drops the queue; a clip that is already playing goes on, a
		// stopped one starts from its time (0 unless set).
		public void Play(string animation)
		{
			AnimationState s = this[animation];
			queue.Clear();
			foreach (AnimationState other in states.ToArray())
				if (other != s) StopState(other);
			if (!s.playing) s.Run(true);
		}

		// Plays a copy of the clip when every other clip has ended (at once if none plays).
		public void PlayQueued(string animation)
		{
			AnimationState original = this[animation];
			AnimationState copy = new AnimationState();
			copy.name = original.name;
			copy.clip = original.clip;
			copy.queuedClone = true;
			states.Add(copy);
			if (!isPlaying) copy.Run(true);
			else queue.Add(copy);
		}

		public void Stop()
		{
			queue.Clear();
			foreach (AnimationState s in states.ToArray()) StopState(s);
		}

		// Stopping rewinds; a queued copy goes away.
		void StopState(AnimationState s)
		{
			s.Run(false);
			s.time = 0f;
			if (s.queuedClone)
			{
				states.Remove(s);
				queue.Remove(s);
			}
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
				next.Run(true);
			}
		}

		void Step(AnimationState s, float dt)
		{
			int generation = s.generation;
			bool fresh = s.fresh;
			s.fresh = false;
			float length = s.clip.length;
			float from = s.time;
			float to = from + dt * s.speed;
			if (s.clip.wrapMode == WrapMode.Loop)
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
			if (to < length)
			{
				s.time = to;
				Fire(s, from, to, fresh, generation);
				return;
			}
			s.time = length;
			if (Fire(s, from, length, fresh, generation)) StopState(s);
		}

		// Events with from < time <= to (from <= time on the state's first step); false when an
		// event played or stopped this state.
		bool Fire(AnimationState s, float from, float to, bool inclusive, int generation)
		{
			foreach (AnimationEvent e in s.clip.events.ToArray())
			{
				if (e.time > to || e.time < from || (e.time == from && !inclusive)) continue;
				Engine.SendAnimationEvent(go, e);
				if (s.generation != generation || destroyed) return false;
			}
			return true;
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			foreach (AnimationState s in ((Animation)original).states) AddClip(s.clip, s.name);
		}
	}
}
