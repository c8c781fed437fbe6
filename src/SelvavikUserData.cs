using UnityEngine;
using System.Collections.Generic;

public class SelvavikUserData : ScriptableObject
{
	public string initFunction;
	/// <summary>
	/// Machine names or device identifiers matched by Selvavik.GetUserData.
	/// </summary>
	public List<string> computers;
	public string realName;
	public string email;
	public bool lessVerboseLogging;
	public bool disableSave;
	public bool saveShrinesAsText;
	/// <summary>
	/// Empty rather than null on the fallback instance.
	/// </summary>
	public string saveDirectoryName = string.Empty;
	public string S3DebugBucket;
	public string S3ArchiveFolder;
	public bool cleanCache;
}
