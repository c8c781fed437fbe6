// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in playerprefs.json in the persistent data folder (Engine.PersistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static Store store;

		static PlayerPrefs() { Engine.Resetting += () => store = null; }

		static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "playerprefs.json"); } }

		/// <summary>Loaded from the file on first use after start or a restart.</summary>
		static Store Prefs {
			get {
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
				return store;
			}
		}

		public static bool HasKey(string key) { return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { return Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, Prefs.ints, value); }

		public static void SetString(string key, string value) { Set(key, Prefs.strings, value); }

		/// <summary>A key holds one value of one type; every change is written at once.</summary>
		static void Set<T>(string key, Dictionary<string, T> map, T value)
		{
			Remove(key);
			map[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			// A deletion is written to the file at once, as every Set is, where Unity keeps
			// changes in memory until Save or quitting writes them.
			Save();
		}

		static void Remove(string key)
		{
			Prefs.ints.Remove(key);
			Prefs.strings.Remove(key);
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Engine.PersistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, options));
		}
	}
}
