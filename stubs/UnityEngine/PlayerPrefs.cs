// Stand-in for Unity's PlayerPrefs: ints and strings kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Data
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Data _data;
		static string _loadedFrom;

		static string FilePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "PlayerPrefs.json");
			}
		}

		static Data data
		{
			get
			{
				string path = FilePath;
				if (_data is not null && path == _loadedFrom) return _data;
				_loadedFrom = path;
				_data = path is not null && File.Exists(path)
					? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) ?? new Data()
					: new Data();
				return _data;
			}
		}

		/// <summary>Forgets what was loaded; the next use reads the file again.</summary>
		internal static void Unload()
		{
			_data = null;
			_loadedFrom = null;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key)
		{
			string value;
			return data.strings.TryGetValue(key, out value) ? value : "";
		}

		public static bool HasKey(string key)
		{
			return data.ints.ContainsKey(key) || data.strings.ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			data.strings.Remove(key);
			data.ints[key] = value;
			// Each set writes the file at once, unlike Unity, which keeps changes in memory until
			// Save or quit.
			Save();
		}

		public static void SetString(string key, string value)
		{
			data.ints.Remove(key);
			data.strings[key] = value ?? "";
			Save();
		}

		public static void Save()
		{
			string path = FilePath;
			if (path is null) return;
			Data d = data;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(d));
		}
	}
}
