using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Singleton store listener for Unity IAP. It loads product definitions asynchronously, initializes
/// purchasing with them and routes purchase results to the callbacks from the latest BuyProductID
/// call.
/// </summary>
public class IAPManager : SingletonBehaviour<IAPManager>, IStoreListener
{

    // monobehaviour loads in system, and populates buyables data using skadi's SetAssetAsync. once this returns, we call "initializepurchasing" to set up iap setup, which then trigies onInitialized. the objects are created from here, and the constructor happens as buyable is created within the unityiap library itself.

    private static IStoreController m_StoreController;

    /// <summary>
    /// The store references are static, so they outlive this instance. Start skips loading when the
    /// controller is already set, and IsInitialized requires both references.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Only the latest BuyProductID's callbacks are kept, and nothing clears them after use.
    /// ProcessPurchase invokes successCB for every processed purchase, restores included.
    /// </summary>
    private System.Action successCB;
    private System.Action failCB;

    public SkadiData buyableData;
    public IapDefData iapDef;
    
    private bool restoringPurchases = false;
    public bool RestoringPurchases
    {
        get => restoringPurchases;
        set => restoringPurchases = value;
    }
    /// <summary>
    /// Set in ProcessPurchase and cleared on the next Update.
    /// </summary>
    private bool goToNoAdsScreenNextUpdate;

    void Start()
    {         
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // we load the buyables, assign to initializepurchasing so that it calls itself again with the buyables assigned
            
            buyableData.SetAssetAsync<IapDefData>(o => { InitializePurchasing(o); });
            
        }        
    }

    public void InitializePurchasing(IapDefData data)
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are already initialized
            return;
        }

        iapDef = data;
        
        // Each buyable is registered with the store under its product id and type.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var purchase in iapDef.buyables)
        {
            builder.AddProduct(purchase.productId, purchase.productType);
        }
        
        // Kick off the asynchronous initialization.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void Update()
    {
        // do scene change here, on update, because we manually message this from the iap subsystem
        if(goToNoAdsScreenNextUpdate)
        {
            goToNoAdsScreenNextUpdate = false;
            AdManager.Instance.KillBanner();
            SceneLoader.Instance.LoadScene("NoAdsScene");
        }
    }

    #region Buying

    /// <summary>
    /// Returns true only when a purchase was started; the outcome arrives later in ProcessPurchase
    /// or OnPurchaseFailed. The callbacks are stored even when it returns false.
    /// </summary>
    public bool BuyProductID(string productId, System.Action SuccessCallback = null, System.Action FailCallback = null)
    {
        
        successCB = SuccessCallback;
        failCB = FailCallback;

        if (IsInitialized())
        {
            // ... look up the product and purchase it.
            var product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
                return true;
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

            }
        }
        // Otherwise ...
        else
        {
            // ... report the product look-up failure situation  
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }

        return false;
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            // ... report the product look-up failure situation  
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring only runs on Apple platforms. Elsewhere it logs and leaves RestoringPurchases
        // unset.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            
            // Stays set until a matching product goes through ProcessPurchase. That first match
            // clears it and queues the no-ads scene.
            RestoringPurchases = true;

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                                            
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
                
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    //iterate through the buyable objectss and returns the string bla
    public string GetProductIdByKey(string key)
    {
        // Returns the first buyable whose prefsKey matches, or null after a warning.
        for (int i = 0; i < iapDef.buyables.Length; i++)
        {
            if (iapDef.buyables[i].prefsKey == key) return iapDef.buyables[i].productId;
        }
        
        Debug.LogWarning("Key not found: " + key);
        return null;
    }

    public string GetLocalisedPriceForIapByKey(string key)
    {
        if (!IsInitialized())
        {
            Debug.LogWarning("IAP not initialised yet - metadata doesn't exist");
            // Before initialization, callers get a displayable string instead of store metadata.
            return "ERROR";
        }

        string productId = GetProductIdByKey(key);
        return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Marks the matching buyable owned under its prefs key and refreshes IAP state. It always
    /// returns Complete, so the store does not redeliver this purchase. An unmatched product still
    /// triggers the success callback and analytics.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // can verify purchase result , its a validation thing. because we pass through the keystore, we can do validation against apple/google's apis with receipt data

        bool productFound = false;

        // A consumable product has been purchased by this user.
        foreach (var buyable in iapDef.buyables)
        {
            if (String.Equals(args.purchasedProduct.definition.id, buyable.productId))
            {
                PlayerDataManager.Instance.SetKey(buyable.prefsKey, "yabba dabba dooo");
                PlayerDataManager.Instance.RefreshIAP();
                productFound = true;

                // If we're restoring purchases, load the no ads screen on the next update
                if (RestoringPurchases)
                {
                    RestoringPurchases = false;
                    goToNoAdsScreenNextUpdate = true;
                }
                break;
            }
        }

        if (successCB != null) successCB.Invoke();

        // The decimal store price is converted to float for analytics.
        AnalyticsManager.Instance.SendPurchase(Convert.ToSingle(args.purchasedProduct.metadata.localizedPrice), args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.definition.id);

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        if (failCB != null) failCB.Invoke();
    }

    #endregion
}
