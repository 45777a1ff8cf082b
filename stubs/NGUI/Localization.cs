// Stand-in for NGUI 2.x's Localization (not NGUI's code): the component the host puts in level 0,
// kept across levels. Setting currentLanguage loads Resources "Other/<Language>" ("Key = Value"
// lines); Get falls back to the key itself.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization found;

	Dictionary<string, string> table = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (found == null) found = Object.FindObjectOfType(typeof(Localization)) as Localization;
			return found;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// Loads the table and tells every active object through OnLocalize(Localization).
	public string currentLanguage
	{
		set
		{
			TextAsset asset = (TextAsset)Resources.Load("Other/" + value, typeof(TextAsset));
			table = new Dictionary<string, string>();
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq >= 0) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
			NGUITools.Broadcast("OnLocalize", this);
		}
	}

	public string Get(string key)
	{
		string value;
		return table.TryGetValue(key, out value) ? value : key;
	}
}
