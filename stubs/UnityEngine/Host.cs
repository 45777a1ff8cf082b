// Stand-in for the Unity engine (not Unity's code): Host, the program's side of the engine.
//
// Host is not Unity API: it is what the Unity player did around the scripts. The example
// program and the tests use it (and only it, besides the Unity API) to run the game:
//
//   RegisterLevel(index, build)     build() creates level index's objects when the level loads (what
//                                   Unity read from a scene). While it runs, AddComponent and
//                                   activation run no script; afterwards every component created, in
//                                   creation order, whose object is active gets Awake, Main() (the
//                                   UnityScript top-level code) and OnEnable.
//   RegisterResource(path, build)   Resources.Load(path) (after Resources/<path>.txt) builds it once,
//                                   lazily, as an asset, and keeps it.
//   BuildAsset(build)               objects created inside are assets (prefabs): no scripts run on them,
//                                   Find*/FindObjectOfType do not see them; Instantiate copies them.
//   Start()                         loads level 0 at once, as the player does on launch.
//   Frame(deltaTime)                one frame: Time; a pending LoadLevelAsync; keys; Start; Update;
//                                   Invoke; coroutines (null, WaitForSeconds, other values, nested);
//                                   animations and their events; LateUpdate; WaitForEndOfFrame
//                                   coroutines; due Destroy; a pending LoadLevel; a pending Quit.
//   PressKey(key)                   Input.GetKeyDown(key) is true during the next frame only.
//   Pause(paused)                   OnApplicationPause(paused) to every behaviour of active objects.
//   Quit()                          OnApplicationQuit to every behaviour of active objects, then
//                                   OnDisable/OnDestroy as everything is destroyed, then PlayerPrefs.Save().
//   Reset()                         forgets every object, level builder, resource, time, key, log and the
//                                   prefs in memory (no script runs); PrefsPath is kept.
//   SceneObjects()                  live objects of the loaded level and DontDestroyOnLoad ones, creation order.
//
// An exception thrown by a script called by the engine is logged (Logs and Errors) and the
// engine goes on, as Unity does. GAME_LOG=1 in the environment echoes Logs to standard error.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		// Settings
		public static string PrefsPath = DefaultPrefsPath();
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Output
		public static TextWriter Out = Console.Out;
		public static List<string> Logs = new List<string>();
		public static List<string> Errors = new List<string>();
		static bool verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";

		static string DefaultPrefsPath()
		{
			string env = Environment.GetEnvironmentVariable("GAME_SAVE");
			return string.IsNullOrEmpty(env) ? "playerprefs.json" : env;
		}

		public static void RegisterLevel(int index, Action build) { Engine.levels[index] = build; }

		public static void RegisterResource(string path, Func<Object> build) { Engine.resourceBuilders[path] = build; }

		public static T BuildAsset<T>(Func<T> build) where T : Object { return Engine.BuildAsset(build); }

		public static void Start() { Engine.StartPlayer(); }

		public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

		public static void PressKey(KeyCode key) { Input.Press(key); }

		public static void Pause(bool paused) { Engine.Pause(paused); }

		public static void Quit() { Engine.Quit(); }

		public static bool HasQuit { get { return Engine.hasQuit; } }

		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Random.Reset();
			PlayerPrefs.Forget();
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Out = Console.Out;
			verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
			Logs.Clear();
			Errors.Clear();
		}

		public static IEnumerable<GameObject> SceneObjects() { return Engine.SceneObjects(); }

		public static void Seed(int seed) { Random.seed = seed; }

		internal static void Log(string line, bool error)
		{
			Logs.Add(line);
			if (error) Errors.Add(line);
			if (verbose) Console.Error.WriteLine(line);
		}
	}
}
