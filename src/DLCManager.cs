/*
 * Queues asset bundles and processes them one at a time from Update, loading each from
 * StreamingAssets and retrying a failed one until it succeeds or the queue is reset. Download adds
 * a bundle to PendingDLC and sets the state that lets Update take the head of the queue as
 * currentBundleInProgress; success calls RemovePending, while failure calls RetryOnError, which
 * leaves the bundle at the head so a later frame starts it again. A bundle flagged as manifest has
 * AssetBundleManager initialise from it and then queues every bundle the manifest lists. When the
 * queue empties, the one-shot completion callback runs and state returns to Default. A second
 * route asks GameSparks for a URL and fetches through the Unity cache.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.IO;
using System;
using AssetBundles;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using RSG;

#pragma warning disable 649

public class DLCManager : SingletonBehaviour<DLCManager>
{
	/// <summary>
	/// The head of PendingDLC while it is loading; null between bundles, which is the signal for
	/// Update to start the next one.
	/// </summary>
	private DLCBundle currentBundleInProgress;
	public GameObject DLCPanel;
	public GameObject dlcCanvas;
	/// <summary>
	/// Set to the queue length on each Download, so three queued bundles read 3; zeroed on
	/// completion or restart.
	/// </summary>
	private int totalRequestedDLC;
	/// <summary>
	/// Incremented by Update when it starts a bundle that is not a retry, so a queue of three with
	/// no failures reads 1, 2, 3 as each starts.
	/// </summary>
	private int DLCProcessedCount;
	/// <summary>
	/// Set by RetryOnError and cleared by Update when it restarts the bundle, so a retried bundle
	/// is not counted twice.
	/// </summary>
	private bool retryOnError;
	/// <summary>
	/// Failures of the current head bundle; copied into attempt for logging and reset by
	/// RemovePending once a bundle succeeds.
	/// </summary>
	private int retryCount;
	/// <summary>
	/// Loaded bundles keyed by name; a later load of the same name replaces the entry.
	/// </summary>
	public Dictionary<string, DLCBundle> DLCBundles = new Dictionary<string, DLCBundle>();
	private GameObject RetryErrorMsg;
	/// <summary>
	/// While set, Update starts no new bundle.
	/// </summary>
	private bool showTimeOutMessage;
	/// <summary>
	/// Compared with &gt;, so the check in Update first holds on the sixth failure of one bundle.
	/// </summary>
	const int maxDLCRetries = 5;
	/// <summary>
	/// Update clears the Unity cache whenever this differs from oldCleanCache, which happens once,
	/// on the frame it first becomes true.
	/// </summary>
	public bool cleanCache;
	private bool oldCleanCache;
	public LocalServerSettings localServerSettings;

	/// <summary>
	/// FIFO queue; only index 0 is processed, and Download keeps names unique in it.
	/// </summary>
	private List<DLCBundle> PendingDLC = new List<DLCBundle>();

	public enum DLCState
	{
		Default,
		Downloading,
		Failed,
		/// <summary>
		/// Downloading and CheckForUpdatedDLC are the two states in which Update advances the
		/// queue; Default and Failed leave it idle.
		/// </summary>
		CheckForUpdatedDLC
	}

	public DLCState state;
	/// <summary>
	/// One-shot: AllPendingDownloadsComplete and SetManifestIfInCache invoke it and then clear it,
	/// so each callback runs at most once.
	/// </summary>
	private Action callbackOnceAllBundlesLoaded;
	/// <summary>
	/// Most recent StreamingAssets load, polled by LoadBundleFromStreamingAssets until done.
	/// </summary>
	private AssetBundleCreateRequest bundleRequest;

	public float CurrentBundleProgress
	{
		get 
		{
			if (currentBundleInProgress == null) { return 1; } // if we don't have a bundle, return full progress. 
			if (currentBundleInProgress.request == null) { return 0; } // if the bundle we're downloading doesn't have a request yet, return zero progress. 
			// Ranges 0 to 1; StreamingAssets loads never set request, so for them this reads 0
			// until the bundle finishes and the slot empties.
			return  currentBundleInProgress.request.downloadProgress;
		}
	}

	public int BundlesProcessed
	{
		get { return DLCProcessedCount; }
	}

	public int TotalBundlesRequested
	{
		get { return totalRequestedDLC; } 
	}

	public bool Retrying
	{
		// True from the first failure of a bundle until it succeeds, the batch completes or
		// RestartButton runs.
		get { return retryCount > 0; }
	}

	void Awake()
	{
		state = DLCState.Default;

		// Without localServerSettings, AssetBundleManager is left with its own settings.
		if (localServerSettings != null)
		{
		    AssetBundleManager.UseLocalServer = localServerSettings.useLocalServer;
			// Initialize AssetBundles
			AssetBundleManager.SetDevelopmentAssetBundleServer();
		}
	}

	/// <summary>
	/// Replaces any earlier callback; it must be set before the queue empties, or completion only
	/// logs an error.
	/// </summary>
	public void SetDownloadCompleteCallback(Action callback)
	{
		callbackOnceAllBundlesLoaded = callback;
	}

	public bool isDownloading()
	{
		return state == DLCState.Downloading;
	}

	public bool isCheckingCache()
	{
		return state == DLCState.CheckForUpdatedDLC;
	}

	public bool hasFailed()
	{
		return state == DLCState.Failed;
	}

	void Update() 
	{
		// cleanCache latches: once true it is no longer polled.
		if (!cleanCache)
		{
		    cleanCache = Selvavik.CleanCache();
		}

        if (cleanCache != oldCleanCache)
		{
			// Removes every cached bundle, so the next request for the same url and version
			// downloads again.
			Caching.ClearCache();
			oldCleanCache = cleanCache;
		}

        // Idle and failed managers stop here, after the cache check.
        if (state != DLCState.Downloading && state != DLCState.CheckForUpdatedDLC) { return; }

		if (showTimeOutMessage || (retryOnError && retryCount > maxDLCRetries))
		{
            if (!RetryErrorMsg)
            {
            }
		}

        // A null slot means the previous bundle either succeeded or failed; a raised timeout holds
        // the queue.
        if (!showTimeOutMessage && currentBundleInProgress == null)
        {
            if (PendingDLC.Count > 0)
            {
                if (!retryOnError)
                {
                    // only add to processed count on success. 
                    DLCProcessedCount++;
                }
                retryOnError = false;
                currentBundleInProgress = PendingDLC[0];
                // For example 2 after two failures of this bundle.
                currentBundleInProgress.attempt = retryCount;

                Debug.Log("#DLC# " + __FUNCTION_._ + " GetBundleURL calling for: " + currentBundleInProgress.name + ", attempt: " + currentBundleInProgress.attempt);
                // The load runs in a coroutine; Update sees its outcome only as
                // currentBundleInProgress turning null, with or without retryOnError set.
                GetBundleURL(currentBundleInProgress);
            }
            else
            {
                // Reached once the last queued bundle is removed, or when manifest handling sets
                // CheckForUpdatedDLC with nothing queued.
                AllPendingDownloadsComplete();
                state = DLCState.Default;
            }
        }

        UpdateUI(); // progress bars, alert messages, etc
        CheckForProgressTimeOut();
	}

	/// <summary>
	/// Abandons the batch: state Failed stops Update from advancing, counters are zeroed, the
	/// current request is aborted through Reset and the queue is emptied.
	/// </summary>
	void RestartButton(GameObject menu)
	{
        RetryErrorMsg = null;

		showTimeOutMessage = false;
		
		if (currentBundleInProgress != null)
        {
			currentBundleInProgress.progressTimeOut = 0;
        }
		retryCount = 0;
		retryOnError = false;
		state = DLCState.Failed;
		totalRequestedDLC = 0;
		DLCProcessedCount = 0;
		ClearCurrentBundle();
		PendingDLC.Clear();
	}

	void UpdateUI()
	{
	}

	private void CheckForProgressTimeOut()
	{
		if (currentBundleInProgress == null) { return; } // not downloading anything

		// A null request reads as 0, so a StreamingAssets load shows no change and its timer runs
		// for the whole load.
		float _bundleProgress = (currentBundleInProgress.request == null ? 0 : currentBundleInProgress.request.downloadProgress);
		// Exact float equality: any change in downloadProgress, however small, restarts the stall
		// timer.
		if (_bundleProgress == currentBundleInProgress.oldProgress)
		{
			currentBundleInProgress.progressTimeOut += Time.deltaTime;
		}
		else
		{
			currentBundleInProgress.progressTimeOut = 0;
			// The flag is cleared here only when RetryErrorMsg is also set; otherwise it stays
			// until RestartButton.
			if (showTimeOutMessage && RetryErrorMsg)
			{
				showTimeOutMessage = false;
                RetryErrorMsg = null;
			}
		}
		currentBundleInProgress.oldProgress = _bundleProgress;

		// Example: at 60 fps with no change, about 1200 frames of 1/60 s reach 20 s; the timer
		// then starts again from zero while the flag stays set.
		if (currentBundleInProgress.progressTimeOut >= DLCBundle.PROGRESS_TIMEOUT)
		{
            Debug.LogError("#DLC# " + __FUNCTION_._ + " Throwing a TimeOut of our own as there's no www response, bundle: " + currentBundleInProgress.name + ", attempt: " + currentBundleInProgress.attempt);
			showTimeOutMessage = true;
			currentBundleInProgress.progressTimeOut = 0;
		}
	}

	/// <summary>
	/// The bundle object stays in PendingDLC; only its request and per-attempt values are reset
	/// before the slot is emptied.
	/// </summary>
	private void ClearCurrentBundle()
	{
		if (currentBundleInProgress != null)
		{
			currentBundleInProgress.Reset();
		}
		currentBundleInProgress = null;
	}


	private void AllPendingDownloadsComplete()
	{
		// Zeroing the counters lets progress for the next batch start from nothing; the callback
		// is dropped after running.
		DLCProcessedCount = 0;
		totalRequestedDLC = 0;
		currentBundleInProgress = null;
        retryOnError = false;
        retryCount = 0;

		if(callbackOnceAllBundlesLoaded != null)
		{
			callbackOnceAllBundlesLoaded.Invoke ();
            callbackOnceAllBundlesLoaded = null;
		}
		else
		{
			Debug.LogError (__FUNCTION_._ + " completed all pending, but callbackOnceAllBundlesLoaded is null.");
		}
	}

	/// <summary>
	/// Duplicates are matched by name, not reference; a bundle already finished and removed can be
	/// queued again. Setting state is what wakes Update.
	/// </summary>
	public void Download(DLCBundle bundle) 
	{
		for (int i = 0; i < PendingDLC.Count; i++)
		{
			if (PendingDLC[i].name == bundle.name) { return; } // already trying to download this
		}
		PendingDLC.Add (bundle);
		totalRequestedDLC = PendingDLC.Count;
		
		state = DLCState.CheckForUpdatedDLC;
	}

	/// <summary>
	/// Takes the StreamingAssets route; GetBundleFromWeb is the URL-based route.
	/// </summary>
	private void GetBundleURL(DLCBundle bundle)
	{
        Debug.Log ("#DLC# " + __FUNCTION_._);

		GetBundleFromStreamingAssets (bundle);
	}

	private void GetBundleFromWeb(DLCBundle bundle)
	{
		// GetUrlToDownloadAsset also stores the url and version on the bundle before this
		// continuation starts the cached download; any rejection becomes a retry of this bundle.
		GetUrlToDownloadAsset (bundle).Then (delegate(string url) {

			KickOffDownload (bundle);

		}).Catch (delegate(System.Exception ex) {
			RetryOnError (ex);
		});
	}

	private void GetBundleFromStreamingAssets(DLCBundle bundle)
	{
        StartCoroutine (LoadBundleFromStreamingAssets (bundle));
    }

    private IEnumerator LoadBundleFromStreamingAssets(DLCBundle bundle) 
	{
        // iOS: Loading local asset bundles directly from StreamingAssets folder does ** NOT ** work directly! This unity bug will be fixed in 5.4.3
        // https://issuetracker.unity3d.com/issues/assetbundle-dot-loadfromfile-fails-on-ios-when-called-from-streamingassets-folder
        string fullPath = Path.Combine (Application.streamingAssetsPath, bundle.name);
		bundle.url = fullPath;

		Debug.Log("#DLC# LoadBundleFromStreamingAssets url: "+fullPath);

        // Loads from disk without a web request, so bundle.request stays null for this route.
        bundleRequest = AssetBundle.LoadFromFileAsync (fullPath);

		while (!bundleRequest.isDone)
		{
            yield return null; // wait for AB to complete
		}

        // A missing or unreadable bundle is retried, as a failed download is.
        if (bundleRequest.assetBundle == null)
        {
            RetryOnError (new System.Exception("assetBundle is null, bundle url: " + fullPath + " for bundle.name: " + bundle.name));
            yield break;
        }
        // unload asset bundle...
        bundleRequest.assetBundle.Unload(false);
        // add to dictionary..
        DLCBundles[bundle.name] = bundle;

        Debug.Log ("#DLC# " + __FUNCTION_._ + "bundle complete: " + bundle.name + " - 7.5, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
		// Chooses between manifest handling and removing the head of the queue.
		StreamedAssetsComplete (bundle);
    }

	/// <summary>
	/// The bundle is not removed from PendingDLC; with the slot cleared and retryOnError set, the
	/// next Update restarts PendingDLC[0] with attempt one higher and without counting it again.
	/// </summary>
	private IPromise<SelvavikWrappedBool> RetryOnError(System.Exception ex = null)
	{
		ClearCurrentBundle ();
		retryOnError = true;
        retryCount ++;

        if (ex != null)
        {
			Debug.LogError ("#DLCERROR#Retrying DLC download due to: " + ex + "\n" + ex.StackTrace);
		
		} else
        {
            Debug.LogError ("#DLCERROR#Retrying DLC download due to: unspecified error");
        }
		return Promise<SelvavikWrappedBool>.Resolved (new SelvavikWrappedBool(true));
    }

	// Method for fetching the URL of the bundle we need to download
	private IPromise<string> GetUrlToDownloadAsset(DLCBundle bundle)
	{
		// The request is sent when the promise is built and its response callback settles it, so
		// the caller's Then runs only after the GameSparks reply.
		Promise<string> combinedPromise = new Promise<string> ((resolve, reject) => {

            Debug.Log ("#DLC# buncode = " + bundle.name);    
			string _platform = AssetBundles.Utility.GetPlatformName();
			string _env = "live";
			string _version = Application.version;
			// Debug builds ask for the dev environment and version instead of live and the app
			// version.
			if (GameSparksSettings.DebugBuild)
			{
				_env = "dev";
				_version = "dev";
			}

            Debug.Log("GETDLCURL");
			new LogEventRequest()
				.SetEventKey("GETDLCURL")
				.SetEventAttribute("BUNDLENAME",bundle.name)
				.SetEventAttribute("ENVIRONMENT",_env)
				.SetEventAttribute("CLIENTVERSION",_version)
				.SetEventAttribute("PLATFORM",_platform)
				.Send ((response) => {
				
				if (!response.HasErrors)
				{
					Debug.Log (response.JSONData.ToString());
					// GOT RESPONSE
					var _url = response.ScriptData.GetString("Url");
					// The server reports an unknown bundle through this Url value rather than
					// through an error.
					if (_url == "INVALIDURL")
					{
                        Debug.Log("GETDLCURL is FAIL");
							reject (new Exception("INVALIDURL for: " + bundle.name));
						return;
					}
                        Debug.Log("#DLC# url = " + _url);
					var _versionHash = response.ScriptData.GetString("version");
					// The version feeds GetAndProcessBundle's cache key, so a new server value
					// forces a fresh download; Convert.ToInt32 throws on non-numeric text.
					if(_versionHash != null)
					{
						bundle.version = Convert.ToInt32(_versionHash);
					}
					bundle.url = _url;
					resolve (_url);
				}
				else 
				{
					Debug.LogError("#DLCERROR#GETDLCURL is FAIL for: " + bundle.name + ", attempt: " + bundle.attempt);
					reject (new Exception(response.Errors.JSON));
				}
			});
		});

		// Failures are logged here and passed on to the caller's Catch.
		return combinedPromise.Catch (ex => {
				Debug.LogError("Promise failed with exception: "+ex+ "\n" + ex.StackTrace);
		});
	}

	private void KickOffDownload(DLCBundle bundle) 
	{
		Debug.Log ("#DLC# " + __FUNCTION_._ + "Actually started coroutine");
		StartCoroutine(GetAndProcessBundle(bundle));
	}

	private IEnumerator GetAndProcessBundle(DLCBundle bundle)
	{
        Debug.Log ("#DLC# " + __FUNCTION_._ + " - 1 bundle.url: " + bundle.url + ", bundle: " + bundle.name + "attempt: " + bundle.attempt);

		// Cache queries need Caching.ready; the coroutine yields a frame at a time until then.
		while (!Caching.ready) {
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 2, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			yield return null; 
		}

		// A cache hit leaves state unchanged, so Downloading is reported only when the bundle
		// comes over the network.
		if (!Caching.IsVersionCached( bundle.url, bundle.version))
		{
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 2.5, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			state = DLCState.Downloading;
		}
		Debug.Log ("#DLC# " + __FUNCTION_._ + " - 3, bundle: " + bundle.name + ", attempt: " + bundle.attempt);

		// A crc of 0 skips the CRC check; url and version together key the cache entry.
		using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(bundle.url, (uint)bundle.version, 0))
		{
			// Stored so CurrentBundleProgress and the stall timer can read downloadProgress, and
			// so Reset can abort it.
			bundle.request = request;
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 4, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			request.Send();
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 5, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			while (!request.isDone) { yield return null; }
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 6, bundle: " + bundle.name + ", attempt: " + bundle.attempt);

			bool requestError = false;
			if (!string.IsNullOrEmpty(request.error))
			{
				Debug.Log ("#DLC# " + __FUNCTION_._ + "(GetAndProcessBundle - 6.5), bundle: " + bundle.name + ", attempt: " + bundle.attempt);
				requestError = true;
			}
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 7, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			DownloadHandlerAssetBundle handler = request.downloadHandler as DownloadHandlerAssetBundle; // type-cast here is not dangerous. Hard to get downloaded AB if it's not Asset Bundle Download Handler.
			if (handler != null) 
			{
				// Success needs both a bundle and no error; the other outcomes go to RetryOnError
				// with their reason.
				if (handler.assetBundle != null && !requestError)
				{
					// only unload if bundle is cached, otherwise we'd not cache.
					handler.assetBundle.Unload (false);
					DLCBundles [bundle.name] = bundle;
					Debug.Log ("#DLC# " + __FUNCTION_._ + "bundle complete: " + bundle.name + " - 7.5, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
					DownloadComplete (bundle);
				} 
				else 
				{
					if (requestError)
					{        
                        Debug.LogError ("#DLCERROR#" + __FUNCTION_._ + "  UnityWebRequest Error: " + request.error + ", " + bundle.url + " for bundle.name: " + bundle.name);
						Debug.Log ("#DLCERROR# " + __FUNCTION_._ + " - 8, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
						RetryOnError (new System.Exception ("  UnityWebRequest Error: " + request.error + ", " + bundle.url + " for bundle.name: " + bundle.name));
					}
					else
					{
						Debug.LogError ("#DLCERROR#" + __FUNCTION_._ + "  handler.assetBundle is null, bundle url: " + bundle.url + " for bundle.name: " + bundle.name);
						Debug.Log ("#DLCERROR# " + __FUNCTION_._ + " - 9, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
						RetryOnError (new System.Exception("handler.assetBundle is null, bundle url: " + bundle.url + " for bundle.name: " + bundle.name));
					}
				}
			}
		}
		// The using block has disposed the request, so the reference is dropped.
		bundle.request = null;
		yield break;
	}

    /// <summary>
    /// Counterpart of StreamedAssetsComplete for the web route.
    /// </summary>
    private void DownloadComplete(DLCBundle bundle)
	{
		if (bundle.isManifest)
		{
			StartCoroutine(DownloadBundlesAccordingToManifest(bundle));
		}
		else
		{
			Debug.Log("#DLC#" + __FUNCTION_._ + "bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			if (PendingDLC.Count > 0) {
				RemovePending();
			} else {
			Debug.LogError ("#DLC# " + __FUNCTION_._ + " A Download has completed but the PendindDLC list is empty.");
			}
		}
    }

	private IEnumerator DownloadBundlesAccordingToManifest(DLCBundle bundle)
	{
		// Default pauses the queue in Update while the manifest initialises; queuing the listed
		// bundles through Download switches it back.
		state = DLCState.Default;
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
		if (request != null)
		{
			yield return StartCoroutine(request);
		}
		// Removes the manifest from the head of the queue; DLCProcessedCount is zeroed so counting
		// restarts for the listed bundles.
		RemovePending ();
		DLCProcessedCount = 0;
		// With a local server or no initialise operation nothing is queued, and state alone wakes
		// Update, which completes the batch if the queue is empty.
		if (request != null && AssetBundleManager.UseLocalServer != true)
		{
			AssetBundleManifest manifest = AssetBundleManager.AssetBundleManifestObject;
			var assetBundles = manifest.GetAllAssetBundles();

			for (int i = 0; i < assetBundles.Length; i++)
			{
				Download (new DLCBundle(assetBundles[i]));
			}
		}
		else
		{
			state = DLCState.CheckForUpdatedDLC;
		}
	}

	// Manifest downloaded, start downloading bundles according to it
	private void StreamedAssetsComplete(DLCBundle bundle)
	{
		if (bundle.isManifest)
		{
			StartCoroutine(LoadBundlesFromStreamingAssetsAccordingToManifest(bundle));
		}
		else
		{
			Debug.Log("#DLC#" + __FUNCTION_._ + "bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			if (PendingDLC.Count > 0) {
				RemovePending();
			} else {
				Debug.LogError ("#DLC# " + __FUNCTION_._ + " A Download has completed but the PendindDLC list is empty.");
			}
		}
	}

	/// <summary>
	/// Checks the cache for the StreamingAssets path and version; a hit registers the bundle and
	/// initialises AssetBundleManager, a miss starts a StreamingAssets load without waiting for it.
	/// Either way the completion callback runs here and is cleared, so it must be set beforehand.
	/// </summary>
	public IEnumerator SetManifestIfInCache (DLCBundle bundle)
	{
		// iOS: Loading local asset bundles directly from StreamingAssets folder does ** NOT ** work directly! This unity bug will be fixed in 5.4.3
		// https://issuetracker.unity3d.com/issues/assetbundle-dot-loadfromfile-fails-on-ios-when-called-from-streamingassets-folder
		string fullPath = Path.Combine (Application.streamingAssetsPath, bundle.name);
		bundle.url = fullPath;

		Debug.Log("#DLC# SetManifestIfInCache url: "+fullPath);

		while (!Caching.ready) {
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 1, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			yield return null; 
		}

		if (!Caching.IsVersionCached( bundle.url, bundle.version))
		{
			Debug.Log ("#DLC# " + __FUNCTION_._ + " - 2, bundle: " + bundle.name + ", attempt: " + bundle.attempt);
			GetBundleFromStreamingAssets (bundle);
		}
		else
		{
			DLCBundles [bundle.name] = bundle;
			AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
			if (request != null)
			{
				yield return StartCoroutine(request);
			}
		}
		Debug.Log (__FUNCTION_._ + " DONE");
		callbackOnceAllBundlesLoaded.Invoke ();
		callbackOnceAllBundlesLoaded = null;

	}

	/// <summary>
	/// Like DownloadBundlesAccordingToManifest, but queues the listed bundles whatever
	/// UseLocalServer is.
	/// </summary>
	private IEnumerator LoadBundlesFromStreamingAssetsAccordingToManifest(DLCBundle bundle)
	{
		state = DLCState.Default;
        Debug.Log("gonna init: " + bundle.url);
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
		if (request != null)
		{
			yield return StartCoroutine(request);
		}
        Debug.Log("inited");
        // SetManifestIfInCache loads the manifest without queueing it; only a queued one is removed.
        if (PendingDLC.Count > 0 && PendingDLC[0] == bundle)
        {
            RemovePending ();
        }
		DLCProcessedCount = 0;

		if (request != null)
		{
			AssetBundleManifest manifest = AssetBundleManager.AssetBundleManifestObject;
			var assetBundles = manifest.GetAllAssetBundles();
            Debug.Log("got ass buns");
            for (int i = 0; i < assetBundles.Length; i++)
			{
                Debug.Log("getting bun: " + assetBundles[i]);
				// Names already queued are skipped by Download.
				Download (new DLCBundle(assetBundles[i]));
			}
		}
		else
		{
			state = DLCState.CheckForUpdatedDLC;
		}
    }

    /// <summary>
    /// Ends the head bundle after success: frees the slot for Update and resets retryCount so the
    /// next bundle starts at attempt 0. RemoveAt(0) throws on an empty list, which is why the
    /// completion handlers check Count first.
    /// </summary>
    void RemovePending() {
		PendingDLC.RemoveAt(0);
		currentBundleInProgress = null;
		retryCount = 0;
	}
}
