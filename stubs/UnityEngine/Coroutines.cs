// Stand-in for the Unity engine (not Unity's code): coroutines and the yield instructions
// (WaitForSeconds, WaitForEndOfFrame, AsyncOperation...) and how the frame resumes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's WaitForSeconds, WaitForEndOfFrame, Coroutine and AsyncOperation all derive from
	/// YieldInstruction, but these classes have no common base; Step tells them apart only by their
	/// own types.
	/// </summary>
	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// Only isDone is offered here, and it is set once the level is built in a single step at a
	/// frame's start; Unity's AsyncOperation also has progress, priority and allowSceneActivation,
	/// and may load across several frames.
	/// </summary>
	public class AsyncOperation
	{
		internal int level = -1;
		internal bool done;

		public bool isDone { get { return done; } }
	}

	public sealed class Coroutine
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Async }

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;     // set when started by name
		internal bool done;             // finished or stopped
		internal bool finished;         // ran to its end
		internal Wait wait;
		internal int waitFrame;         // frame of the last yield
		internal float waitUntil;       // WaitForSeconds
		internal Coroutine waitRoutine;
		internal AsyncOperation waitAsync;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	internal static partial class Engine
	{
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Host.Log("Coroutine couldn't be started: the routine is null", false); return null; }
			if (mb.destroyed || mb.go == null || mb.go.isAsset || !mb.go.activeInHierarchy)
			{
				Host.Log("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!", false);
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.routine = routine;
			co.methodName = methodName;
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, bool hasValue, object value)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Methods(mb.GetType(), methodName))
			{
				int n = m.GetParameters().Length;
				if (hasValue ? n == 1 && Accepts(m.GetParameters()[0].ParameterType, value) : n == 0) { pick = m; break; }
			}
			if (pick == null && hasValue) pick = NoArgMethod(mb.GetType(), methodName);
			if (pick == null || !typeof(IEnumerator).IsAssignableFrom(pick.ReturnType))
			{
				Host.Log("Coroutine '" + methodName + "' couldn't be started!", false);
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)pick.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, pick.GetParameters().Length == 1 ? new object[] { value } : null, null); }
			catch (Exception e) { LogException(e); return null; }
			return StartCoroutine(mb, routine, methodName);
		}

		// name null: all coroutines of the behaviour.
		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)mb && !co.done && (methodName == null || co.methodName == methodName))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			if (co.done) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (co.done) return;
			if (!more)
			{
				co.done = true;
				co.finished = true;
				coroutines.Remove(co);
				foreach (Coroutine w in co.waiters.ToArray())
					if (!w.done && w.wait == Coroutine.Wait.Routine) Step(w);
				return;
			}
			object y = co.routine.Current;
			co.waitFrame = Time.frameCount;
			co.waitRoutine = null;
			co.waitAsync = null;
			if (y is WaitForSeconds)
			{
				co.wait = Coroutine.Wait.Seconds;
				co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
			else if (y is Coroutine && !((Coroutine)y).finished)
			{
				// A stopped coroutine never wakes whoever waits for it.
				co.wait = Coroutine.Wait.Routine;
				co.waitRoutine = (Coroutine)y;
				co.waitRoutine.waiters.Add(co);
			}
			else if (y is AsyncOperation)
			{
				co.wait = Coroutine.Wait.Async;
				co.waitAsync = (AsyncOperation)y;
			}
			else co.wait = Coroutine.Wait.Frame;   // null, a Type, anything else: one frame
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount <= co.waitFrame) return false;
			switch (co.wait)
			{
				case Coroutine.Wait.Frame: return true;
				case Coroutine.Wait.Seconds: return Time.time >= co.waitUntil;
				case Coroutine.Wait.Async: return co.waitAsync.done;
				default: return false;
			}
		}

		static void CoroutinePhase()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && Ready(co)) Step(co);
		}

		static void EndOfFramePhase()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.wait == Coroutine.Wait.EndOfFrame) Step(co);
		}
	}
}
