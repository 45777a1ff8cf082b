// Stand-in for the Unity engine (not Unity's code): calls into scripts by method name
// (lifecycle messages, SendMessage/BroadcastMessage, Invoke), each call guarded so that an
// exception is logged as Unity logs it and the engine goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Engine
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Instance methods of that name with 0 or 1 parameter, public or not, most derived class first.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && ps[0].ParameterType.IsByRef)) continue;
					if (list.Exists(known => known.GetBaseDefinition() == m.GetBaseDefinition() && m.IsVirtual)) continue;
					list.Add(m);
				}
			found = list.ToArray();
			methodCache[(type, name)] = found;
			return found;
		}

		static MethodInfo NoArgMethod(Type type, string name)
		{
			foreach (MethodInfo m in Methods(type, name))
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// Calls a parameterless script message if the behaviour has one.
		internal static bool Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = NoArgMethod(mb.GetType(), name);
			if (m == null) return false;
			Run(mb, m, null);
			return true;
		}

		// Runs a script method; an IEnumerator result is started as a coroutine of its behaviour.
		internal static object Run(MonoBehaviour target, MethodInfo m, object[] args)
		{
			object result;
			try { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { LogException(e); return null; }
			IEnumerator routine = result as IEnumerator;
			if (routine != null) StartCoroutine(target, routine, null);
			return result;
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Host.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, true);
		}

		static bool Accepts(Type parameter, object value)
		{
			if (value == null) return !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null;
			return parameter.IsInstanceOfType(value);
		}

		// Delivers a message to one behaviour; false when it has no method of that name.
		// With a value: a one-parameter method that accepts it, else a parameterless one.
		internal static bool Deliver(MonoBehaviour mb, string name, bool hasValue, object value)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			object[] args = null;
			if (hasValue)
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && Accepts(ps[0].ParameterType, value)) { pick = m; args = new object[] { value }; break; }
				}
			if (pick == null) pick = NoArgMethod(mb.GetType(), name);
			if (pick == null)
			{
				Host.Log("Failed to call function " + name + " of class " + mb.GetType().Name + "\n" +
					(hasValue ? "Calling function " + name + " with a " + (value == null ? "null" : value.GetType().Name) + " parameter that the function does not accept"
						: "Calling function " + name + " with no parameters but the function requires 1."), false);
				return true;
			}
			Run(mb, pick, args);
			return true;
		}

		static bool DeliverToObject(GameObject go, string name, bool hasValue, object value)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && Deliver(mb, name, hasValue, value)) found = true;
			}
			return found;
		}

		internal static void SendMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options)
		{
			bool found = go.activeInHierarchy && DeliverToObject(go, name, hasValue, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Host.Log("SendMessage " + name + " has no receiver!", false);
		}

		internal static void BroadcastMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (GameObject g in Subtree(go))
				if (g.activeInHierarchy && DeliverToObject(g, name, hasValue, value)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Host.Log("BroadcastMessage " + name + " has no receiver!", false);
		}

		// An animation event: the method gets the parameter that fits it (the event itself, its
		// string, float, int or object), or nothing.
		internal static void SendAnimationEvent(GameObject go, AnimationEvent ev)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo[] ms = Methods(mb.GetType(), ev.functionName);
				if (ms.Length == 0) continue;
				found = true;
				MethodInfo pick = null;
				object[] args = null;
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) continue;
					Type p = ps[0].ParameterType;
					object arg;
					if (p == typeof(AnimationEvent)) arg = ev;
					else if (p == typeof(string)) arg = ev.stringParameter;
					else if (p == typeof(int)) arg = ev.intParameter;
					else continue;
					pick = m;
					args = new object[] { arg };
					break;
				}
				if (pick == null) pick = NoArgMethod(mb.GetType(), ev.functionName);
				if (pick == null)
				{
					Host.Log("Failed to call function " + ev.functionName + " of class " + mb.GetType().Name, false);
					continue;
				}
				Run(mb, pick, args);
			}
			if (!found)
				Host.Log("AnimationEvent '" + ev.functionName + "' has no receiver! Are you missing a component?", false);
		}

		// ---- Invoke ----

		sealed class PendingInvoke
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float rate;      // < 0: once
			public int notBefore;   // frame
			public bool cancelled;
		}

		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			if (mb.destroyed) return;
			PendingInvoke inv = new PendingInvoke();
			inv.owner = mb;
			inv.name = name;
			inv.time = Time.time + time;
			inv.rate = rate;
			inv.notBefore = Time.frameCount + 1;
			invokes.Add(inv);
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (PendingInvoke inv in invokes)
				if (inv.owner == (object)mb && (name == null || inv.name == name)) inv.cancelled = true;
			invokes.RemoveAll(inv => inv.cancelled);
		}

		// Due invokes in time order, each at most once a frame; a repeating one is rescheduled
		// before it runs, so an exception does not stop it and CancelInvoke inside it works.
		static void InvokePhase()
		{
			List<PendingInvoke> due = new List<PendingInvoke>();
			foreach (PendingInvoke inv in invokes)
				if (!inv.cancelled && Time.frameCount >= inv.notBefore && Time.time >= inv.time) due.Add(inv);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (PendingInvoke inv in due)
			{
				if (inv.cancelled || inv.owner.destroyed) continue;
				if (inv.rate < 0f) { inv.cancelled = true; invokes.Remove(inv); }
				else
				{
					inv.time = inv.rate > 0f ? inv.time + inv.rate : Time.time;
					inv.notBefore = Time.frameCount + 1;
				}
				MethodInfo m = NoArgMethod(inv.owner.GetType(), inv.name);
				if (m == null) Host.Log("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.", false);
				else Run(inv.owner, m, null);
			}
		}
	}
}
