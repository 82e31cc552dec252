// Stand-in for Unity's engine type PlayerPrefs: int and string values by key, kept in a JSON file at
// Engine.PrefsPath (set by the Player, so two players keep two saves). Loaded on first use (again when the path
// changes), written on every change and on Save(). With no path set the values live in memory only.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string loadedPath;

		static Store Prefs
		{
			get
			{
				string path = Engine.PrefsPath;
				if (store == null || path != loadedPath)
				{
					store = null;
					loadedPath = path;
					if (!string.IsNullOrEmpty(path) && File.Exists(path))
					{
						store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
					}
					if (store == null)
					{
						store = new Store();
					}
				}
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Prefs.ints[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Prefs.strings[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Store s = Prefs;
			s.ints.Clear();
			s.strings.Clear();
			Save();
		}

		public static void Save()
		{
			Store s = Prefs;
			if (string.IsNullOrEmpty(loadedPath))
			{
				return;
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(loadedPath));
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(loadedPath, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Remove(string key)
		{
			Store s = Prefs;
			s.ints.Remove(key);
			s.strings.Remove(key);
		}
	}
}
