/*
 * Version returns versionOverride when HasValue() accepts it and otherwise Application.version;
 * OverrideVersion and RestoreVersion assign through that property's setter.
 */
using UnityEngine;

class ApplicationVersion
{
	static string versionOverride
	{
		get { return null; }
		set { }
	}

	public static string Version => versionOverride.HasValue() ? versionOverride : Application.version;

	public static void OverrideVersion( string versionOverride )
	{
		ApplicationVersion.versionOverride = versionOverride;
	}

	public static void RestoreVersion()
	{
		versionOverride = string.Empty;
	}
}
