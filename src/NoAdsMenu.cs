/*
 * Runs the no-ads purchase screen. Loading reads ownership and shows an already-bought message to
 * owners. Update then waits for the purchase manager to initialise and, only for a non-owner,
 * fills the buy panel with the buy prefab and the localised price. The buy, success and failure
 * paths all go through ShowMessage, which empties the panel container and puts a message prefab in
 * its place. The alreadyGotNoAds flag is shared by these paths and controls both the buy button
 * and the panel swap.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaVikExtensions;

public class NoAdsMenu : MenuHandler
{
    DynamicDataSource buyPanelSource;
    bool buyPanelLoaded = false;
    bool alreadyGotNoAds = false;
    bool killedPurchaseRestoreButton = false;
    bool waitingForIapToInitialise = true;

    protected override void MenuLoaded(GameObject menu)
    {
        base.MenuLoaded(menu);
        SetDefaults();
        SceneLoader.Instance.SceneIsReady();
        sceneReady = true;
    }
   
    void SetDefaults()
    {
        alreadyGotNoAds = PlayerDataManager.Instance.OwnsNoAds;
        // Reset on each load so that Update checks initialisation again and builds the buy panel
        // once for this visit.
        waitingForIapToInitialise = true;
        buyPanelLoaded = false;
        
        if (alreadyGotNoAds)
        {
            ShowMessage( "MNU_YouAlreadyBoughtNoAds", true);
        }

        IAPManager.Instance.RestoringPurchases = false;
    }

    void SetEnableOkButton(bool enable)
    {      
        // GameObject.Find only finds active objects, so this needs the message prefab's OK button
        // to exist already; ShowMessage calls it from the trigger callback for that reason.
        Transform okButton = GameObject.Find("btn_Ok").transform;
        okButton.gameObject.SetActive(enable);
    }
    
    protected override void RegisterUIInteractions()
    {
        if (mainMenuDDS)
        {
            mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnBuyClick", OnBuyClick);
            // OK dismisses a message by returning home, so an error message does not start a new
            // purchase.
            mainMenuDDS.RegisterUIInteraction("OnOkClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnPurchaseRestoreClick", OnPurchaseRestoreClick);
        }
    }

    protected override void UnRegisterUIInteractions()
    {
        if (mainMenuDDS)
        {
            mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
            mainMenuDDS.UnRegisterUIInteraction("OnBuyClick");
            mainMenuDDS.UnRegisterUIInteraction("OnOkClick");
            mainMenuDDS.UnRegisterUIInteraction("OnPurchaseRestoreClick");
        }
    }

    void OnHomeClick()
    {
        SceneLoader.Instance.LoadScene("HomeScene");
    }
    
    void OnBuyClick()
    {
        // An owner who presses buy is sent home and is not charged again.
        if (alreadyGotNoAds)
        {
            SceneLoader.Instance.LoadScene("HomeScene");
        }
        else
        {
            // A false return shows the error at once; otherwise the result arrives later through
            // the BuySucceed or BuyFail callback.
            bool buySuccess = IAPManager.Instance.BuyProductID(
                        IAPManager.Instance.GetProductIdByKey("noads"),
                        BuySucceed,
                        BuyFail);

            if (!buySuccess)
            {
                ShowMessage("MNU_IAPError", true);
                return;
            }
        }
    }

    void OnPurchaseRestoreClick()
    {
        IAPManager.Instance.RestorePurchases();
    }

    void BuySucceed()
    {
        // Ownership is stored in player data as well as in the local flag, so Update's later check
        // also skips building the buy panel.
        PlayerDataManager.Instance.OwnsNoAds = true;
        alreadyGotNoAds = true;
        AdManager.Instance.KillBanner();

        ShowMessage("MNU_NoAdsSuccess", true);
    }

    void BuyFail()
    {
        ShowMessage("MNU_IAPError", true);
    }

    void KillBuyPanelPrefab()
    {
        Transform buyPanelContainer = GameObject.Find("ctn_NoAdsBuyPanel").transform;

        foreach (Transform childTransform in buyPanelContainer)
        {
            Destroy(childTransform.gameObject);
        }
    }

    void ShowMessage(string message, bool showOkButton)
    {  
        // The panel is cleared first so the message prefab replaces the buy panel instead of
        // stacking on it.
        KillBuyPanelPrefab();
        mainMenuDDS.SetData("NoAdsBuyPanel", mainMenuDDS.GetData<SkadiPrefab>("IAPMessage") as SkadiPrefab);
        // The message text and the OK button's visibility are set only in this callback, after the
        // prefab has been spawned.
        dsp.OnTrigger(mainMenuDDS, "NoAdsBuyPanel", (obj) =>
        {
            buyPanelLoaded = true;
            mainMenuDDS.SetData("Message", message);
            SetEnableOkButton(showOkButton);
        });
    }

    protected override void Update()
    {
        base.Update();

        // Escape, which Unity also reports for the Android back key, returns home.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnHomeClick();
        }

        if (dsp)
        {
            dsp.Update();

            // Polled every frame until the purchase manager is ready; the flag is cleared first so
            // the panel is built only once per load.
            if (waitingForIapToInitialise && IAPManager.Instance.IsInitialized())
            {
                waitingForIapToInitialise = false;

                // Both the saved ownership and the local flag are checked, so a purchase made
                // earlier in this visit keeps the already-bought message on screen.
                if(!PlayerDataManager.Instance.OwnsNoAds && !alreadyGotNoAds)
                {
                    KillBuyPanelPrefab();
                    mainMenuDDS.SetData("NoAdsBuyPanel", mainMenuDDS.GetData<SkadiPrefab>("NoAdsBuy") as SkadiPrefab);
                    dsp.OnTrigger(mainMenuDDS, "NoAdsBuyPanel", null);

                    // The price is read only here, after initialisation has been confirmed.
                    string priceString = IAPManager.Instance.GetLocalisedPriceForIapByKey("noads");
                    mainMenuDDS.SetData("NoAdsPrice", priceString);
                }
            }
        }
    }
}
