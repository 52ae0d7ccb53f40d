using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Localisation lookup. Text keys are the game's own (English) texts; a language's translations are
/// the TextAsset Resources/LocalText/&lt;Language&gt; with one "key&lt;TAB&gt;text" a line ("\n" in
/// a text is a line break). A key without a translation gives its own text.
/// </summary>
public static class LocalText
{
	private static FullSystemLanguage s_language = FullSystemLanguage.English;
	private static Dictionary<string, string> s_table;

	/// <summary>
	/// The language's name, e.g. "English" (used as a suffix of localised file names).
	/// </summary>
	public static string CurrentLanguage
	{
		get { return s_language.ToString(); }
	}

	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key))
			return key ?? string.Empty;
		if (s_table == null)
		{
			s_table = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("LocalText/" + CurrentLanguage, typeof(TextAsset)) as TextAsset;
			if (asset != null)
			{
				foreach (string line in asset.text.Split('\n'))
				{
					string[] parts = line.TrimEnd('\r').Split('\t');
					if (parts.Length == 2)
						s_table[parts[0].Replace("\\n", "\n")] = parts[1].Replace("\\n", "\n");
				}
			}
		}
		string text;
		return s_table.TryGetValue(key, out text) ? text : key;
	}
}
