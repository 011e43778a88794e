using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's texts: Get(key) gives the English text of a key from Resources/Language/English,
/// and the key itself where the file lacks it.
/// </summary>
public static class Language
{
	static Dictionary<string, string> texts;

	public static string Get(string _key)
	{
		if (texts == null)
		{
			TextAsset asset = (TextAsset)Resources.Load("Language/English", typeof(TextAsset));
			texts = asset != null ? JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text) : new Dictionary<string, string>();
		}
		string text;
		return texts.TryGetValue(_key, out text) ? text : _key;
	}
}
