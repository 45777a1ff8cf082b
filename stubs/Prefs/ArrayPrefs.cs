// Stand-in for the Unify-wiki ArrayPrefs script (not its code): bools, int arrays and float arrays
// kept in PlayerPrefs under the raw key; an array is one string of invariant-culture numbers
// joined by '|' (floats written round-trip exact). Missing arrays read as empty, missing bools as
// false (or the default).
using System;
using System.Globalization;
using UnityEngine;

public static class ArrayPrefs
{
	const char Separator = '|';

	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name)
	{
		return GetBool(name, false);
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;
	}

	public static bool SetIntArray(string key, int[] intArray)
	{
		string[] parts = new string[intArray == null ? 0 : intArray.Length];
		for (int i = 0; i < parts.Length; ++i) parts[i] = intArray[i].ToString(CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, string.Join(Separator.ToString(), parts));
		return true;
	}

	public static int[] GetIntArray(string key)
	{
		string[] parts = Parts(key);
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
			int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]);
		return result;
	}

	public static bool SetFloatArray(string key, float[] floatArray)
	{
		string[] parts = new string[floatArray == null ? 0 : floatArray.Length];
		for (int i = 0; i < parts.Length; ++i) parts[i] = floatArray[i].ToString("R", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, string.Join(Separator.ToString(), parts));
		return true;
	}

	public static float[] GetFloatArray(string key)
	{
		string[] parts = Parts(key);
		float[] result = new float[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
			float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
		return result;
	}

	static string[] Parts(string key)
	{
		string text = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		return string.IsNullOrEmpty(text) ? new string[0] : text.Split(Separator);
	}
}
