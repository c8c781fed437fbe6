/*
 * Connects the game to a GameSparks backend and exposes its save, load, time, message and account
 * calls as callbacks or promises. Start subscribes to GameSparks availability, and each time the
 * service reports available, Authenticate chooses Facebook login when a PlayerPrefs marker exists
 * and device login otherwise; successful responses set Connected and UserId. Update runs a
 * per-frame countdown that re-runs device authentication after ReConnect, then advances a queue of
 * authentication steps one at a time. Each data method sends one GameSparks request and turns
 * response errors into promise rejections or fail callbacks. Firebase token events register the
 * device for push delivery.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Fabric.Crashlytics;
using LitJson;
using UnityEngine;
using RSG;
using GameSparks.Api.Messages;
using Debug = UnityEngine.Debug;
using Firebase;
using Firebase.Messaging;

/// <summary>
/// Connection state lives in connectedToGamesparks and UserId, which every successful
/// authentication path sets and RegularPlayerHash later reads.
/// </summary>
public class BaaSManager : SingletonBehaviour<BaaSManager>, IGameWorldStorage
{
	public string UserId { get; set; }

	/// <summary>
	/// Read only by PushDataList, where it sends even a successful response down the fail-callback
	/// path.
	/// </summary>
	public bool simulateNetworkError;
	public bool offlineDevelopmentMode;
	public bool simulateGameSparksNetworkError;
    public bool simulateFacebookNetworkError;
    public delegate void MessageHandler(ScriptMessage message);
    [HideInInspector]
	public MessageHandler mhandler;

	/// <summary>
	/// ReConnect arms the reconnect flag, and reconnectTimer then counts down from this many
	/// seconds, one frame delta at a time; at 60 fps that is about 120 frames before device
	/// authentication runs.
	/// </summary>
	private const float RECONNECT_TIMEOUT = 2f;
	private float reconnectTimer = RECONNECT_TIMEOUT;
	private bool reconnect = false;

	/// <summary>
	/// Set to this value by Awake and ReConnect, decremented each frame and clamped at zero by
	/// WaitingTillNextRetry.
	/// </summary>
	private const float AUTH_AVAILABLE_GRACE_TIMEOUT = 10f;
	private float AuthAvailableGraceTimer = AUTH_AVAILABLE_GRACE_TIMEOUT;
	/// <summary>
	/// Processed front to back by UpdateAuthSteps every frame; in this class it is filled only by
	/// Old_AuthenticateViaDevice.
	/// </summary>
	private List<AuthenticationStep> authenticationSteps = new List<AuthenticationStep>();
	private List<AuthenticationStep> logoutSteps = new List<AuthenticationStep>();

	/// <summary>
	/// Set true by each successful authentication response and set false only when GameSparks
	/// reports the service unavailable.
	/// </summary>
	private bool connectedToGamesparks = false;
	public bool Connected
	{
		get
		{
			return connectedToGamesparks;
		}
	}

	/// <summary>
	/// Mirrors Connected, so it means authenticated, not just reachable; GameSparksAvail reports
	/// raw SDK availability instead.
	/// </summary>
	public bool IsAvailable
	{
		get
		{
			return Connected;
		}
	}

	public bool connectOnUpdate = false;
	bool debugFrontEndButtonsHidden;
	private PersistenceBehaviour persistenceBehaviour;

	public bool connectedToFacebook=false;

	public string socialPlayerName="";
	public bool socialPlayerNameSet = false;

	/// <summary>
	/// Authenticate only tests whether this key exists; the stored string is never read, so any
	/// value written here makes later startups try Facebook first.
	/// </summary>
	static string playerPrefsFbConnectKey = "fbconnected";

	/// <summary>
	/// When non-empty, AuthenticateViaDevice swaps this in for the deviceId the request was built
	/// with.
	/// </summary>
	[Tooltip("Set this to override device ID for testing")]
	public string deviceIdOverride = string.Empty;

	public string fbID = "";
	bool socialPlayerNamePending = false;
	string firebaseToken;
	string pushRegistrationId;

	/// <summary>
	/// Resets the Facebook and name flags and restarts the grace timer before Start runs.
	/// </summary>
	void Awake ()
	{
		socialPlayerNamePending = false;
		socialPlayerNameSet = false;
		AuthAvailableGraceTimer = AUTH_AVAILABLE_GRACE_TIMEOUT;
		connectedToFacebook = false;
		NewHighScoreMessage.Listener += HighScoreMessageHandler;
    }

	// Use this for initialization
	void Start ()
	{
		AndroidJNIHelper.debug = false;
		// Every true event from GameSparks triggers a fresh Authenticate, so a restored connection
		// re-authenticates without ReConnect.
		GS.GameSparksAvailable += GsServiceHandler;
		// Initialised once here, as the leaderboard's Facebook connect takes the SDK as ready.
		Facebook.Unity.FB.Init(null);

		CrankUpFireBase ( );
	}

	/// <summary>
	/// Connected stays false after a true event until the authentication response arrives, even
	/// though the ad manager is told the internet is up right away.
	/// </summary>
	void GsServiceHandler(bool available)
	{
	    if (!available)
	    {
	        Debug.LogError("gs service connection lost");
	        connectedToGamesparks = false;
	        AdManager.Instance.TheInternetIsDown();
        }
	    else
	    {
            Authenticate();
	        AdManager.Instance.TheInternetIsUp();

        }

	}

    private void HighScoreMessageHandler(NewHighScoreMessage _message)
    {
        Debug.Log("NEW HIGH SCORE \n " + _message.LeaderboardName);
    }

    /// <summary>
    /// Once FBConnectToGS or FacebookLogin has succeeded, the marker key makes every later
    /// availability event go through Facebook.
    /// </summary>
    void Authenticate()
	{

	    if (PlayerPrefs.HasKey(playerPrefsFbConnectKey))
	    {
	        AuthenticateViaFacebook();
	    }
	    else
	    {
	        AuthenticateViaDevice();
        }
	}

	/// <summary>
	/// When the SDK is not initialized, Init is given FacebookConnect as its callback so login
	/// resumes once the SDK is ready; an FBInit analytics event is sent as well.
	/// </summary>
	public void AuthenticateViaFacebook()
	{
		Debug.Log("Connecting Facebook With GameSparks...");

		if (!Facebook.Unity.FB.IsInitialized)
		{
			Debug.Log("Initializing Facebook...");
			Facebook.Unity.FB.Init(FacebookConnect); 
			AnalyticsManager.Instance.SendEvent("FBInit");
		}
		else
		{
			FacebookConnect();
		}
	}

	/// <summary>
	/// Skips the login dialog when a Facebook session already exists; if the SDK is still not
	/// initialized, it re-enters AuthenticateViaFacebook, which calls Init again with this method
	/// as the callback.
	/// </summary>
	private void FacebookConnect()
	{
		if (Facebook.Unity.FB.IsInitialized)
		{
			Debug.Log("Logging Into Facebook...");
			var perms = new List<string>() { "public_profile", "user_friends" };

			if (Facebook.Unity.FB.IsLoggedIn)
			{
				FBConnectToGS();
				return;
			}

			// A failed or cancelled login is only logged; no device authentication is attempted as
			// a fallback.
			Facebook.Unity.FB.LogInWithReadPermissions(perms, result => {
				if (Facebook.Unity.FB.IsLoggedIn)
				{
					FBConnectToGS();
				}
				else
				{
					Debug.LogWarning("Facebook Login Failed:" + result.Error);
				}
			});
		}
		else
		{
			AuthenticateViaFacebook();
		}
	}

	private void FBConnectToGS()
	{
		Debug.Log("Logged In, Connecting GS via FB..");
		// Sends the current session's Facebook token, and on success the returned UserId replaces
		// any earlier one.
		new FacebookConnectRequest().SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString).SetDoNotLinkToCurrentPlayer(false).SetSwitchIfPossible(true).Send((fbauth_response) => {

			if (!fbauth_response.HasErrors)
			{
				connectedToGamesparks = true;
				UserId = fbauth_response.UserId;
				// The first name is fetched asynchronously, so connectedToFacebook is already true
				// while socialPlayerName may still be empty.
				Facebook.Unity.FB.API("me?fields=first_name", Facebook.Unity.HttpMethod.GET, this.SetNameFromFBCallback);
				connectedToFacebook = true;
			    PlayerPrefs.SetString(playerPrefsFbConnectKey, "looks like u got ZUCKED");
				Debug.Log("ZUCKED");
			}
			else
			{
				Debug.LogWarning(fbauth_response.Errors.JSON);
			}
		});
	}

	/// <summary>
	/// Unlike FacebookConnect, this always calls the login request, also asks for email, and does
	/// not check SDK initialization; it resolves only after GameSparks accepts the token and
	/// rejects on either a Facebook or a GameSparks failure.
	/// </summary>
	public IPromise FacebookLogin()
	{
	    IPromise promise = new Promise((resolve, reject) =>
	    {
	        Debug.Log("Logging Into Facebook...");
	        var perms = new List<string>() {"public_profile", "email", "user_friends"};

	        Facebook.Unity.FB.LogInWithReadPermissions(perms, result =>
	        {
	            if (Facebook.Unity.FB.IsLoggedIn)
	            {
	                Debug.Log("Logged In, Connecting GS via FB..");
	                new FacebookConnectRequest().SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString)
	                    .SetDoNotLinkToCurrentPlayer(false).SetSwitchIfPossible(true).Send((fbauth_response) =>
	                    {
	                        if (!fbauth_response.HasErrors)
	                        {
	                            connectedToGamesparks = true;
	                            UserId = fbauth_response.UserId;
	                            Facebook.Unity.FB.API("me?fields=first_name", Facebook.Unity.HttpMethod.GET,
	                                this.SetNameFromFBCallback);
	                            connectedToFacebook = true;
	                            PlayerPrefs.SetString(playerPrefsFbConnectKey, "looks like u got ZUCKED");
	                            Debug.Log("ZUCKED");

	                            resolve();
	                        }
	                        else
	                        {
	                            Debug.LogWarning(fbauth_response.Errors.JSON);
	                            reject(new Exception("Facebook Auth Failed"));
	                        }
	                    });
	            }
	            else
	            {
	                Debug.LogWarning("Facebook Login Failed:" + result.Error);
	                reject(new Exception("Facebook Login Failed"));
	            }
	        });
	    });

	    return promise.WithDefaultErrorHandling();
	}

	/// <summary>
	/// Acts only when first_name is in the graph result: it stores the name and id locally and
	/// sends the name to GameSparks as the display name, ignoring that response.
	/// </summary>
	private void SetNameFromFBCallback(Facebook.Unity.IGraphResult graphResult)
	{
		if (graphResult.ResultDictionary.ContainsKey("first_name"))
		{
			string userName = graphResult.ResultDictionary["first_name"].ToString();
			fbID = graphResult.ResultDictionary["id"].ToString();
			socialPlayerName = userName;
			socialPlayerNameSet = true;
			new ChangeUserDetailsRequest().SetDisplayName(userName).Send((response) => {});
		}
	}

	/// <summary>
	/// Debug builds return here, so the delayed reconnect only runs in non-debug builds; calling
	/// again while armed does not restart reconnectTimer.
	/// </summary>
	public void ReConnect()
	{
		if (Debug.isDebugBuild)
		{
			return;
		}
		
		reconnect = true;
		AuthAvailableGraceTimer = AUTH_AVAILABLE_GRACE_TIMEOUT;


	}

	/// <summary>
	/// Trace with a 0.5 s frame delta: 2 → 1.5 → 1 → 0.5 → 0, so the fourth frame reaches zero,
	/// clears the flag, restores the timer and authenticates.
	/// </summary>
	void CheckReconnectionTimeout()
	{
		if (reconnect)
		{
			reconnectTimer -= Time.deltaTime;
			if (reconnectTimer <= 0)
			{
				reconnect = false;
				reconnectTimer = RECONNECT_TIMEOUT;
				// Reconnect always uses device authentication, even when the Facebook marker key
				// exists.
				AuthenticateViaDevice();
			}
		}

	}

	/// <summary>
	/// On success it also sends the language segment and tags Crashlytics with the user id; on
	/// error it only logs and leaves Connected unchanged.
	/// </summary>
	public void AuthenticateViaDevice ()
	{
		Debug.Log("Attempting Device Authentication...");

		var authReq = new DeviceAuthenticationRequest();
		if (deviceIdOverride.Length > 0)
		{
			// Removing before adding makes the override replace the deviceId the request was
			// created with.
			authReq.JSONData.Remove("deviceId");
			authReq.JSONData.Add("deviceId", deviceIdOverride);
		}

		authReq.Send((auth_response) => {

			if (!auth_response.HasErrors)
			{
				connectedToGamesparks = true;
				UserId = auth_response.UserId;
				SendPlayerSegment ( );

				Crashlytics.SetUserIdentifier(auth_response.UserId);
			}
			else
			{
				Debug.LogWarning(auth_response.Errors.JSON);
			}
		});
	}

	/// <summary>
	/// The timers are advanced before the step queue on each frame.
	/// </summary>
	void Update()
	{
	    WaitingTillNextRetry();

		UpdateAuthSteps(authenticationSteps);
	}

	/// <summary>
	/// Begins the head step once, updates it every frame, and removes it when Done; because the
	/// loop continues after a removal, steps that finish at once chain within one frame, and it
	/// stops at the first unfinished step. An empty list does nothing.
	/// </summary>
	void UpdateAuthSteps(List<AuthenticationStep> stepsList)
	{
		while(stepsList.Count > 0)
		{
			AuthenticationStep step = stepsList[0];
			if(!step.IsStarted)
			{
				step.BeginAuthStep();
			}
			step.UpdateStep();
			if(step.Done)
			{
				stepsList.RemoveAt(0);
			}
			else
			{
				break;
			}
		}
	}

    void WaitingTillNextRetry()
    {
        AuthAvailableGraceTimer -= Time.deltaTime;
        if (AuthAvailableGraceTimer < 0)
        {
            AuthAvailableGraceTimer = 0;
        }

        CheckReconnectionTimeout();
    }

	public void ClearAuthSteps()
	{
		authenticationSteps.Clear();
	}

	public void ClearLogoutSteps()
	{
		logoutSteps.Clear();
	}

	/// <summary>
	/// Queues four steps to run in order: an init check, authentication handled by
	/// OnGameSparksAuthSuccess, a client-server status check, then a final action. Calling it twice
	/// appends a second chain behind the first.
	/// </summary>
	public void Old_AuthenticateViaDevice()
	{
		authenticationSteps.Add(new CheckGSInitStep());
		authenticationSteps.Add(new GameSparksAuthenticationStep((GameSparks.Api.Responses.AuthenticationResponse response) =>
		{
			OnGameSparksAuthSuccess(response);
		}));
		authenticationSteps.Add(new GetClientServerStatusStep());
		authenticationSteps.Add(new ActionAuthenticationStepWrapper(() =>
		{
			OnGameSparksAuthSuccessLoadGame();
		}));
	}

	public bool GameSparksAvail()
	{

		return GS.Available;
	}

	void OnGameSparksAuthSuccess(GameSparks.Api.Responses.AuthenticationResponse response)
	{
		connectedToGamesparks = true;

		UserId = response.UserId;
		Debug.Log("Gamesparks User ID:" + UserId);

		Crashlytics.SetUserIdentifier(UserId);
	}
	void OnGameSparksAuthSuccessLoadGame(bool reloadGame = false)
	{
		if(reloadGame)
		{
		}
	}

	/// <summary>
	/// jsonData is wrapped in GSRequestData, so VAL travels as structured data, whereas
	/// PushDataList sends its DATA attribute as a plain string.
	/// </summary>
	public IPromise<SelvavikWrappedBool> PushDataToPath ( string dataPath, string jsonData, Action<string> SuccessCallback = null, Action<string> FailCallback = null)
	{
	    IPromise<SelvavikWrappedBool> promise = new Promise<SelvavikWrappedBool>((resolve, reject) =>
	    {
	        GSRequestData requestData = new GSRequestData(jsonData);
	        new LogEventRequest()
	            .SetEventKey("WORLD_DATA_UPDATE")
	            .SetEventAttribute("PATH", dataPath)
	            .SetEventAttribute("VAL", requestData)
	            .Send(ProcessSaveDataResponse(SuccessCallback, FailCallback, resolve, reject));
	    });

	    return promise.WithDefaultErrorHandling();
	}

	/// <summary>
	/// Same flow as PushDataToPath, but it uses the SNAPSHOT_UPDATE event key.
	/// </summary>
	public IPromise<SelvavikWrappedBool> PushSnapshotDataToPath(string dataPath, string jsonData, Action<string> SuccessCallback = null, Action<string> FailCallback = null)
	{
	    IPromise<SelvavikWrappedBool> promise = new Promise<SelvavikWrappedBool>((resolve, reject) =>
	    {
	        GSRequestData requestData = new GSRequestData(jsonData);
	        new LogEventRequest()
	            .SetEventKey("SNAPSHOT_UPDATE")
	            .SetEventAttribute("PATH", dataPath)
	            .SetEventAttribute("VAL", requestData)
	            .Send(ProcessSaveDataResponse(SuccessCallback, FailCallback, resolve, reject));
	    });

	    return promise.WithDefaultErrorHandling();
	}

	/// <summary>
	/// Shared by both push methods: the promise is settled before the optional callback runs, both
	/// callbacks get the raw response JSON, and the rejection message is the same fixed text for
	/// either event key.
	/// </summary>
	private static Action<LogEventResponse> ProcessSaveDataResponse(Action<string> SuccessCallback,
	    Action<string> FailCallback, Action<SelvavikWrappedBool> resolve, Action<Exception> reject)
	{
	    return response =>
	    {
	        if (!response.HasErrors)
	        {
	            resolve(new SelvavikWrappedBool(true));
	            if (SuccessCallback != null)
	            {
	                SuccessCallback(response.JSONString);
	            }
	        }
	        else
	        {
	            reject(new Exception("PushDataToPath Failed."));
	            if (FailCallback != null)
	            {
	                FailCallback(response.JSONString);
	            }
	        }
	    };
	}

	/// <summary>
	/// Fire-and-forget with no promise; either callback may be null.
	/// </summary>
	public void PushDataList ( string worldDataList, Action<string> SuccessCallback = null, Action<string> FailCallback = null )
	{


		new LogEventRequest ()
			.SetEventKey ("WDUPDATE_MULTI")
			.SetEventAttribute ("DATA", worldDataList)
			.Send ((response) => {
				if (!response.HasErrors && !simulateNetworkError)
				{
					if (SuccessCallback != null)
					{
						SuccessCallback(response.JSONString);
					}
				}
				else
				{
					if (FailCallback != null)
					{
						FailCallback(response.JSONString);
					}

				}
			});
	}

	/// <summary>
	/// Besides the path, it sends the client version and the given player id, so the lookup can
	/// target another player's data.
	/// </summary>
	public IPromise<string> FetchDocumentAtPath ( string dataPath, string playerID)
	{
	    IPromise<string> promise = new Promise<string>((resolve, reject) =>
	    {
	        new LogEventRequest()
	            .SetEventKey("WORLD_DATA_QUERY")
	            .SetEventAttribute("PATH", dataPath)
	            .SetEventAttribute("CLIENTVERSION", ApplicationVersion.Version)
	            .SetEventAttribute("USERID", playerID)
	            .Send(HandleLoadDataResponse(dataPath, resolve, reject));
	    });

	    return promise.WithDefaultErrorHandling();
	}

    public IPromise<string> FetchSnapshotData(string dataPath)
    {
        IPromise<string> promise = new Promise<string>((resolve, reject) =>
        {
            new LogEventRequest()
                .SetEventKey("SNAPSHOT_QUERY")
                .SetEventAttribute("PATH", dataPath)
                .Send(HandleLoadDataResponse(dataPath, resolve, reject));
        });

        return promise.WithDefaultErrorHandling();
    }

    /// <summary>
    /// Example: ScriptData {"data":[{"inventory":{"gold":5}}]} with dataPath "inventory" resolves
    /// with {"gold":5}. Only the first array element is examined, and a missing array or missing
    /// key resolves with an empty string; only a GameSparks error rejects.
    /// </summary>
    private static Action<LogEventResponse> HandleLoadDataResponse(string dataPath, Action<string> resolve,
        Action<Exception> reject)
    {
        return response =>
        {
            if (!response.HasErrors)
            {
                string x = response.ScriptData.JSON;
                JsonData scriptdata = JsonMapper.ToObject(x);


                // Check for Array data
                JsonData resultantData = new JsonData();
                if (JSONUtil.JsonDataContainsKey(scriptdata, "data") && scriptdata["data"].IsArray && scriptdata["data"].Count > 0)
                {
                    resultantData = scriptdata["data"][0];
                }
                else
                {
                    Debug.Log("No data");
                }

                string json = (JSONUtil.JsonDataContainsKey(resultantData, dataPath))
                    ? resultantData[dataPath].ToJson()
                    : string.Empty;

                resolve(json);
            }
            else
            {
                Debug.Log("FetchDocumentAtPath is FAIL for " + dataPath + ": " + response.Errors.JSON);

                reject(new Exception(response.Errors.JSON));
            }
        };
    }

    /// <summary>
    /// Resolves with the server's "time" value, which is treated as Unix milliseconds; the nullable
    /// result is read with .Value.
    /// </summary>
    public IPromise<SelvavikWrappedDouble> FetchServerUtcMilliseconds()
    {
        IPromise<SelvavikWrappedDouble> promise = new Promise<SelvavikWrappedDouble>((resolve, reject) =>
        {
            new LogEventRequest().SetEventKey("TIME")
                .Send(response =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("#core#GetServerTime is SUCCESS response:" + response.JSONString);
                        Debug.Log(response.JSONData.ToString());
                        double unixMilliseconds = response.ScriptData.GetDouble("time").Value;
                        Debug.Log("TIME: " + unixMilliseconds);
                        Debug.Log("TIME: " + TimeUtil.UnixMillisecondsToDateTimeUtc(unixMilliseconds));
                        resolve(new SelvavikWrappedDouble(unixMilliseconds));
                    }
                    else
                    {
                        Debug.Log("FetchServerTime is FAIL");
                        reject(new Exception(response.Errors.JSON));
                    }
                });
        });

        return promise.WithDefaultErrorHandling();
    }

    /// <summary>
    /// Passes the messages array from the mailbox object to SuccessCallback as JSON;
    /// SuccessCallback is invoked without a null check, while FailCallback is optional.
    /// </summary>
    public void GetMessages(Action<string> SuccessCallback, Action<string> FailCallback = null)
	{

		
		new LogEventRequest ()
			.SetEventKey ("GETMSGS")
			.Send ((response) => {
				if (!response.HasErrors)
				{

					Debug.Log ("GetMessages success");
					string x = response.ScriptData.GetGSData("mailbox").JSON;
					JsonData scriptdata = JsonMapper.ToObject (x);
					string json = scriptdata ["messages"].ToJson();

					SuccessCallback.Invoke (json);

				}
				else
				{
					Debug.Log ("GetMessages is FAIL");
					if (FailCallback != null)
					{
						FailCallback.Invoke(response.Errors.JSON);
					}
				}
			});

	}

	/// <summary>
	/// The message id and MessageData are handed back unchanged to whichever callback runs, so the
	/// caller can match the result to its message.
	/// </summary>
	public void MarkMessageRead(string messageId, Action<string, IMessageData> SuccessCallback=null, Action<string, IMessageData> FailCallback=null, IMessageData MessageData = null)
	{
		
		new LogEventRequest ()
			.SetEventKey ("MSG_MARKASREAD")
			.SetEventAttribute ("MSGID", messageId)
			.Send ((response) => {
				if (!response.HasErrors)
				{

					Debug.Log ("MarkMessageRead success");

					if(SuccessCallback!=null)
						SuccessCallback.Invoke (messageId, MessageData);

				}
				else
				{
					Debug.Log ("MarkMessageRead is FAIL");
					if(FailCallback!=null)
						FailCallback.Invoke (messageId, MessageData);
				}
			});
		

	}


	/// <summary>
	/// Logs a fixed string and ignores the argument.
	/// </summary>
	public void PrintLog(object o)
	{
		string s = "hurf";
		Debug.Log( s );
	}

	public void GetClientServerStatus(Action<string> SuccessNoUpdateCallback, Action<string> FailCallback)
	{
		ClientServerStatusCheck.GetClientServerStatus(SuccessNoUpdateCallback, FailCallback);
	}


    /// <summary>
    /// The Conditional attribute removes calls to this method at compile time unless the calling
    /// code defines BAAS_MANAGER_DEBUG.
    /// </summary>
    [System.Diagnostics.Conditional("BAAS_MANAGER_DEBUG")]
	public void Log( string s )
	{
		Debug.Log( "#baas# " + s );
	}

    /// <summary>
    /// When authenticated, it derives the value from the UserId hash; otherwise it uses the device
    /// hash, so the result can change once authentication succeeds.
    /// </summary>
    public int RegularPlayerHash()
    {
        int newHash;

        if (Connected)
        {
            var hash = BaaSHash(this);
            newHash = SelvavikUtil.ShrinkHash(hash);
        }
        else
        {
            newHash = SelvavikUtil.DeviceHash();
        }

        return newHash;
    }

    /// <summary>
    /// Always called with this, so the null branch returning zero does not run here.
    /// </summary>
    private int BaaSHash(BaaSManager basSManager){

        if (basSManager != null)
        {
            var hash = basSManager.UserId.GetHashCode();
            return hash;
        }
        else
        {
            return 0;
        }
    }

	/// <summary>
	/// The promise resolves when the response has no errors and rejects on error.
	/// </summary>
	public IPromise<AccountDetails> FetchAccountDetails ()
	{
	    // All four location parts must be present; otherwise it still resolves, with zero
	    // coordinates and empty strings, so a zero position means the location is unknown rather
	    // than that the request failed.
	    IPromise<AccountDetails> promise = new Promise<AccountDetails>((resolve, reject) =>
	    {
	        new AccountDetailsRequest()
	            .Send(adresponse =>
	            {
	                if (!adresponse.HasErrors)
	                {
	                    PrintLog(adresponse);

	                    var location = adresponse.Location;
	                    if (location.Latitide.HasValue && location.Longditute.HasValue &&
	                        location.City.HasValue() && location.Country.HasValue())
	                    {
	                        resolve(new AccountDetails((float) location.Latitide.Value,
	                            (float) location.Longditute.Value, location.City, location.Country));
	                    }
	                    else
	                    {
	                        resolve(new AccountDetails(0, 0, string.Empty, string.Empty));
	                    }
	                }
	                else
	                {
	                    reject(new Exception(adresponse.Errors.JSON));
	                }
	            });
	    });

	    return promise.WithDefaultErrorHandling();
	}

    /// <summary>
    /// Sends the language twice, as a user detail and as a SETLANGSEGMENT event, ignoring both
    /// responses; an English system locale sends "English".
    /// </summary>
    public void SendPlayerSegment ()
    {
        string language =  Application.systemLanguage.ToString ();
        new ChangeUserDetailsRequest ()
            .SetLanguage(language)
            .Send ((response) => {});

        new LogEventRequest ()
            .SetEventKey ("SETLANGSEGMENT")
            .SetEventAttribute ("LANG", language)
            .Send((response) => { });
    }

    /// <summary>
    /// Only subscribes; the token arrives later through OnFireBaseTokenReceived.
    /// </summary>
    private void CrankUpFireBase()
    {
        FirebaseMessaging.TokenReceived += OnFireBaseTokenReceived;
    }

    /// <summary>
    /// Each token Firebase delivers is registered with GameSparks as an FCM push id, and the
    /// returned registration id replaces the stored one.
    /// </summary>
    public void OnFireBaseTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);

        firebaseToken = token.Token;

        new PushRegistrationRequest ()
            .SetDeviceOS ("FCM")
            .SetPushId (firebaseToken)
            .Send ((response) => {
                pushRegistrationId = response.RegistrationId;
                GSData data = response.ScriptData;

                Debug.Log ("##FWIGBASE regid:" + pushRegistrationId);
            });


    }



}
