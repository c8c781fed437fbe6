/*
 * Tests GameSparks login, score posting and leaderboard display, showing status in UI text fields.
 * TestStart uses the Facebook path if a PlayerPrefs key records an earlier Facebook connect, else
 * device authentication. The Facebook path initialises FB if needed, logs in with read permissions
 * and hands the access token to GameSparks. On success it stores the key, takes the display name
 * from the Graph API, then sends a pending score or fetches the leaderboard. SendScore marks a
 * score pending and, before any Facebook connect, starts that path so the score is posted
 * afterwards.
 */
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Facebook.Unity;

public class YiffyFartNutz : MonoBehaviour {
    [Tooltip("Set this to override device ID for testing")]
    public string deviceIdOverride = string.Empty;
    [Space(10)]
    public Text userNameField;
    public Text connectionInfoField;
    public Text facebookStatus;
    public InputField userNameInput;
    public InputField passwordInput;
    public InputField scoreInput;
    public Text leaderBoard;

    private bool connectedToGameSparps = false;
    /// <summary>
    /// Set only after GameSparks accepts the Facebook token; SendScore posts only when it is true.
    /// </summary>
    private bool connectedToFartBook = false;
    /// <summary>
    /// Set by every SendScore call and read after Facebook authentication, so a score requested
    /// before connecting is sent once the connection completes.
    /// </summary>
    private bool sendScorePending = false;
    /// <summary>
    /// Only the key's presence is read; WipePrefs removes it, so the next TestStart uses device
    /// authentication.
    /// </summary>
    private static string playerPrefsFbConnectKey = "fbconnected";

    // Use this for initialization
    void Awake(){
		NewHighScoreMessage.Listener += HighScoreMessageHandler;
	}

    private void Start() {
        GS.GameSparksAvailable += OnGameSparksConnectionChange;
    }

    private void OnDestroy() {
        NewHighScoreMessage.Listener -= HighScoreMessageHandler;
        GS.GameSparksAvailable -= OnGameSparksConnectionChange;
    }

    public void TestStart() {
        if (PlayerPrefs.HasKey(playerPrefsFbConnectKey)) {
            FacebookConnect_bttn();
        }else{
            DeviceAuthentication_bttn();
        }
    }

    void OnGameSparksConnectionChange(bool _isConnected){
		if (_isConnected){
            connectionInfoField.text = "GS Connected";
            connectedToGameSparps = true;
        }else{
            connectionInfoField.text = "GS disco'ed";
            connectedToGameSparps = false;
        }
	}

    public void DeviceAuthentication_bttn() {
        Debug.Log("Attempting Device Authentication...");
        DeviceAuthenticationRequest deviceAuthenticationRequest = new DeviceAuthenticationRequest();
        // An empty override keeps the request's own deviceId; otherwise that entry is removed and
        // the override added in its place.
        if (deviceIdOverride.Length > 0) {
            deviceAuthenticationRequest.JSONData.Remove("deviceId");
            deviceAuthenticationRequest.JSONData.Add("deviceId", deviceIdOverride);
        }

        deviceAuthenticationRequest.Send((auth_response) => {
            if (!auth_response.HasErrors) {
                connectionInfoField.text = "GS device auth";

                userNameField.text = auth_response.DisplayName;

                GetLeaderBoard();

            } else {
                Debug.LogWarning(auth_response.Errors.JSON);
            }
        });
    }

    public void FacebookConnect_bttn() {
        facebookStatus.text = "connecting";
        Debug.Log("Connecting Facebook With GameSparks...");
        if (!FB.IsInitialized) {
            Debug.Log("Initializing Facebook...");
            // FB.Init calls ConnectFacebookToGameSparks once initialisation finishes.
            FB.Init(ConnectFacebookToGameSparks);
        }else{
            ConnectFacebookToGameSparks();
    }
        
    }

    private void ConnectFacebookToGameSparks() {
		// If FB is still not initialised, this goes back through FacebookConnect_bttn, which calls
		// FB.Init again.
		if (FB.IsInitialized){
			FB.ActivateApp();
            Debug.Log("Logging Into Facebook...");
            var perms = new List<string>(){"public_profile", "email", "user_friends"};
            FB.LogInWithReadPermissions(perms, result => {
                // Success is judged by FB.IsLoggedIn rather than the result, so a cancelled or
                // failed login falls to the warning.
                if (FB.IsLoggedIn) {
                    Debug.Log("Logged In, Connecting GS via FB..");

                    new FacebookConnectRequest()
                     .SetAccessToken(AccessToken.CurrentAccessToken.TokenString)
                     .SetDoNotLinkToCurrentPlayer(false)
                     .SetSwitchIfPossible(true) // Switches to player account on reconnect
                     .Send((fbauth_response) => {
                         if (!fbauth_response.HasErrors) {
                             connectionInfoField.text = "GS authed FB";

                             userNameField.text = fbauth_response.DisplayName;
                        
                             // The Graph name request is asynchronous; its callback overwrites the
                             // display name shown here and sends it to GameSparks.
                             FB.API("me?fields=name", HttpMethod.GET, SetNameFromFBCallback);

                             connectedToFartBook = true;
                             // The stored string itself is never read back.
                             PlayerPrefs.SetString(playerPrefsFbConnectKey, "looks like u got ZUCKED");
                             facebookStatus.text = "ZUCKED";
                             // Resumes a score the user tried to send before connecting; otherwise
                             // it just refreshes the board.
                             if (sendScorePending) {
                                 SendScore();
                             }else{
                                 GetLeaderBoard();
                             }
                         }else{
                             Debug.LogWarning(fbauth_response.Errors.JSON);
                         }
                     });
                 }else{
                     Debug.LogWarning("Facebook Login Failed:" + result.Error);
                 }
			});
		}else{
            FacebookConnect_bttn();
		}
	}

    void SetNameFromFBCallback(IGraphResult graphResult) {
        // When the Graph result has no name, the GameSparks display name stays in place.
        if (graphResult.ResultDictionary.ContainsKey("name")) {
            string name = graphResult.ResultDictionary["name"].ToString();
            userNameField.text = name;
            new ChangeUserDetailsRequest().SetDisplayName(name).Send((response) => {

            });
        }
    }

    public void SendScore() {
        // Set before the connection check, so if Facebook is not yet connected, the connect path
        // sends this score when it succeeds.
        sendScorePending = true;
        if (connectedToFartBook) {
            // float.TryParse uses the current culture; an empty or non-numeric field posts nothing.
            float score;
            if (float.TryParse(scoreInput.text, out score)) {
                Debug.Log("Posting Score To Leaderboard...");
                new LogEventRequest().SetEventKey("SUBMITSCORE")
                    .SetEventAttribute("SCORE", score.ToString())
                    .Send((response) => {
                        if (!response.HasErrors) {
                            Debug.Log("Score Posted Sucessfully...");
                        } else {
                            Debug.Log("Error Posting Score...");
                        }
                    });
            }
            // The leaderboard is requested right after issuing the post, not from the post's
            // response callback.
            sendScorePending = false;
            GetLeaderBoard();
        }else{
            FacebookConnect_bttn();
            return;
        }
    }

    public void GetLeaderBoard() {
        // Requests the top 100 entries of the SCORE board; for example, rank 1, name P1, score 420
        // adds "Rank:1 Name:P1 \n Score:420\n" to the text.
        new LeaderboardDataRequest().SetLeaderboardShortCode("SCORE")
            .SetEntryCount(100)
            .Send((response) => {
                if (!response.HasErrors) {
                    string lbdataS = string.Empty;
                    Debug.Log("Found Leaderboard Data...");
                    foreach (var entry in response.Data) {
                        int rank = (int)entry.Rank;
                        string nickName = entry.UserName;
                        string score = entry.JSONData["SCORE"].ToString();
                        lbdataS += "Rank:" + rank + " Name:" + nickName + " \n Score:" + score + "\n";
                        Debug.Log("Rank:" + rank + " Name:" + nickName + " \n Score:" + score);
                    }
                    leaderBoard.text = lbdataS;
                } else {
                    Debug.Log("Error Retrieving Leaderboard Data...");
                }
            });
    }

    //Handle New High Score Notifications..
    void HighScoreMessageHandler(NewHighScoreMessage _message){
		// Only the board's name is logged; the message's score is not used.
		Debug.Log( "NEW HIGH SCORE \n " + _message.LeaderboardName);
	}

    public void WipePrefs() {
        // Deletes every PlayerPrefs key, including the Facebook connect flag.
        PlayerPrefs.DeleteAll();
    }

    private void Update() {
        
    }
}
