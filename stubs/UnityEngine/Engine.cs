// Stand-in for the Unity engine (not Unity's code): the engine's inner state (not Unity API):
// the objects of the loaded level, lifecycle, destroying, level loading and the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();    // scene objects, creation order
		internal static readonly List<Component> components = new List<Component>();   // their components, creation order
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static int loadedLevel = -1;
		internal static bool inFrame;
		internal static bool hasQuit;
		static int assetDepth;               // > 0: new objects are assets
		static int buildDepth;               // > 0: a level builder runs, lifecycle waits
		static List<Component> built = new List<Component>();
		static bool loading;
		static int pendingLevel = -1;
		static readonly List<AsyncOperation> pendingAsync = new List<AsyncOperation>();
		static bool quitRequested;
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

		// ---- registration ----

		internal static void RegisterObject(GameObject go)
		{
			go.isAsset = assetDepth > 0;
			if (!go.isAsset) objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (go.isAsset) return;
			components.Add(c);
			if (buildDepth > 0) built.Add(c);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Host.Log("AddComponent asking for invalid type " + type, false);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			Component c = Create(type);
			if (c == null) return null;
			Attach(go, c);
			Refresh(c);
			return c;
		}

		internal static Component Create(Type type)
		{
			try { return (Component)Activator.CreateInstance(type, true); }
			catch (System.Reflection.TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in objects) if (!g.destroyed) list.Add(g);
			return list;
		}

		// The object and all its descendants, depth first, parent before children.
		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.tr, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.go);
			foreach (Transform child in t.children) AddSubtree(child, list);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			List<Object> list = new List<Object>();
			bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
			bool wantComponents = typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)) || type.IsInterface;
			foreach (GameObject g in objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (wantObjects) list.Add(g);
				if (!wantComponents) continue;
				foreach (Component c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list;
		}

		// ---- lifecycle ----

		// Brings a component's lifecycle in line with its object's state: Awake/Main on first
		// activation, OnEnable/OnDisable as (active and enabled) changes; coroutines stop on deactivation.
		internal static void Refresh(Component c)
		{
			GameObject go = c.go;
			if (c.destroyed || c.dying || go == null || go.isAsset || go.dying) return;
			if (!go.activeInHierarchy)
			{
				if (c.live) { c.live = false; Disable(c); }
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
				return;
			}
			if (!c.awoken)
			{
				if (buildDepth > 0) return;
				c.awoken = true;
				if (c is MonoBehaviour)
				{
					Call((MonoBehaviour)c, "Awake");
					if (!c.destroyed && !c.dying) Call((MonoBehaviour)c, "Main");
				}
				if (c.destroyed || c.dying || !go.activeInHierarchy) return;
			}
			bool enabled = !(c is Behaviour) || ((Behaviour)c).isEnabled;
			if (enabled && !c.live) { c.live = true; Enable(c); }
			else if (!enabled && c.live) { c.live = false; Disable(c); }
		}

		internal static void RefreshTree(GameObject root)
		{
			foreach (GameObject g in Subtree(root))
				foreach (Component c in g.components.ToArray()) Refresh(c);
		}

		static void Enable(Component c)
		{
			c.EngineEnable();
			if (c is MonoBehaviour) Call((MonoBehaviour)c, "OnEnable");
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour) Call((MonoBehaviour)c, "OnDisable");
			c.EngineDisable();
		}

		// ---- destroying ----

		internal static void DestroyLater(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyPhase()
		{
			for (int i = 0; i < destroyQueue.Count;)
			{
				KeyValuePair<Object, float> entry = destroyQueue[i];
				if (Time.time >= entry.Value)
				{
					destroyQueue.RemoveAt(i);
					DestroyNow(entry.Key);
				}
				else i++;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is Transform)
			{
				Host.Log("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.", false);
				return;
			}
			if (obj is Component) DestroyComponent((Component)obj);
			else if (obj is GameObject) DestroyObject((GameObject)obj);
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.dying) return;
			c.dying = true;
			if (c.live) { c.live = false; Disable(c); }
			if (c.awoken && c is MonoBehaviour) Call((MonoBehaviour)c, "OnDestroy");
			Forget(c);
			c.go.components.Remove(c);
		}

		// OnDisable for the whole hierarchy, then OnDestroy, then it is gone.
		static void DestroyObject(GameObject root)
		{
			if (root.dying) return;
			List<GameObject> tree = Subtree(root);
			foreach (GameObject g in tree) g.dying = true;
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
				{
					if (c.live) { c.live = false; Disable(c); }
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
				}
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c.awoken && !c.dying && c is MonoBehaviour) { c.dying = true; Call((MonoBehaviour)c, "OnDestroy"); }
			if (root.tr.parentTransform != null) root.tr.parentTransform.children.Remove(root.tr);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components) Forget(c);
				g.destroyed = true;
			}
		}

		static void Forget(Component c)
		{
			c.dying = true;
			c.live = false;
			c.destroyed = true;
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, null);
				CancelInvokes((MonoBehaviour)c, null);
			}
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).go;
			if (go != null) go.tr.root.go.keepOnLoad = true;
		}

		// ---- levels and assets ----

		internal static void LoadLevel(int index)
		{
			pendingLevel = index;
			if (!inFrame && !loading) LoadPendingLevels();
		}

		internal static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			op.level = index;
			pendingAsync.Add(op);
			return op;
		}

		static void LoadPendingLevels()
		{
			while (pendingLevel >= 0)
			{
				int index = pendingLevel;
				pendingLevel = -1;
				LoadLevelNow(index);
			}
		}

		// Unloads every object that is not kept, then builds level index and runs its lifecycle.
		internal static void LoadLevelNow(int index)
		{
			loading = true;
			try
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.tr.parentTransform == null && !g.keepOnLoad) DestroyObject(g);
				Compact();
				loadedLevel = index;
				Action build;
				// By this point the current scene is already unloaded, so an index with no builder
				// leaves an empty level. Unity instead logs an error for an index that is not in
				// the build settings and keeps the loaded scene in place.
				if (!levels.TryGetValue(index, out build))
				{
					Host.Log("Level " + index + " has no builder: loaded an empty level", false);
					build = null;
				}
				RunLevelBuilder(build);
			}
			finally { loading = false; }
		}

		static void RunLevelBuilder(Action build)
		{
			List<Component> outer = built;
			built = new List<Component>();
			List<Component> made;
			buildDepth++;
			try { if (build != null) build(); }
			finally
			{
				buildDepth--;
				made = built;
				built = outer;
				if (buildDepth > 0) built.AddRange(made);
			}
			if (buildDepth > 0) return;
			foreach (Component c in made)
				if (!c.destroyed && !c.awoken && !c.go.isAsset && c.go.activeInHierarchy) Refresh(c);
		}

		internal static T BuildAsset<T>(Func<T> build)
		{
			assetDepth++;
			try { return build(); }
			finally { assetDepth--; }
		}

		internal static void StartPlayer()
		{
			LoadLevel(0);
			if (quitRequested) Quit();
		}

		internal static void RequestQuit()
		{
			if (inFrame || loading) quitRequested = true;
			else Quit();
		}

		// OnApplicationQuit to every behaviour of active objects, then everything is destroyed.
		internal static void Quit()
		{
			if (hasQuit) return;
			quitRequested = false;
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, "OnApplicationQuit");
			foreach (GameObject g in SceneObjects())
				if (!g.destroyed && g.tr.parentTransform == null) DestroyObject(g);
			Compact();
			hasQuit = true;
			PlayerPrefs.Save();
		}

		internal static void Pause(bool paused)
		{
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed)
							Deliver((MonoBehaviour)c, "OnApplicationPause", true, paused);
		}

		// Forget everything without running any script (Host.Reset).
		internal static void Reset()
		{
			foreach (GameObject g in objects) g.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			objects.Clear();
			components.Clear();
			levels.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingAsync.Clear();
			built = new List<Component>();
			pendingLevel = -1;
			quitRequested = false;
			hasQuit = false;
			loading = false;
			inFrame = false;
			assetDepth = 0;
			buildDepth = 0;
			loadedLevel = -1;
			ResetResources();
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		// ---- the frame ----

		internal static void Frame(float deltaTime)
		{
			if (hasQuit) return;
			inFrame = true;
			try
			{
				// Unity's frame also runs FixedUpdate with physics, OnGUI and rendering; this loop
				// has none of them, so nothing comes between LateUpdate and the end-of-frame
				// coroutines.
				Time.Advance(deltaTime);
				Compact();
				if (pendingAsync.Count > 0)
				{
					AsyncOperation[] ops = pendingAsync.ToArray();
					pendingAsync.Clear();
					foreach (AsyncOperation op in ops)
					{
						loading = true;
						try { LoadLevelNow(op.level); }
						finally { loading = false; }
						op.done = true;
					}
				}
				Input.BeginFrame();
				StartPhase();
				ScriptPhase("Update");
				InvokePhase();
				CoroutinePhase();
				AnimationPhase();
				ScriptPhase("LateUpdate");
				EndOfFramePhase();
				// Objects destroyed this frame are removed only after the WaitForEndOfFrame
				// coroutines have run. Unity destroys them after the update loop and before
				// rendering, so it removes them ahead of those coroutines.
				DestroyPhase();
				LoadPendingLevels();
				if (quitRequested) Quit();
			}
			finally
			{
				Input.EndFrame();
				inFrame = false;
			}
		}

		static void StartPhase()
		{
			for (int i = 0; i < components.Count; i++)
			{
				MonoBehaviour mb = components[i] as MonoBehaviour;
				if (mb == null || mb.started || !mb.live || mb.destroyed || mb.dying) continue;
				mb.started = true;
				Call(mb, "Start");
			}
		}

		static void ScriptPhase(string message)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && mb.live && !mb.destroyed && !mb.dying) Call(mb, message);
			}
		}

		static void AnimationPhase()
		{
			foreach (Component c in components.ToArray())
			{
				Animation a = c as Animation;
				if (a != null && a.live && !a.destroyed && !a.dying) a.Advance(Time.deltaTime);
			}
		}
	}
}
