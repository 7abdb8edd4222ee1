// Stand-in for NGUI's Localization: reads the text asset "Localization" (CSV: a KEY column, then one
// column a language; "" quotes a value holding commas, \n in a value is a new line) and answers
// the text of a key in the chosen language, the one kept in PlayerPrefs ("Language"), else the first.
// Changing it sends OnLocalize to every interface object and calls onLocalize.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public delegate void OnLocalizeNotification();

	public static OnLocalizeNotification onLocalize;

	private static string[] s_languages;
	private static Dictionary<string, string[]> s_dicText;

	public static string language
	{
		get
		{
			int index = LanguageIndex;
			return index < s_languages.Length ? s_languages[index] : string.Empty;
		}
		set
		{
			Load();
			int index = System.Array.IndexOf(s_languages, value);
			if (index < 0 || index == LanguageIndex) return;

			PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize");
			if (onLocalize != null) onLocalize();
		}
	}

	public static bool IsKnownLanguage(string languageName)
	{
		Load();
		return System.Array.IndexOf(s_languages, languageName) >= 0;
	}

	// The key's text in the chosen language, or the key itself when there is none
	public static string Get(string key)
	{
		int index = LanguageIndex;
		string[] values;
		if (key != null && s_dicText.TryGetValue(key, out values) && index < values.Length)
		{
			return values[index];
		}
		return key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	// The saved language's column, the first language when none is saved
	private static int LanguageIndex
	{
		get
		{
			Load();
			int index = System.Array.IndexOf(s_languages, PlayerPrefs.GetString("Language", string.Empty));
			return index >= 0 ? index : 0;
		}
	}

	private static void Load()
	{
		if (s_dicText != null) return;

		s_dicText = new Dictionary<string, string[]>();
		s_languages = new string[0];

		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;

		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return;

		s_languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; ++i)
		{
			List<string> row = rows[i];
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			s_dicText[row[0]] = row.GetRange(1, row.Count - 1).ConvertAll(v => v.Replace("\\n", "\n")).ToArray();
		}
	}

	// Rows of fields; a quoted field may hold commas, line breaks and doubled quotes
	private static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool isQuoted = false;

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (isQuoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else if (c == '"') isQuoted = false;
				else field.Append(c);
			}
			else if (c == '"') isQuoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\r') { }
			else if (c == '\n')
			{
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}

		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		rows.RemoveAll(r => r.Count == 1 && r[0].Length == 0);
		return rows;
	}
}
