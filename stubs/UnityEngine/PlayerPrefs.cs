// Stand-in for UnityEngine.PlayerPrefs: ints and strings kept in memory and written through
// to playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Store Prefs
		{
			get
			{
				if (store is null)
				{
					string path = FilePath;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		// drops the cache; the file is read again on next use
		internal static void Forget()
		{
			store = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Prefs.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Prefs.ints[key] = value;
			// Each set writes the whole file at once, where Unity keeps changes in memory until
			// Save or quit.
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Prefs.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Prefs.strings[key] = value ?? "";
			Save();
		}

		public static bool HasKey(string key)
		{
			return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		}

		static void Remove(string key)
		{
			Prefs.ints.Remove(key);
			Prefs.strings.Remove(key);
		}

		public static void Save()
		{
			if (store is null)
				return;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
