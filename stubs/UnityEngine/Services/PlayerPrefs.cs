// Stand-in for Unity's PlayerPrefs: saved settings kept in a plain text file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's PlayerPrefs, this stub has no GetInt, GetFloat, SetFloat or HasKey, and
	/// GetString has no overload without a default.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_Path;
		static bool s_Dirty;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null) Load();
				return s_Values;
			}
		}

		// Reads the file; each line is "<i|f|s> <key> <value>", tab separated, with \t \n \\ escaped.
		internal static void Load()
		{
			Flush();
			s_Values = new Dictionary<string, object>();
			s_Path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (!File.Exists(s_Path)) return;
			foreach (string line in File.ReadAllLines(s_Path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else s_Values[key] = value;
			}
		}

		// Writes pending changes (the engine does this at the end of each frame, as a device would keep them).
		internal static void Flush()
		{
			if (!s_Dirty || s_Values == null) return;
			s_Dirty = false;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
			File.WriteAllText(s_Path, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length)
				{
					sb.Append(s[i]);
					continue;
				}
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			s_Dirty = true;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) s_Dirty = true;
		}

		public static void DeleteAll()
		{
			Values.Clear();
			s_Dirty = true;
		}

		public static void Save() { Flush(); }
	}
}
