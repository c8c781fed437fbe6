// Stand-in for ZPlayerPrefs (a secured PlayerPrefs): keys and values are kept plain in UnityEngine.PlayerPrefs.
using System.Globalization;
using UnityEngine;

public static class ZPlayerPrefs
{
	// The password and salt would key the encryption; values are kept plain, so they are not needed.
	public static void Initialize(string newPassword, string newSalt)
	{
	}

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

	public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

	public static string GetString(string key) { return PlayerPrefs.GetString(key); }

	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

	public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }

	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

	// ulong and double are kept as invariant-culture strings; a missing key gives 0.
	public static ulong GetULong(string key)
	{
		ulong value;
		ulong.TryParse(PlayerPrefs.GetString(key), NumberStyles.None, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static void SetULong(string key, ulong value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

	public static double GetDouble(string key)
	{
		double value;
		double.TryParse(PlayerPrefs.GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static void SetDouble(string key, double value) { PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }
}
