// Stand-in for the Unity engine (not Unity's code): Application (levels, language, network,
// URLs, quit), Time, Input with KeyCode, and Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, Unknown = 40
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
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

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage { get { return Host.Language; } }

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

		public static float unscaledDeltaTime { get; private set; }

		public static float unscaledTime { get; private set; }

		public static float realtimeSinceStartup { get { return unscaledTime; } }

		public static int frameCount { get; private set; }

		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // for the next frame
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();  // up in the next frame

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetKey(KeyCode key) { return down.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		internal static void Press(KeyCode key) { pressed.Add(key); }

		internal static void BeginFrame()
		{
			up.Clear();
			up.UnionWith(released);
			released.Clear();
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame()
		{
			released.UnionWith(down);
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
			up.Clear();
			released.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
		PageUp = 280, PageDown = 281, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(Text(message), false); }

		public static void Log(object message, Object context) { Log(message); }

		public static void LogWarning(object message) { Host.Log(Text(message), false); }

		public static void LogWarning(object message, Object context) { LogWarning(message); }

		public static void LogError(object message) { Host.Log(Text(message), true); }

		public static void LogError(object message, Object context) { LogError(message); }

		public static void LogException(Exception exception) { Engine.LogException(exception); }

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
