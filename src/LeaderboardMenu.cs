/*
 * Shows a leaderboard screen filled from GameSparks. If the player is not logged into Facebook, it
 * loads only the global board. If they are, it first checks Facebook initialization and login,
 * submits the local high score, and then loads four boards at once: global, global around-me,
 * friends and friends around-me. Each board goes into its own EntryInfo list. Pairs of lists are
 * turned into rows of one shared GridLayoutData, published as "players". Each row loads its
 * Facebook avatar when built and counts itself, and canFetch turns true only when every row is
 * built; that flag gates the Global and Friends buttons. Failed loads retry through
 * ConnectToLeaderboards up to RETRY_LIMIT times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using LitJson;
using RSG;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
 
public class LeaderboardMenu : MenuHandler
{
    private bool authed = false;

    private bool connected = false;

    private bool dataGot = false;

    private GridLayoutData playerGrid;

    /// <summary>
    /// Cleared when a Facebook login attempt fails. Nothing here sets it back to true, so every
    /// later failure shows "Connection Failed" instead of retrying.
    /// </summary>
    private bool canRetry = true;

    /// <summary>
    /// Shared by both connect paths and never reset. The limit therefore caps retries over the
    /// whole life of the menu, not per load.
    /// </summary>
    private int retryCount = 0;

    /// <summary>
    /// A failed load is retried at most this many times.
    /// </summary>
    private const int RETRY_LIMIT = 5;

    private List<EntryInfo> globalLeaderboard;

    private List<EntryInfo> aroundMeLeaderboard;

    private List<EntryInfo> friendLeaderboard;

    private List<EntryInfo> friendAroundLeaderboard;

    private GameObject globalButton;

    private GameObject friendButton;

    /// <summary>
    /// Gates button-driven loads. Every connect clears it; it is set again when the last row
    /// finishes building, or in PostLoad when the board is empty.
    /// </summary>
    private bool canFetch;

    public long GLOBAL_LIMIT = 25;

    public long FRIEND_LIMIT = 25;

    public long AROUND_AMOUNT = 1;

    private int playersLoaded;

    /// <summary>
    /// True only when the last completed load came from ConnectToAll, so the friend lists are
    /// filled.
    /// </summary>
    private bool fetchedFriendInfo;

    private GameObject socialMessage;

    /// <summary>
    /// Avatar sprites keyed by Facebook ID. SetImageToSocialAvatarCoroutine fills it and
    /// AddPlayerToList reads it, so a repeated ID is downloaded only once per menu.
    /// </summary>
    private Dictionary<string, Sprite> fbImageCache;

    private BannerBodger bannerBodger = new BannerBodger();

    protected override void MenuLoaded(GameObject menu)
    {
        // The base call sets dsp and registers the UI interactions, which InitLeaderboard needs
        // before it looks up the buttons.
        base.MenuLoaded(menu);
        SetDefaults();
        InitLeaderboard();
        SceneLoader.Instance.SceneIsReady();
    }

    private void InitLeaderboard()
    {
        fbImageCache = new Dictionary<string, Sprite>();
        // These source-field names match the interaction names registered in
        // RegisterUIInteractions.
        friendButton = dsp.GetObjectWithSourceField("OnFriendsClick");
        globalButton = dsp.GetObjectWithSourceField("OnGlobalClick");
        // The global view is shown first, so its button starts disabled and the friends button
        // enabled.
        globalButton.GetComponent<Button>().interactable = false;
        friendButton.GetComponent<Button>().interactable = true;
        globalLeaderboard = new List<EntryInfo>();
        aroundMeLeaderboard = new List<EntryInfo>();
        friendLeaderboard = new List<EntryInfo>();
        friendAroundLeaderboard = new List<EntryInfo>();
        mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString());
        playerGrid = new GridLayoutData();
        playerGrid.prefab = mainMenuDDS.GetData<SkadiPrefab>("PlayerEntry") as SkadiPrefab;
        playerGrid.data.Clear();
        // Without GameSparks no load runs. PostLoad is never reached, the loading text stays
        // visible, and canFetch keeps its default false, so both buttons do nothing.
        if (BaaSManager.Instance.GameSparksAvail())
        {
            ConnectToLeaderboards();
        }
        // The welcome popup appears only on the first visit, because the flag is saved as soon as
        // it is shown.
        if (!PlayerDataManager.Instance.SeenLeaderboard)
        {
            dsp.OnTrigger(mainMenuDDS, "LeaderboardPopup", (GameObject obj) =>
            {
                socialMessage = obj;
            });
            mainMenuDDS.SetData("SocialMessage", "MNU_SocialWelcome");
            PlayerDataManager.Instance.SeenLeaderboard = true;
        }
    }

    private void ClearLeaderboards()
    {
        globalLeaderboard.Clear();
        aroundMeLeaderboard.Clear();
        friendLeaderboard.Clear();
        friendAroundLeaderboard.Clear();
    }

    private void ConnectToAll()
    {
        // A new load starts, so clicks are blocked and stale entries are dropped before any
        // request writes into the lists.
        canFetch = false;
        ClearLeaderboards();
        // Each step runs only after the previous one resolves. Any rejection skips the rest and
        // goes straight to Catch.
        Promise.Sequence(new Func<IPromise>[]
        {
            FacebookInitialized,
            FacebookLoggedIn,
            SendScore,
            delegate
            {
                // The four requests run in parallel, and each writes only into its own list.
                // PostLoad runs only when all four have resolved.
                return Promise.All(GetLeaderBoard(globalLeaderboard, false, GLOBAL_LIMIT), GetLeaderBoardAroundMe(aroundMeLeaderboard, false, GLOBAL_LIMIT), GetLeaderBoard(friendLeaderboard, true, FRIEND_LIMIT), GetLeaderBoardAroundMe(friendAroundLeaderboard, true, FRIEND_LIMIT)).Then(delegate
                {
                    PostLoad(true);
                });
            }
        }).Catch(delegate(Exception exception)
        {
            Debug.Log("Exception while connecting and loading leaderboard:" + exception.Message);
            // A retry goes back through ConnectToLeaderboards, which checks FB.IsLoggedIn again. A
            // retry can therefore fall back to loading only the global board. In the final failure
            // branch canFetch stays false.
            if (retryCount < RETRY_LIMIT && canRetry)
            {
                retryCount++;
                ClearPlayers();
                ConnectToLeaderboards();
            }
            else
            {
                mainMenuDDS.SetData("Message", "Connection Failed");
            }
        });
    }

    private void ConnectToGlobalOnly()
    {
        canFetch = false;
        // Only the global list is refilled here. The around-me list stays empty, so the view shows
        // just the top GLOBAL_LIMIT entries.
        ClearLeaderboards();
        GetLeaderBoard(globalLeaderboard, false, GLOBAL_LIMIT).Then(delegate
        {
            PostLoad(false);
        }).Catch(delegate(Exception exception)
        {
            Debug.Log("Exception while connecting and loading leaderboard:" + exception.Message);
            if (retryCount < RETRY_LIMIT && canRetry)
            {
                retryCount++;
                ClearPlayers();
                ConnectToLeaderboards();
            }
            else
            {
                mainMenuDDS.SetData("Message", "Connection Failed");
            }
        });
    }

    private void ConnectToLeaderboards()
    {
        if (FB.IsLoggedIn)
        {
            ConnectToAll();
        }
        else
        {
            ConnectToGlobalOnly();
        }
    }

    /// <summary>
    /// Always renders the global pair, even when the load was started by OnFriendsClick. Button
    /// states are left as they are.
    /// </summary>
    private void PostLoad(bool fetchedFriendsP)
    {
        fetchedFriendInfo = fetchedFriendsP;
        mainMenu.Search<Transform>("LoadingText").gameObject.SetActive(false);
        LoadGlobalLeaderboard();
        // An empty board builds no row, so no row sets canFetch.
        if (playerGrid.data.Count == 0)
        {
            canFetch = true;
        }
    }

    private void LoadGlobalLeaderboard()
    {
        ClearPlayers();
        for (int i = 0; i < globalLeaderboard.Count; i++)
        {
            EntryInfo entry = globalLeaderboard[i];
            AddPlayerToList(playerGrid, entry.rank, entry.name, entry.score, entry.fbID);
        }
        // GetLeaderBoardAroundMe keeps only entries ranked below GLOBAL_LIMIT, so these rows
        // follow the top list without repeating it. For example, with a limit of 25 and the player
        // at rank 40, rows 1–25 are followed by the entries returned around rank 40.
        for (int j = 0; j < aroundMeLeaderboard.Count; j++)
        {
            EntryInfo entry = aroundMeLeaderboard[j];
            AddPlayerToList(playerGrid, entry.rank, entry.name, entry.score, entry.fbID);
        }
        mainMenuDDS.SetData("players", playerGrid);
        // Pushes the refilled grid to the bound UI. No network request is made, so switching views
        // reuses the lists already fetched.
        dsp.OnRefresh(null);
    }

    /// <summary>
    /// The friends counterpart of LoadGlobalLeaderboard. It is only reached once fetchedFriendInfo
    /// is true.
    /// </summary>
    private void LoadFriendLeaderboard()
    {
        ClearPlayers();
        for (int i = 0; i < friendLeaderboard.Count; i++)
        {
            EntryInfo entry = friendLeaderboard[i];
            AddPlayerToList(playerGrid, entry.rank, entry.name, entry.score, entry.fbID);
        }
        for (int j = 0; j < friendAroundLeaderboard.Count; j++)
        {
            EntryInfo entry = friendAroundLeaderboard[j];
            AddPlayerToList(playerGrid, entry.rank, entry.name, entry.score, entry.fbID);
        }
        mainMenuDDS.SetData("players", playerGrid);
        dsp.OnRefresh(null);
    }

    private void ClearPlayers()
    {
        playersLoaded = 0;
        playerGrid.data.Clear();
        // The grid object is reused, so each time it is emptied it gets a fresh key.
        playerGrid.key = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Builds one row's data source with Rank, Name and Score texts and three colours copied from
    /// the menu data. It then queues a callback to run when the row is built.
    /// </summary>
    private void AddPlayerToList(GridLayoutData grid, string rankP, string nameP, string scoreP, string fbID)
    {
        DynamicDataSource dynamicDataSource = new DynamicDataSource();
        StringDataSourceType rankField = new StringDataSourceType();
        rankField.Key = "Rank";
        rankField.Value = rankP;
        rankField.Updatable = true;
        dynamicDataSource.stringFields.Add(rankField);
        StringDataSourceType nameField = new StringDataSourceType();
        nameField.Key = "Name";
        nameField.Value = nameP;
        nameField.Updatable = true;
        dynamicDataSource.stringFields.Add(nameField);
        StringDataSourceType scoreField = new StringDataSourceType();
        scoreField.Key = "Score";
        scoreField.Value = scoreP;
        scoreField.Updatable = true;
        dynamicDataSource.stringFields.Add(scoreField);
        ColourDataSourceType numberColour = new ColourDataSourceType();
        numberColour.Key = "BoardNumber";
        numberColour.Value = mainMenuDDS.GetColourData("BoardNumber");
        dynamicDataSource.colourFields.Add(numberColour);
        ColourDataSourceType squareColour = new ColourDataSourceType();
        squareColour.Key = "BoardSquare";
        squareColour.Value = mainMenuDDS.GetColourData("BoardSquare");
        dynamicDataSource.colourFields.Add(squareColour);
        ColourDataSourceType usedSquareColour = new ColourDataSourceType();
        usedSquareColour.Key = "BoardSquareUsed";
        usedSquareColour.Value = mainMenuDDS.GetColourData("BoardSquareUsed");
        dynamicDataSource.colourFields.Add(usedSquareColour);
        GridDataObject item = new GridDataObject();
        item.dds = dynamicDataSource;
        item.ToDoWhenFinished = delegate
        {
            // Rows without a Facebook ID, or without a created object, skip the avatar but still
            // count below.
            if (item.obj != null && !fbID.IsNullOrEmpty())
            {
                string key = fbID;
                Transform playerSprite = item.obj.Search<Transform>("img_PlayerSprite");
                if (fbImageCache.ContainsKey(key))
                {
                    playerSprite.gameObject.SetImageOnComponent("img_PlayerSprite", fbImageCache[key], false);
                    Color color = playerSprite.gameObject.GetComponent<Image>().color;
                    // The row's image is shown fully opaque only once a sprite has been applied.
                    playerSprite.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1f);
                }
                else
                {
                    // With redirect=false the Graph API returns JSON holding the picture's URL
                    // rather than the image itself. ImageRequestCoroutine reads that URL.
                    string url = "https://graph.facebook.com/" + key + "/picture?g&redirect=false&type=large";
                    Debug.Log("Getting from ID:" + url);
                    ImageRequest(url, key, playerSprite.gameObject, "img_PlayerSprite", false, delegate
                    {
                        Debug.Log("Panic");
                    });
                }
            }
            // Every row counts, with or without an fbID, so canFetch is set once all rows are built.
            playersLoaded++;
            // Completion is checked against the row count at the time the callback runs. For
            // example, with 27 rows, the 27th callback sets canFetch.
            if (playersLoaded >= grid.data.Count)
            {
                canFetch = true;
            }
        };
        grid.data.Add(item);
    }

    /// <summary>
    /// If Facebook is not initialized, this starts device authentication and rejects, so the
    /// sequence stops and the retry logic in Catch takes over.
    /// </summary>
    private IPromise FacebookInitialized()
    {
        Promise promise = new Promise(delegate(Action resolve, Action<Exception> reject)
        {
            if (FB.IsInitialized)
            {
                resolve();
            }
            else
            {
                BaaSManager.Instance.AuthenticateViaDevice();
                reject(new Exception("FB Not Initialized"));
            }
        });
        return promise.WithDefaultErrorHandling();
    }

    private IPromise FacebookLoggedIn()
    {
        Promise promise = new Promise(delegate(Action resolve, Action<Exception> reject)
        {
            if (BaaSManager.Instance.connectedToFacebook)
            {
                resolve();
            }
            else
            {
                // Only a failed login disables retries, so a refused login is not retried
                // automatically.
                BaaSManager.Instance.FacebookLogin().Then(resolve).Catch(delegate(Exception exception)
                {
                    canRetry = false;
                    reject(exception);
                });
            }
        });
        return promise.WithDefaultErrorHandling();
    }

    private void SetDefaults()
    {
        authed = false;
        connected = false;
        dataGot = false;
    }

    protected override void Update()
    {
        base.Update();
        // The Escape key, which is also the Android back button, returns to the home scene.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnHomeClick();
        }
        bannerBodger.DoBodge("bse_X2", 100f);
    }

    protected override void RegisterUIInteractions()
    {
        if (mainMenuDDS != null)
        {
            mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnGlobalClick", OnGlobalClick);
            mainMenuDDS.RegisterUIInteraction("OnFriendsClick", OnFriendsClick);
            mainMenuDDS.RegisterUIInteraction("OnPopupCloseClick", OnPopupCloseClick);
            mainMenuDDS.RegisterUIInteraction("OnPopupFacebookClick", OnPopupFacebookClick);
        }
    }

    /// <summary>
    /// Mirrors RegisterUIInteractions. MenuHandler.OnDestroy calls it.
    /// </summary>
    protected override void UnRegisterUIInteractions()
    {
        if (mainMenuDDS != null)
        {
            mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
            mainMenuDDS.UnRegisterUIInteraction("OnGlobalClick");
            mainMenuDDS.UnRegisterUIInteraction("OnFriendsClick");
            mainMenuDDS.UnRegisterUIInteraction("OnPopupCloseClick");
            mainMenuDDS.UnRegisterUIInteraction("OnPopupFacebookClick");
        }
    }

    private void OnHomeClick()
    {
        SceneLoader.Instance.LoadScene("HomeScene");
    }

    /// <summary>
    /// Re-renders the cached global lists without a network call. It is ignored while canFetch is
    /// false.
    /// </summary>
    private void OnGlobalClick()
    {
        if (canFetch)
        {
            LoadGlobalLeaderboard();
            globalButton.GetComponent<Button>().interactable = false;
            friendButton.GetComponent<Button>().interactable = true;
        }
    }

    private void OnFriendsClick()
    {
        if (canFetch)
        {
            // If friend data has never been loaded, this runs the full Facebook connect, which may
            // prompt a login. PostLoad then shows the global view, so a later click is what shows
            // friends.
            if (!FB.IsLoggedIn || !fetchedFriendInfo)
            {
                ConnectToAll();
            }
            else
            {
                LoadFriendLeaderboard();
                friendButton.GetComponent<Button>().interactable = false;
                globalButton.GetComponent<Button>().interactable = true;
            }
        }
    }

    private void OnPopupCloseClick()
    {
        Destroy(socialMessage);
    }

    private void OnPopupFacebookClick()
    {
        Destroy(socialMessage);
        // Once loading has finished, the normal friends flow handles login and loading.
        if (canFetch)
        {
            OnFriendsClick();
            return;
        }
        // Otherwise only initialization, login and score submission run. The boards are not
        // reloaded and canFetch is left unchanged.
        Promise.Sequence(new Func<IPromise>[]
        {
            FacebookInitialized,
            FacebookLoggedIn,
            SendScore
        }).Catch(delegate(Exception exception)
        {
            Debug.Log("Exception while connecting to Facebook:" + exception.Message);
            mainMenuDDS.SetData("Message", "Connection Failed");
        });
    }

    public IPromise SendScore()
    {
        Promise promise = new Promise(delegate(Action resolve, Action<Exception> reject)
        {
            // A high score of 0 or less resolves without a request, so players without a score
            // still reach the board requests.
            if (PlayerDataManager.Instance.highScore > 0)
            {
                string score = PlayerDataManager.Instance.highScore.ToString();
                Debug.Log("Posting Score To Leaderboard...");
                new LogEventRequest().SetEventKey("SUBMITSCORE").SetEventAttribute("SCORE", score).Send(delegate(LogEventResponse response)
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("Score Posted Sucessfully...");
                        resolve();
                    }
                    else
                    {
                        Debug.Log("Error Posting Score...");
                        reject(new Exception("Error posting score"));
                    }
                });
            }
            else
            {
                resolve();
            }
        });
        return promise.WithDefaultErrorHandling();
    }

    public IPromise GetLeaderBoard(List<EntryInfo> listToAddTo, bool friendsOnly, long amount)
    {
        Promise promise = new Promise(delegate(Action resolve, Action<Exception> reject)
        {
            // When friendsOnly is set, the request asks for the social (friends) board, capped at
            // amount entries.
            new LeaderboardDataRequest().SetSocial(friendsOnly).SetLeaderboardShortCode("SCORE").SetEntryCount(amount).Send(delegate(LeaderboardDataResponse response)
            {
                if (!response.HasErrors)
                {
                    Debug.Log("Found Leaderboard Data...");
                    foreach (LeaderboardDataResponse._LeaderboardData entryData in response.Data)
                    {
                        int rankNumber = (int)entryData.Rank.Value;
                        string userName = entryData.UserName;
                        string score = entryData.JSONData["SCORE"].ToString();
                        // Entries without a user name show the localized anonymous label.
                        if (userName.IsNullOrEmpty())
                        {
                            userName = StringUtil.GetLocalizedString("MNU_Anonymous");
                        }
                        string fbID = string.Empty;
                        // The Facebook ID is taken from the entry's external IDs. When it is
                        // absent the ID stays empty, and AddPlayerToList skips the avatar.
                        if (entryData.ExternalIds.ContainsKey("FB"))
                        {
                            fbID = entryData.ExternalIds.BaseData["FB"].ToString();
                        }
                        EntryInfo item = new EntryInfo(rankNumber.ToString(), userName, score, fbID);
                        listToAddTo.Add(item);
                        Debug.Log("Rank:" + rankNumber + " Name:" + userName + " \n Score:" + score);
                    }
                    resolve();
                }
                else if (response.Errors.ContainsKey("currentUser") && response.Errors.GetString("currentUser").Equals("NOTSOCIAL"))
                {
                    int ownRank = 1;
                    string playerName = BaaSManager.Instance.socialPlayerName;
                    string playerScore = PlayerDataManager.Instance.highScore.ToString();
                    string playerFbID = BaaSManager.Instance.fbID;
                    if (playerName.IsNullOrEmpty())
                    {
                        playerName = StringUtil.GetLocalizedString("MNU_You");
                    }
                    EntryInfo ownEntry = new EntryInfo(ownRank.ToString(), playerName, playerScore, playerFbID);
                    listToAddTo.Add(ownEntry);
                    Debug.Log("Rank:" + ownRank + " Name:" + playerName + " \n Score:" + playerScore);
                    resolve();
                }
                else
                {
                    Debug.Log("Error Retrieving Leaderboard Data...");
                    reject(new Exception("Error Retrieving Leaderboard Data..."));
                }
            });
        });
        return promise.WithDefaultErrorHandling();
    }

    public IPromise GetLeaderBoardAroundMe(List<EntryInfo> listToAddTo, bool friendsOnly, long globalAmount)
    {
        Promise promise = new Promise(delegate(Action resolve, Action<Exception> reject)
        {
            new AroundMeLeaderboardRequest().SetSocial(friendsOnly).SetLeaderboardShortCode("SCORE").SetEntryCount(1).Send(delegate(AroundMeLeaderboardResponse response)
            {
                if (!response.HasErrors)
                {
                    Debug.Log("Found Leaderboard Data...");
                    foreach (AroundMeLeaderboardResponse._LeaderboardData entryData in response.Data)
                    {
                        int rankNumber = (int)entryData.Rank.Value;
                        string userName = entryData.UserName;
                        string score = entryData.JSONData["SCORE"].ToString();
                        string fbID = string.Empty;
                        if (entryData.ExternalIds.ContainsKey("FB"))
                        {
                            fbID = entryData.ExternalIds.BaseData["FB"].ToString();
                        }
                        // Entries inside the top globalAmount are already in the top list and are
                        // not added again. Once the player's own entry is found there, the loop
                        // stops. For example, with the player at rank 25 and an amount of 25, a
                        // following rank-26 entry is not added.
                        if (entryData.Rank <= globalAmount)
                        {
                            if (entryData.UserId == BaaSManager.Instance.UserId)
                            {
                                break;
                            }
                        }
                        else
                        {
                            EntryInfo item = new EntryInfo(rankNumber.ToString(), userName, score, fbID);
                            listToAddTo.Add(item);
                        }
                        Debug.Log("Rank:" + rankNumber + " Name:" + userName + " \n Score:" + score);
                    }
                    resolve();
                }
                else if ((response.Errors.ContainsKey("currentUser") && response.Errors.GetString("currentUser").Equals("NOTSOCIAL")) || (response.Errors.ContainsKey("leaderboardShortCode") && response.Errors.GetString("leaderboardShortCode").Equals("NO_ENTRY")))
                {
                    resolve();
                }
                else
                {
                    Debug.Log("Error Retrieving Leaderboard Data...");
                    reject(new Exception("Error Retrieving Leaderboard Data..."));
                }
            });
        });
        return promise.WithDefaultErrorHandling();
    }

    public void ImageRequest(string url, string fbID, GameObject container, string target, bool disableContainer = false, Action failCallback = null)
    {
        // The coroutine runs on this component, so it stops if the menu's GameObject is destroyed.
        StartCoroutine(ImageRequestCoroutine(url, fbID, container, target, disableContainer, failCallback));
    }

    private IEnumerator ImageRequestCoroutine(string url, string fbID, GameObject container, string target, bool disableContainer = false, Action failCallback = null)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.Send();
            // On a request error the failure is only logged. failCallback reaches only the second
            // stage.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JsonData jsonStuff = JsonMapper.ToObject(www.downloadHandler.text);
                if (jsonStuff["data"] != null)
                {
                    JsonData data = jsonStuff["data"];
                    if (data["url"] != null)
                    {
                        string avatarUrl = data["url"].ToString();
                        // Second stage: the URL from the JSON is downloaded as the actual image.
                        SetImageToSocialAvatar(avatarUrl, fbID, container, target, disableContainer, failCallback);
                    }
                }
            }
        }
    }

    public void SetImageToSocialAvatar(string url, string fbID, GameObject container, string target, bool disableContainer = false, Action failCallback = null)
    {
        StartCoroutine(SetImageToSocialAvatarCoroutine(url, fbID, container, target, disableContainer, failCallback));
    }

    private IEnumerator SetImageToSocialAvatarCoroutine(string url, string fbID, GameObject container, string target, bool disableContainer, Action failCallback)
    {
        WWW www = new WWW(url);
        yield return www;
        // The row may have been destroyed during the download, for example by a reload. Unity's
        // null check then skips all changes to it.
        if (container)
        {
            Color color = container.GetComponent<Image>().color;
            // The image is made transparent first and made opaque again only after a valid sprite
            // is applied, so a failed avatar stays hidden.
            container.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0f);
            if (www.texture == null || www.texture.width == 0 || www.texture.height == 0)
            {
                Debug.LogError("SetImageToSocialAvatarCoroutine failed to acquire valid texture from url: " + url);
                if (failCallback != null)
                {
                    failCallback();
                }
                www.Dispose();
                yield break;
            }
            else
            {
                Debug.Log("avatar received for:" + url);
                Rect position = new Rect(0f, 0f, www.texture.width, www.texture.height);
                // The sprite covers the whole texture, with a centred pivot at 100 pixels per
                // unit.
                Sprite sprite = Sprite.Create(www.texture, position, new Vector2(0.5f, 0.5f), 100f);
                // Cached before it is applied, so rows built later with the same ID reuse it
                // without a download.
                fbImageCache[fbID] = sprite;
                container.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1f);
                container.SetImageOnComponent(target, sprite, false);
            }
        }
        www.Dispose();
        www = null;
    }
}
