// Stand-in for NGUI's Localization (NGUI is not here): texts by key for the selected language, loaded from a text asset
// named after the language with "key = value" lines; a key with no loaded text is its own text. As NGUI does, the first text
// asked for loads the selected language (NGUI's default, "English", until the game selects one).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static readonly Dictionary<string, string> s_texts = new Dictionary<string, string>();
	static bool s_loaded;

	public static bool LoadAndSelect(string value)
	{
		s_loaded = true;
		s_texts.Clear();
		TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value, typeof(TextAsset)) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text))
			return false;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//"))
				continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length > 0)
				s_texts[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return true;
	}

	public static string Get(string key)
	{
		string text;
		if (!s_loaded)
			LoadAndSelect("English");
		if (key != null && s_texts.TryGetValue(key, out text))
			return text;
		return key;
	}
}
