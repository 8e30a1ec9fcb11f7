// Stand-in for the third-party localisation classes Language and LanguageCode: only the members this game calls.
// Translations are "KEY=value" lines in the text resource Languages/<CODE>; the choice is kept in PlayerPrefs.
using System;
using UnityEngine;

public enum LanguageCode { EN, ZH }

public static class Language
{
	const string PrefKey = "language";

	public static bool Selected { get { return PlayerPrefs.HasKey(PrefKey); } }

	public static LanguageCode CurrentLanguage()
	{
		return Selected ? (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString(PrefKey)) : LanguageCode.EN;
	}

	public static void SwitchLanguage(string code) { SwitchLanguage((LanguageCode)Enum.Parse(typeof(LanguageCode), code)); }

	public static void SwitchLanguage(LanguageCode code) { PlayerPrefs.SetString(PrefKey, code.ToString()); }

	// The current language's text, or the key between "#!#" marks when it has none.
	public static string Get(string key)
	{
		TextAsset table = Resources.Load("Languages/" + CurrentLanguage()) as TextAsset;
		foreach (string line in table ? table.text.Split('\n') : new string[0])
			if (line.StartsWith(key + "="))
				return line.Substring(key.Length + 1).TrimEnd('\r');
		return "#!#" + key + "#!#";
	}
}
