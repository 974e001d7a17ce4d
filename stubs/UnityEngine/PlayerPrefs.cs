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
	/// File lines: "i|f TAB key TAB value".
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

		public static float GetFloat(string key, float defaultValue)
		{
			object v = Get(key);
			return v is float ? (float)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void Save()
		{
			Load();
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : "f";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
				text.Append(kind).Append('\t').Append(pair.Key).Append('\t').Append(value).Append('\n');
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
				int i;
				float f;
				if (parts[0] == "i" && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					Values[parts[1]] = i;
				else if (parts[0] == "f" && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					Values[parts[1]] = f;
			}
		}
	}
}
