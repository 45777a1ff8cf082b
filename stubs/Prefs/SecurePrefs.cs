// Stand-in for the game's SecurePrefs (an encrypted PlayerPrefs wrapper, not its code): ints and
// floats kept in PlayerPrefs under the raw key, unencrypted, so it shares its keys with ArrayPrefs.
using UnityEngine;

public static class SecurePrefs
{
	// The real wrapper's encryption keys; set by the game, not needed to store plainly.
	public static string[] keys;

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}
}
