/*
 * Holds one bundle's name, source url, cache version, live request and stall-tracking values;
 * DLCManager queues these objects and resets them between attempts.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

public class DLCBundle
{
	/// <summary>
	/// Seconds of unchanged download progress, summed from Time.deltaTime, after which the manager
	/// raises its own timeout.
	/// </summary>
	public const float PROGRESS_TIMEOUT = 20;

	public UnityWebRequest request; // if this is changed, change Reset()
	public AssetBundle bundle;
	public string name;
	public int version;
	public string url;
	public float progressTimeOut;
	public float oldProgress;
	public int attempt;
	public bool isManifest;

	public DLCBundle()
	{
        name = string.Empty;
        Reset();
	}

	public DLCBundle(string name, bool _isManifest = false)
    {
        this.name = name;
        Reset(_isManifest);
	}

	/// <summary>
	/// Aborts any in-flight request before dropping it. Debug builds take the current Unix time in
	/// seconds as version, so every reset gives a value the cache has not seen; other builds derive
	/// it from Application.version.
	/// </summary>
	public void Reset(bool _isManifest = false)
	{
		if(request != null)
		{
			Debug.LogError ("#DLC# " + __FUNCTION_._ + " 1) Reset called an Request ABORTED!!, bundle: " + name + ", attempt: " + attempt);
			request.Abort();
			Debug.LogError ("#DLC# " + __FUNCTION_._ + " 2) ABORT SUCCESS, bundle: " + name + ", attempt: " + attempt);
		}
		bundle = null;
		url = string.Empty;
		request = null;

		if (Debug.isDebugBuild)
		{
			version = (int)(System.DateTime.UtcNow - new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds; // testing, never cache, every boot
		}
		else
		{
			// PRODUCTION
			version = Application.version.GetHashCode();
		}

		progressTimeOut = 0;
		oldProgress = 0;
		attempt = 0;
		isManifest = _isManifest;
	}
}
