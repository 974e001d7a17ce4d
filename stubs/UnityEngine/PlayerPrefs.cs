// Stand-in for the Unity engine (UnityEngine.PlayerPrefs); not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Held in memory, read from FilePath at first use and written there by Save (and on quit).
	/// File lines: "i|f|s TAB key TAB value", with backslash, tab and line breaks escaped.
	/// </summary>
	public sealed class PlayerPrefs
	{
		private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		private static bool _loaded;
		private static string _filePath;

		/// <summary>Defaults to the GAME_PLAYERPREFS environment variable, else "playerprefs.txt" in the working folder; setting it drops what is held (read again from the new file).</summary>
		public static string FilePath
		{
			get
			{
				if (_filePath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
					_filePath = string.IsNullOrEmpty(env) ? "playerprefs.txt" : env;
				}
				return _filePath;
			}
			set
			{
				_filePath = value;
				Discard();
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v = Get(key);
			return v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v = Get(key);
			return v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string v = Get(key) as string;
			return v ?? defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void DeleteKey(string key)
		{
			Load();
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Load();
			Values.Clear();
		}

		public static void Save()
		{
			Load();
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			try
			{
				string folder = Path.GetDirectoryName(Path.GetFullPath(FilePath));
				if (!string.IsNullOrEmpty(folder))
					Directory.CreateDirectory(folder);
				File.WriteAllText(FilePath, text.ToString());
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs: cannot write " + FilePath + ": " + e.Message);
			}
		}

		/// <summary>Forgets what is held without saving (read again from the file at next use).</summary>
		internal static void Discard()
		{
			Values.Clear();
			_loaded = false;
		}

		private static object Get(string key)
		{
			Load();
			object v;
			return Values.TryGetValue(key, out v) ? v : null;
		}

		private static void Set(string key, object value)
		{
			Load();
			Values[key] = value;
		}

		private static void Load()
		{
			if (_loaded)
				return;
			_loaded = true;
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				int i;
				float f;
				if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					Values[key] = i;
				else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					Values[key] = f;
				else if (parts[0] == "s")
					Values[key] = value;
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}
}
