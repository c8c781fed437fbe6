/*
 * Drives the home menu screen. On load it writes high score, currency and reward text into
 * mainMenuDDS, starts the ambient track if nothing is playing, requests a banner and calls
 * dsp.OnRefresh. Each frame it looks up scene objects by name until found, then refreshes the
 * doubler countdown, the video button's interactability and a one-shot loot animation. Button
 * interaction names are bound to scene loads, a rate link, or a rewarded video whose success
 * callback sets a flag that the next Update consumes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

using UnityEngine.Purchasing;

public class HomeMenu : MenuHandler
{
    private GameObject btnBuyCoinDoubler;
    private GameObject videoAdButton;
    private GameObject lootShooter;
    /// <summary>
    /// Set by the video success callback and cleared by Update right after the animation starts, so
    /// each reward plays it once.
    /// </summary>
    private bool triggerLootShoot;

    //Bodge fix to allow us to get the button position below the banner
    private BannerBodger bannerBodger = new BannerBodger();

    protected override void MenuLoaded(GameObject menu)
    {
        base.MenuLoaded(menu);

        InitHomeMenu();
    }

    void InitHomeMenu()
    {
        ulong highScore = PlayerDataManager.Instance.highScore;
        mainMenuDDS.SetData("Score", highScore.ToString());
        mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString());
        mainMenuDDS.SetData("DoublerStatus", string.Empty);
        mainMenuDDS.SetData("AdRewardAmount", "+15");
        
        
        if(!AudioManager.Instance.IsBGPlaying())
        {
            AudioManager.Instance.PlayAmbientTrack( "AMBIENT_MENU" );
        }

        AdManager.Instance.RequestBanner();

        //rank fetch might take a while....probably start it going.
        dsp.OnRefresh();
	}

    protected override void Update()
    {
        base.Update();

        bool quit = Input.GetKeyUp(KeyCode.Escape);

        if(quit)
            Application.Quit();


        // GameObject.Find runs every frame until the button exists; the frame that finds it skips
        // the status update, which begins on the next frame.
        if( btnBuyCoinDoubler == null)
        {
            btnBuyCoinDoubler = GameObject.Find("btn_BuyCoinDoubler");
        }
        else
        {
            bool bought = PlayerDataManager.Instance.OwnsCoinDoubler;
            btnBuyCoinDoubler.SetActive(bought == false);
            if(bought)
            {
                int ttlSeconds = PlayerDataManager.Instance.CoinDoublerSecondsRemain();
                if(ttlSeconds > 0)
                {
                    // For 125 seconds remaining, mins is 2 and secs is 5, and the "00" format
                    // makes the label "x2 2:05".
                    int mins = ttlSeconds / 60;
                    int secs = ttlSeconds % 60;

                    mainMenuDDS.SetData("DoublerStatus", "x2 " + mins + ":" + secs.ToString("00") );
                }
                else
                {
                    // Owned with no seconds left shows a fixed label without a timer.
                    mainMenuDDS.SetData("DoublerStatus", "x2s" );
                }
            }
            else
            {
                mainMenuDDS.SetData("DoublerStatus", string.Empty);
            }
        }

        //videoAdButton permanently active just wait for the video to be available before allowing interaction
        if(videoAdButton == null)
        {
            // The found row object must carry a Button component, because GetComponent<Button> is
            // read from it every frame and its result is used without a null check.
            videoAdButton = GameObject.Find("hlg_Buttons_Row02");
        }
        else
        {
            bool videoAvail = AdManager.Instance.VideoIsAvailable;
            var button = videoAdButton.GetComponent<Button>();

            // The button stays visible and only turns clickable while a video is available.
            button.interactable = videoAvail;
        }

        bannerBodger.DoBodge( "bse_X2", 100.0f );

        //loot shooter for the rewarded ad going to the coin panel.
        if(lootShooter == null)
        {
            lootShooter = GameObject.Find("diamond animation");
            // Hidden as soon as it is found so it appears only when a reward triggers it.
            if(lootShooter != null)
            {
                lootShooter.SetActive( false );
            }
        }
        else
        {
            // A trigger raised before the object is found stays pending until a later frame finds
            // it.
            if( triggerLootShoot )
            {
                lootShooter.SetActive(true);
                Animation anim = lootShooter.GetComponentInChildren<Animation>();
                // Assumes an Animation component in the children holding a clip named
                // "diamondshooter".
                anim.Play("diamondshooter");

                triggerLootShoot = false;

            }
        }

    }
    
	protected override void RegisterUIInteractions() 
	{
        if (mainMenuDDS)
        {
            mainMenuDDS.RegisterUIInteraction("OnPlayClick", OnPlayClick);
            mainMenuDDS.RegisterUIInteraction("OnOptionsClick", OnOptionsClick);
            mainMenuDDS.RegisterUIInteraction("OnStoreClick", OnStoreClick);
            mainMenuDDS.RegisterUIInteraction("OnCoinDoublerClick", OnCoinDoublerClick);
            mainMenuDDS.RegisterUIInteraction("OnLeaderboardClick", OnLeaderboardClick);
            mainMenuDDS.RegisterUIInteraction("OnRemoveAdsClick", OnRemoveAdsClick);
            mainMenuDDS.RegisterUIInteraction("OnCoinsForVideoClick", OnCoinsForVideoClick);
            mainMenuDDS.RegisterUIInteraction("OnRateUsClick", OnRateUsClick);
        }
    }

    /// <summary>
    /// The names must match the ones registered above so every handler is removed.
    /// </summary>
    protected override void UnRegisterUIInteractions() 
	{
        if (mainMenuDDS)
        {
            mainMenuDDS.UnRegisterUIInteraction( "OnPlayClick" );
            mainMenuDDS.UnRegisterUIInteraction( "OnOptionsClick" );
            mainMenuDDS.UnRegisterUIInteraction( "OnStoreClick" );
            mainMenuDDS.UnRegisterUIInteraction( "OnCoinDoublerClick" );
            mainMenuDDS.UnRegisterUIInteraction( "OnLeaderboardClick" );
            mainMenuDDS.UnRegisterUIInteraction( "OnRemoveAdsClick" );
            mainMenuDDS.UnRegisterUIInteraction( "OnCoinsForVideoClick" );
            mainMenuDDS.UnRegisterUIInteraction("OnRateUsClick");
        }
    }
	
	#region INTERACTION HANDLER

	void OnPlayClick()
	{
        SceneLoader.Instance.LoadScene("GamescreenScene");	
	}

	void OnOptionsClick()
	{
        SceneLoader.Instance.LoadScene("OptionsScene");	
	}

    void OnStoreClick()
    {
        SceneLoader.Instance.LoadScene("StoreScene");	
    }

    void OnCoinDoublerClick()
    {
        SceneLoader.Instance.LoadScene("CoinDoublerScene");	
    }

    void OnLeaderboardClick()
    {
        SceneLoader.Instance.LoadScene("LeaderboardScene");	
    }

    void OnRemoveAdsClick()
    {
        SceneLoader.Instance.LoadScene("NoAdsScene");	
    }

    void OnCoinsForVideoClick()
    {
        // Only the success callback touches the currency label and the animation flag; the fail
        // callback does nothing.
        AdManager.Instance.ShowVideoAd(VideoAdSuccessCallback, VideoAdFailCallback);
    }

    void OnRateUsClick()
    {
        Application.OpenURL(ClientServerConfig.singleton.rateUrl);
    }
    
    void VideoAdSuccessCallback()
    {
        // Re-reads currency from PlayerDataManager so the label shows the balance at the time the
        // callback runs.
        mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString());

        triggerLootShoot = true;
    }

    void VideoAdFailCallback()
    {
    }

    #endregion
}
