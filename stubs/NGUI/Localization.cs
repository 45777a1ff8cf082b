// Stand-in for NGUI 2.x's Localization (not NGUI's code): one language table at a time, loaded
// from Resources "Other/<Language>" ("Key = Value" lines); Get falls back to the key itself.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	// The one Localization: the existing component, else a new persistent "Localization" object.
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("Localization");
					mInstance = go.AddComponent(typeof(Localization)) as Localization;
					Object.DontDestroyOnLoad(go);
				}
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	// Setting it loads the table and tells every active object through OnLocalize(Localization).
	// A language without a file keeps the current table.
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load("Other/" + value, typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				Debug.Log("Localization: no language file Other/" + value + "; keeping " + mLanguage);
				return;
			}
			mDictionary = Parse(asset.text);
			mLanguage = value;
			NGUITools.Broadcast("OnLocalize", this);
		}
	}

	public string Get(string key)
	{
		string value;
		if (key != null && mDictionary.TryGetValue(key, out value)) return value;
		return key;
	}

	// "Key = Value" a line; lines without '=' are skipped; "\n" in a value is a line break.
	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> table = new Dictionary<string, string>();
		if (text == null) return table;
		foreach (string raw in text.Split('\n'))
		{
			int eq = raw.IndexOf('=');
			if (eq < 0) continue;
			string key = raw.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			table[key] = raw.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return table;
	}
}
