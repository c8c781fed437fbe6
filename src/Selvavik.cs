/*
 * Static access to per-user settings. The first read of UserData resolves a record once and caches
 * it in a static field, and every flag accessor reads through that cached record.
 */
using UnityEngine;

public class Selvavik
{
	// Singleton instance
	private static SelvavikUserData _currentUserData;

	// User data

	static public SelvavikUserData UserData
	{
		get
		{
			// Lazy: the lookup runs only on first access and its result is kept for later calls.
			if (_currentUserData == null)
				_currentUserData = GetUserData();
			return _currentUserData;
		}
	}

	static public bool LessVerboseLoggingFromUser()
	{
		return (UserData.lessVerboseLogging);
	}

	static public bool VerboseLoggingFromUser()
	{
		return (!UserData.lessVerboseLogging);
	}

	static public bool DisableSave()
	{
		return (UserData.disableSave);
	}

	static public bool SaveShrinesAsText()
	{
		return (UserData.saveShrinesAsText);
	}

	static public string SaveDirectoryName()
	{
		return (UserData.saveDirectoryName);
	}

	static public string S3DebugBucket()
	{
		return (UserData.S3DebugBucket);
	}

	static public string S3ArchiveFolder()
	{
		return (UserData.S3ArchiveFolder);
	}

	static public bool CleanCache()
	{
		return (UserData.cleanCache);
	}

	// look up user data based on current machine name

	static public SelvavikUserData GetUserData()
	{
		string machineName = System.Environment.MachineName;
		SelvavikUserData userData = GetUserData(machineName);
		if (userData == null)
		{
			// The device identifier is tried only when the machine name matches no user.
			userData = GetUserData(SystemInfo.deviceUniqueIdentifier);
		}

		if (userData == null)
		{
			// With no match, a fresh instance supplies defaults: all flags false and
			// saveDirectoryName empty.
			userData = ScriptableObject.CreateInstance<SelvavikUserData>();
		}

		return (userData);
	}

	// return SelvaVik user data based on looking up system info.  returns null
	// if system info is not found.

	static public SelvavikUserData GetUserData(string machineName)
	{
		// The first user whose computers list contains the exact string wins, so list order
		// settles duplicates.
		foreach (var userData in SelvavikUserListData.Instance.users)
		{
			if (userData.computers.Contains(machineName))
			{
				return (userData);
			}
		}

		return (null);
	}
}
