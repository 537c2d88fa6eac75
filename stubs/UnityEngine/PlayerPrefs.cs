// Stands in for the Unity engine: PlayerPrefs (strings), kept in <persistentDataPath>/playerprefs.txt, one escaped
// "key<TAB>value" a line; read at first use (again when the folder changes) and written on every change and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		static string sDir;

		static string FilePath { get { return Path.Combine(sDir, "playerprefs.txt"); } }

		internal static void Reload() { sValues = null; }

		static Dictionary<string, string> Values()
		{
			string dir = Application.persistentDataPath;
			if (sValues != null && dir == sDir) return sValues;
			sDir = dir;
			sValues = new Dictionary<string, string>();
			if (File.Exists(FilePath))
			{
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] parts = line.Split('\t');
					if (parts.Length == 2) sValues[Unescape(parts[0])] = Unescape(parts[1]);
				}
			}
			return sValues;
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

		public static void Save()
		{
			Dictionary<string, string> values = Values();
			Directory.CreateDirectory(sDir);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), Encoding.UTF8);
			File.Move(tmp, FilePath, true);
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values().Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Values().Clear();
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value ?? "";
			Save();
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values().TryGetValue(key, out v) ? v : defaultValue;
		}
	}
}
