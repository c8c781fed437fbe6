/*
 * Drives the game-over menu: once the menu loads, it shows the last game's score, flags a new high
 * score with a sound and the high-score toggle, credits pending coins and shows them, and then
 * shows an interstitial ad. Only after that setup does it report the scene as ready. The score is
 * stored at setup for later sharing, and the buttons or the Escape key load the game or home
 * scene.
 */
using UnityEngine.UI;
using UnityEngine;

public class GameOver : MenuHandler
{
    private BannerBodger bannerBodger = new BannerBodger();

    protected override void MenuLoaded(GameObject menu)
    {
		base.MenuLoaded(menu);

        // Runs before SceneIsReady so every displayed value is set by the time the scene counts as
        // ready.
        InitGameOver();

        SceneLoader.Instance.SceneIsReady();
	}

    private void InitGameOver()
    {
        ToggleDataField hsToggle = dsp.GetDataFieldWithSourceField("HighScoreToggle") as ToggleDataField;
        hsToggle.OnAwake(mainMenuDDS, null);

        score = PlayerDataManager.Instance.gameScore;
        mainMenuDDS.SetData("Score", score.ToString());
        dsp.OnRefresh("Score");
        if (PlayerDataManager.Instance.newHighScore)
        {
            AudioManager.Instance.Play2DAudioOnSourcePool("NEW_HIGH_SCORE_POSTGAME", -1, AudioManager.MixerGroupType.Sfx, 1.0f);
            hsToggle.OnTrigger(mainMenuDDS, "HighScoreToggle", null);
            // Clearing the flag keeps a later visit to this screen from replaying the high-score
            // sound and toggle.
            PlayerDataManager.Instance.newHighScore = false;
        }

        if (PlayerDataManager.Instance.currencyToEarn > 0)
        {
            PlayerDataManager.Instance.AddCurrency(PlayerDataManager.Instance.currencyToEarn);
            mainMenuDDS.SetData("CoinsEarnedText", "+" + PlayerDataManager.Instance.currencyToEarn.ToString());
            dsp.OnTrigger(mainMenuDDS, "CoinScorePFB", null);
            // The coin prefab loads asynchronously, so its earned-coins text is refreshed in
            // CoinScoreLoaded once loading completes.
            dsp.NotifyCallbackOnAsyncLoadCompleteForSourceField("CoinScorePFB", CoinScoreLoaded);
        }
        mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString());

        AdManager.Instance.ShowInterstitial();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnHomeClick();
        }

        bannerBodger.DoBodge("bse_X2", 100.0f);
    }

    public void CoinScoreLoaded(SelvaVik_DataField dataField, object obj = null)
    {
        dsp.OnRefresh(mainMenuDDS, "CoinsEarnedText");
        // Unsubscribing makes the refresh run once per load.
        dataField.asyncLoadComplete -= CoinScoreLoaded;
    }

    protected override void RegisterUIInteractions()
    {
        // Unity's object truth test is false when no data source is assigned, which skips
        // registration.
        if(mainMenuDDS)
        {
            mainMenuDDS.RegisterUIInteraction("OnRestartClick", OnRestartClick);
            mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnShareClick", OnShareClick);
        }
    }

    protected override void UnRegisterUIInteractions()
    {
        if (mainMenuDDS)
        {
            mainMenuDDS.UnRegisterUIInteraction("OnRestartClick");
            mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
            mainMenuDDS.UnRegisterUIInteraction("OnShareClick");
        }
    }

    private void OnRestartClick()
    {
        SceneLoader.Instance.LoadScene("GamescreenScene");
    }

    private void OnHomeClick()
    {
        SceneLoader.Instance.LoadScene("HomeScene");
    }

    private void OnShareClick()
    {
        // Shares the score stored during setup as a query parameter.
        Facebook.Unity.FB.ShareLink(new System.Uri("http://www.scoregame.example/?score=" + score.ToString()), string.Empty, string.Empty);
    }

    private ulong score;
}
