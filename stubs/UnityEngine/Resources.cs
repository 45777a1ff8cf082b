// Stand-in for the Unity engine (not Unity's code): Resources, TextAsset and PlayerPrefs
// (kept in a plain JSON file, Host.PrefsPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path, null); }

		public static Object Load(string path, Type systemTypeInstance) { return Engine.LoadResource(path, systemTypeInstance); }

		/// <summary>
		/// Unloads nothing and returns an operation already marked done; Unity's version frees
		/// unused assets and finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] data) { this.data = data; }

		// UTF-8, without a byte order mark.
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
	}

	// One key space of int, float and string values. The file, read at first use and written by
	// Save(), is {"int": {key: n}, "float": {key: x}, "string": {key: "s"}}.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) values = Read(Host.PrefsPath);
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static string GetString(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save()
		{
			Dictionary<string, object> all = Values;
			string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsPath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			using (FileStream file = File.Create(Host.PrefsPath))
			using (Utf8JsonWriter w = new Utf8JsonWriter(file, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				foreach (string kind in new string[] { "int", "float", "string" })
				{
					w.WriteStartObject(kind);
					foreach (KeyValuePair<string, object> e in all)
					{
						if (kind == "int" && e.Value is int) w.WriteNumber(e.Key, (int)e.Value);
						else if (kind == "float" && e.Value is float) w.WriteNumber(e.Key, (float)e.Value);
						else if (kind == "string" && e.Value is string) w.WriteString(e.Key, (string)e.Value);
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		// Host.Reset: the next use reads the file again.
		internal static void Forget() { values = null; }

		static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (!File.Exists(path)) return result;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement section;
				if (doc.RootElement.TryGetProperty("int", out section))
					foreach (JsonProperty p in section.EnumerateObject()) result[p.Name] = p.Value.GetInt32();
				if (doc.RootElement.TryGetProperty("float", out section))
					foreach (JsonProperty p in section.EnumerateObject()) result[p.Name] = p.Value.GetSingle();
				if (doc.RootElement.TryGetProperty("string", out section))
					foreach (JsonProperty p in section.EnumerateObject()) result[p.Name] = p.Value.GetString();
			}
			return result;
		}
	}
}
