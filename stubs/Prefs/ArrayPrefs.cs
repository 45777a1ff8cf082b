// Stand-in for the Unify-wiki ArrayPrefs script (not its code): bools, int arrays and float arrays
// kept in PlayerPrefs under the raw key; an array is one string of invariant-culture numbers
// joined by '|' (a float's shortest text reads back exact). Missing arrays read as empty, missing
// bools as false (or the default).
using System;
using System.Globalization;
using UnityEngine;

public static class ArrayPrefs
{
	public static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	public static bool GetBool(string name)
	{
		return GetBool(name, false);
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) == 1;
	}

	public static void SetIntArray(string key, int[] intArray)
	{
		SetArray(key, intArray);
	}

	public static int[] GetIntArray(string key)
	{
		return Array.ConvertAll(GetArray(key), s => int.Parse(s, CultureInfo.InvariantCulture));
	}

	public static void SetFloatArray(string key, float[] floatArray)
	{
		SetArray(key, floatArray);
	}

	public static float[] GetFloatArray(string key)
	{
		return Array.ConvertAll(GetArray(key), s => float.Parse(s, CultureInfo.InvariantCulture));
	}

	static void SetArray<T>(string key, T[] values) where T : IFormattable
	{
		PlayerPrefs.SetString(key, string.Join("|", Array.ConvertAll(values, v => v.ToString(null, CultureInfo.InvariantCulture))));
	}

	static string[] GetArray(string key)
	{
		string text = PlayerPrefs.GetString(key);
		return text.Length == 0 ? new string[0] : text.Split('|');
	}
}
