using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from Resources/lang/&lt;code&gt;.txt as key=value lines.
/// The code is kept in PlayerPrefs "lang".
/// </summary>
public class LanguageManager : MonoSingleton<LanguageManager>
{
	private Dictionary<string, string> table = new Dictionary<string, string>();

	public override void Init()
	{
		Load(PlayerPrefs.GetString("lang", "en"));
	}

	/// <summary>
	/// A missing key gives the key itself.
	/// </summary>
	public string GetStringByKey(string key)
	{
		string value;
		return table.TryGetValue(key, out value) ? value : key;
	}

	public void OnLanguageChanged(LanguageType lang)
	{
		PlayerPrefs.SetString("lang", lang.ToString());
		PlayerPrefs.Save();
		Load(lang.ToString());
	}

	void Load(string code)
	{
		table.Clear();
		foreach (string line in Resources.Load<TextAsset>("lang/" + code).text.Split('\n'))
		{
			int i = line.IndexOf('=');
			if (i > 0)
				table[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
		}
	}
}
