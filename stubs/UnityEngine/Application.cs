// Stand-in for the Unity engine (not Unity's code): Application (levels, language, network,
// URLs, quit), Time, Input with KeyCode, and Debug.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.loadedLevel; } }

		// Carried out at the end of the current frame (at once outside a frame).
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }

		// Carried out at the start of the next frame; the operation is done from then on.
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevelAsync(index); }

		public static bool isPlaying { get { return true; } }

		public static int targetFrameRate { get; set; }

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static NetworkReachability internetReachability { get { return Host.Reachability; } }

		public static void OpenURL(string url)
		{
			Host.Out.WriteLine("OpenURL: " + url);
			Host.Log("OpenURL: " + url, false);
		}

		// Carried out at the end of the current frame, as Host.Quit.
		public static void Quit() { Engine.RequestQuit(); }
	}

	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float unscaledTime { get; private set; }

		public static int frameCount { get; private set; }

		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // for the next frame
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void Press(KeyCode key) { pressed.Add(key); }

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(Text(message), false); }

		public static void LogWarning(object message) { Host.Log(Text(message), false); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
