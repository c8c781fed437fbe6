/*
 * Runs the coin doubler store screen, where one container shows either a buy panel or a message
 * panel. On load, SetDefaults reads ownership and resets the flags. Update then polls each frame
 * until IAP reports it is initialised. At that point, if the doubler is not owned, Update swaps in
 * the buy prefab, requests a doubler video and fills in the localised price. Purchase and video
 * callbacks set alreadyGotCoinDoubler and show a result message. Video success only raises
 * showVideoSuccess, and the next Update shows its message.
 */
using UnityEngine;

public class CoinDoublerMenu : MenuHandler {
    DynamicDataSource buyPanelSource;

    bool buyPanelLoaded;
    private bool alreadyGotCoinDoubler;
    private bool showVideoSuccess;
    /// <summary>
    /// Stays true until Update sees IAP initialised, so the buy panel is built at most once per
    /// screen load.
    /// </summary>
    bool waitingForIapToInitialise = true;

    protected override void MenuLoaded(GameObject menu) {
        base.MenuLoaded(menu);
        SetDefaults();
        SceneLoader.Instance.SceneIsReady();
    }

    void SetDefaults() {
        // When this is already true, the message panel is shown at once and Update later skips
        // building the buy panel.
        alreadyGotCoinDoubler = PlayerDataManager.Instance.OwnsCoinDoubler;

        waitingForIapToInitialise = true;
        buyPanelLoaded = false;

        if (alreadyGotCoinDoubler) {
            ShowMessage("MNU_YouAlreadyBoughtCoinDoubler", true);
        }
    }

    void SetEnableOkButton(bool enable) {
        // Runs from ShowMessage's loaded callback, so the OK button of the freshly loaded message
        // prefab exists to be found by name.
        Transform btn = GameObject.Find("btn_Ok").transform;
        btn.gameObject.SetActive(enable);
    }

    protected override void RegisterUIInteractions() {
        if (mainMenuDDS) {
            mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnBuyCoinDoublerClick", OnBuyCoinDoublerClick);
            // OK dismisses a message by returning home, so an error message does not start a new
            // purchase.
            mainMenuDDS.RegisterUIInteraction("OnOkClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnPlayAdClick", OnPlayAdClick);
        }
    }

    protected override void UnRegisterUIInteractions() {
        if (mainMenuDDS) {
            mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
            mainMenuDDS.UnRegisterUIInteraction("OnBuyCoinDoublerClick");
            mainMenuDDS.UnRegisterUIInteraction("OnOkClick");
            mainMenuDDS.UnRegisterUIInteraction("OnPlayAdClick");
        }
    }

    /// <summary>
    /// The other screens' video is the coin video, so it replaces a doubler video left unwatched.
    /// </summary>
    void OnHomeClick() {
        AdManager.Instance.RequestVideoAd(AdManager.VideoType.COINAGE);
        SceneLoader.Instance.LoadScene("HomeScene");
    }

    void OnBuyCoinDoublerClick() {
        // Once the doubler is owned, the buy button behaves like the home button.
        if (alreadyGotCoinDoubler) {
            OnHomeClick();
            return;
        }

        // A false return shows the IAP error at once; otherwise the outcome arrives later through
        // BuySucceed or BuyFail.
        bool result = IAPManager.Instance.BuyProductID(IAPManager.Instance.GetProductIdByKey("coindoubler"), BuySucceed, BuyFail);
 
        if (result == false) {
            ShowMessage("MNU_IAPError", true);
        }
    }

    void OnPlayAdClick() {
        AdManager.Instance.ShowVideoAd(VideoAdSuccessCallback, VideoAdFailCallback);
    }

    void VideoAdSuccessCallback() {
        // Only the local flag and the deferred message are set here; Update clears
        // showVideoSuccess before showing the message, so it appears once.
        alreadyGotCoinDoubler = true;
        showVideoSuccess = true;
    }

    void VideoAdFailCallback() {
        ShowMessage("MNU_CoinDoublerVideoAdFail", true);
    }

    void BuySucceed() {
        // Ownership is stored in player data, and the local flag makes further buy clicks return
        // home.
        PlayerDataManager.Instance.OwnsCoinDoubler = true;
        alreadyGotCoinDoubler = true;
        ShowMessage("MNU_CoinDoublerSuccess", true);
    }

    void BuyFail() {
        ShowMessage("MNU_IAPError", true);
    }

    void KillBuyPanelPrefab() {
        // Every child of the container is destroyed so the prefab triggered next is the only panel
        // in it.
        Transform parent = GameObject.Find("ctn_CoinDoublerBuyPanel").transform;

        foreach (Transform child in parent) {
            Destroy(child.gameObject);
        }
    }

    void ShowMessage(string message, bool showOkButton) {
        KillBuyPanelPrefab();

        // Points the CoinDoublerBuyPanel entry at the IAPMessage prefab; the trigger's callback
        // then receives the loaded panel, fills Message and sets the OK button.
        mainMenuDDS.SetData("CoinDoublerBuyPanel", mainMenuDDS.GetData<SkadiPrefab>("IAPMessage") as SkadiPrefab);
        dsp.OnTrigger(mainMenuDDS, "CoinDoublerBuyPanel", (GameObject obj) => {
            buyPanelLoaded = true;

            mainMenuDDS.SetData("Message", message);
            SetEnableOkButton(showOkButton);
        });
    }

    protected override void Update() {
        base.Update();
       
        // Escape acts like the home button.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            OnHomeClick();
        }

        if (showVideoSuccess) {
            showVideoSuccess = false;
            ShowMessage("MNU_CoinDoublerVideoAdSuccess", true);
        }

        if (dsp) {
            dsp.Update();
            
            if (waitingForIapToInitialise) { 
                if (IAPManager.Instance.IsInitialized()) {
                    waitingForIapToInitialise = false;
                    // Both the stored and the local flag are checked, so a purchase or watched
                    // video during the wait keeps its message instead of the buy panel replacing
                    // it.
                    if (!PlayerDataManager.Instance.OwnsCoinDoubler && !alreadyGotCoinDoubler) {
                        KillBuyPanelPrefab();
                        mainMenuDDS.SetData("CoinDoublerBuyPanel", mainMenuDDS.GetData<SkadiPrefab>("CDBuy") as SkadiPrefab);
                        dsp.OnTrigger(mainMenuDDS, "CoinDoublerBuyPanel", null);
                        // Loads a doubler video for OnPlayAdClick to show; leaving through
                        // OnHomeClick requests the coin video instead.
                        AdManager.Instance.RequestVideoAd(AdManager.VideoType.COINDOUBLER);

                        string price = IAPManager.Instance.GetLocalisedPriceForIapByKey("coindoubler");
                        mainMenuDDS.SetData("CoinDoublerPrice", price);
                    }
                }
            }
        }
    }
}
