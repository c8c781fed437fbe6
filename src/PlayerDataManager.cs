/*
 * Keeps the player's saved progress in ZPlayerPrefs, loading it in Awake and mirroring it into
 * fields: currency, high score, owned and current skin, purchase flags and a timed coin-doubler
 * end time. When the app version changes, stored data is wiped except skins, currency and high
 * score. Saves are deferred: Save only raises a flag and Update writes on the next frame, so
 * several changes in one frame cause a single write. Awake reads and sets skin state through
 * SkinManager.Instance, so that singleton must already be available.
 */
using UnityEngine;

public class PlayerDataManager : SingletonBehaviour<PlayerDataManager>
{

    const string VERSION = "VERSION";
    const string PLAYER_CURRENCY = "PLAYER_CURRENCY";
    const string PLAYER_SKINS = "PLAYER_SKINS";
    const string CURRENT_SKIN = "CURRENT_SKIN";
    const string HAS_PLAYED_ONCE = "HAS_PLAYED_ONCE";
    public const string BOUGHT_DOUBLER = "coindoubler";
    public const string BOUGHT_NOADS = "noads";
    const string HIGH_SCORE = "HIGH_SCORE";
    const string DOUBLER_END = "DOUBLER_END";
    const string SEEN_LEADERBOARD = "SEEN_LEADERBOARD";

    //outside
    public ulong highScore = 0;
    public int currency = 0;

    bool ownsNoAds = false;
    bool coinDoubler = false;
    /// <summary>
    /// Unix seconds at which the timed doubler ends; it stays 0 until a timer is started, which
    /// reads as already expired.
    /// </summary>
    double doublerClockEndTime = 0;


    public ulong gameScore;
    public bool newHighScore;
    public int currencyToEarn;

    private bool saveQueued = false;
    private bool isReady = false;


    public bool HasPlayedOnce
    {
        get
        {
            // Checks only that the key exists, not the stored value.
            return ZPlayerPrefs.HasKey(HAS_PLAYED_ONCE);
        }
        set
        {
            ZPlayerPrefs.SetInt(HAS_PLAYED_ONCE, value ? 1 : 0);
        }
    }

    public bool OwnsCoinDoubler
    {
        get
        {
            // True for a bought doubler, or while a timed one still has seconds left.
            return coinDoubler || CoinDoublerSecondsRemain() > 0;
        }
        set
        {
            ZPlayerPrefs.SetInt(BOUGHT_DOUBLER, value ? 1 : 0);
            coinDoubler = true;
        }
    }

    public bool OwnsNoAds
    {
        get
        {
            return ownsNoAds;
        }
        set
        {
            ZPlayerPrefs.SetInt(BOUGHT_NOADS, value ? 1 : 0);
            ownsNoAds = true;
        }
    }

    public bool SeenLeaderboard
    {
        get
        {
            return ZPlayerPrefs.HasKey(SEEN_LEADERBOARD);
        }
        set
        {
            // Any assignment stores a marker string; the getter only tests that the key exists.
            ZPlayerPrefs.SetString(SEEN_LEADERBOARD, "Seen");
        }
    }

    /// <summary>
    /// Stores a fixed default string when no value is given, so the key can act as a presence flag
    /// checked by HasKey.
    /// </summary>
    public void SetKey(string what, string value = "yabba dabba dooo")
    {
        ZPlayerPrefs.SetString(what, value);
    }

    public bool HasKey(string what)
    {
        return ZPlayerPrefs.HasKey(what);
    }

    public void ClearKey(string what)
    {
        ZPlayerPrefs.DeleteKey(what);
    }

    void Awake()
    {
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");

        string skins = string.Empty;

        // Data stored under another app version is cleared. Skins, currency and high score are
        // read first and written back; other keys, including purchase flags and the current skin,
        // are not restored.
        if (!ZPlayerPrefs.HasKey(VERSION) || ZPlayerPrefs.GetString(VERSION) != Application.version)
        {
            //version change...keep
            if (ZPlayerPrefs.HasKey(PLAYER_SKINS))
                skins = ZPlayerPrefs.GetString(PLAYER_SKINS);

            currency = ZPlayerPrefs.GetInt(PLAYER_CURRENCY);
            highScore = ZPlayerPrefs.GetULong(HIGH_SCORE);

            ZPlayerPrefs.DeleteAll();

            ZPlayerPrefs.SetString(VERSION, Application.version);

            if (skins.Length > 0)
                ZPlayerPrefs.SetString(PLAYER_SKINS, skins);

            ZPlayerPrefs.SetInt(PLAYER_CURRENCY, currency);
            ZPlayerPrefs.SetULong(HIGH_SCORE, highScore);
        }

        if (ZPlayerPrefs.HasKey(PLAYER_CURRENCY))
        {
            currency = ZPlayerPrefs.GetInt(PLAYER_CURRENCY);
        }

        if (ZPlayerPrefs.HasKey(HIGH_SCORE))
        {
            highScore = ZPlayerPrefs.GetULong(HIGH_SCORE);
        }

        if (ZPlayerPrefs.HasKey(PLAYER_SKINS))
        {
            // FromJsonOverwrite fills a fresh OwnedSkinsList, which then replaces SkinManager's
            // owned skins.
            string json = ZPlayerPrefs.GetString(PLAYER_SKINS);//get json
            OwnedSkinsList skins2 = new OwnedSkinsList();

            JsonUtility.FromJsonOverwrite(json, skins2);

            SkinManager.Instance.ownedSkins = skins2;
        }

        if (ZPlayerPrefs.HasKey(CURRENT_SKIN))
        {
            string skin = ZPlayerPrefs.GetString(CURRENT_SKIN); //sets current skin to skins array value

            SkinManager.Instance.SetSkin(skin);
        }

        // Purchase flags are read by key presence alone.
        if (ZPlayerPrefs.HasKey(BOUGHT_DOUBLER))
        {
            coinDoubler = true;
        }

        if (ZPlayerPrefs.HasKey(BOUGHT_NOADS))
        {
            ownsNoAds = true;
        }

        if (ZPlayerPrefs.HasKey(DOUBLER_END))
        {
            doublerClockEndTime = ZPlayerPrefs.GetDouble(DOUBLER_END);
        }

        // Queues a write, so the current values, including anything restored above, are stored on
        // the next Update.
        Save();

        isReady = true;
    }

    void Update()
    {
        if (saveQueued == true)
        {
            WriteData();
        }
    }

    public void Save()
    {
        saveQueued = true;
    }

    private void WriteData()
    {
        ZPlayerPrefs.SetInt(PLAYER_CURRENCY, currency);
        ZPlayerPrefs.SetULong(HIGH_SCORE, highScore);

        // Skins are written only when at least one is owned, so an empty list never overwrites
        // stored skins.
        if (SkinManager.Instance.ownedSkins.skins.Count > 0)
        {
            string json = JsonUtility.ToJson(SkinManager.Instance.ownedSkins);

            ZPlayerPrefs.SetString(PLAYER_SKINS, json);
        }

        ZPlayerPrefs.SetString(CURRENT_SKIN, SkinManager.Instance.currentSkin);


        ZPlayerPrefs.SetDouble(DOUBLER_END, doublerClockEndTime);

        saveQueued = false; //reset our saveQueued flag, as we have saved.
    }

    public void AddCurrency(int amount)
    {
        currency += amount;
        Save();
    }

    public bool SpendCurrency(int amount)
    {
        if (CanAfford(amount))
        {
            currency -= amount;
            Save();
            return true;
        }
        return false;
    }

    public bool CanAfford(int cost)
    {
        // An exact balance is affordable: currency 50 covers a cost of 50 but not 51.
        return (currency - cost) >= 0;
    }

    /// <summary>
    /// Deletes stored keys only; the fields keep their values, so the next Save writes currency,
    /// high score, skin and doubler time back.
    /// </summary>
    public void Reset()
    {
        ZPlayerPrefs.DeleteAll();
    }

    public bool HasSkinData()
    {
        // Returns false until Awake has finished loading.
        if (!isReady)
            return false;

        return ZPlayerPrefs.HasKey(PLAYER_SKINS);
    }

    public void StartTimedCoinDoubler(int howManySeconds)
    {
        // Replaces any running timer rather than extending it.
        doublerClockEndTime = TimeUtil.DateTimeUtcToUnixSeconds(System.DateTime.Now.AddSeconds(howManySeconds));
        Save();
    }

    public int CoinDoublerSecondsRemain()
    {
        // Whole seconds left, truncated: an end of 1000 at a current time of 940.5 gives 59, and
        // any time past the end gives 0.
        double retVal = (doublerClockEndTime - TimeUtil.DateTimeUtcToUnixSeconds(System.DateTime.Now));
        if (retVal > 0)
            return (int)retVal;
        return 0;
    }

    public void RefreshIAP()
    {
        // Only ever turns flags on, based on key presence.
        if (ZPlayerPrefs.HasKey(BOUGHT_DOUBLER))
        {
            coinDoubler = true;
        }

        if (ZPlayerPrefs.HasKey(BOUGHT_NOADS))
        {
            ownsNoAds = true;
        }
    }

}
