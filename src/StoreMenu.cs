/*
 * Builds the skin store. After setting the currency text, it loads each skin's store data one skin
 * at a time through two asynchronous asset loads, adds each result as a grid entry and, when the
 * last one arrives, hands the grid to the provider. When the grid's own load finishes,
 * CheckEntries turns each entry into a Use button for owned skins or a cost-gated Buy button, and
 * only after that does Update report the scene ready. Buying spends currency and runs CheckEntries
 * again; using a skin reloads the menu data and swaps it in behind a fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SelvaVikExtensions;

public class StoreMenu : MenuHandler
{
	/// <summary>
	/// Filled across the async chain one skin at a time, so grid.data[i] matches skin index i,
	/// which CheckEntries and HideCoin depend on.
	/// </summary>
	GridLayoutData grid;
	DynamicDataSource skinEntryDDS;
	/// <summary>
	/// Counts the finished entries and also serves as the index of the next skin to load.
	/// </summary>
	int createdSkinEntries = 0;
	/// <summary>
	/// Set once the entries have been checked; Update waits for it before reporting the scene
	/// ready.
	/// </summary>
	bool doneLoading = false;

    BannerBodger bannerBodger = new BannerBodger();

    protected override void MenuLoaded(GameObject menu)
	{
		base.MenuLoaded(menu);

		InitStoreMenu();
        StartSkinLoading();
	}

    /// <summary>
    /// The grid and counter are reset before the chain of LoadSkinData and SkinEntryCreated walks
    /// every skin in order.
    /// </summary>
    void StartSkinLoading()
    {
        grid = new GridLayoutData();
        createdSkinEntries = 0;
        LoadSkinData();
    }
    	
	void InitStoreMenu()
	{
		mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString() );
	}

	protected override void RegisterUIInteractions()
	{
		if (mainMenuDDS)
		{
			mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);
			mainMenuDDS.RegisterUIInteraction("OnCoinDoublerClick", OnCoinDoublerClick);
		}
	}
	
	protected override void UnRegisterUIInteractions()
	{
		if (mainMenuDDS)
		{
			mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
			mainMenuDDS.UnRegisterUIInteraction("OnCoinDoublerClick");
		}
	}
	
	protected override void Update()
	{
      
        // Readiness needs checked entries and a ready provider; sceneReady stops the call from
        // repeating every frame.
        if (doneLoading && !sceneReady && dsp && dsp.IsReady())
		{
		    SceneLoader.Instance.SceneIsReady();
            sceneReady = true;
		}
		
		if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnHomeClick();
        }
        
        bannerBodger.DoBodge("bse_X2", 100);
	}

	void OnHomeClick()
	{
        SceneLoader.Instance.LoadScene("HomeScene");
    }
    
	void LoadSkinData()
	{
		if(createdSkinEntries < SkinManager.Instance.skinList.skinList.Count)
		{
			// The index is captured for the callbacks, which pass it down to the entry they
			// create.
			int index = createdSkinEntries;
            SkadiData skinsToLoad = SkinManager.Instance.GetSkinSkadiDataByIndex(index, "Store");
			skinsToLoad.SetAssetAsync<DynamicDataSource>((o) =>
			{
				LoadSkinEntryData(index, o as DynamicDataSource);
			});
		}
	}
	
	void LoadSkinEntryData(int index, DynamicDataSource dds)
	{
		// Second stage: the skin's store source holds another SkadiData whose asset is the entry's
		// own data source.
		SkadiData skinEntryData = dds.GetData<ScriptableObject>("SkinEntryData") as SkadiData;
		skinEntryData.SetAssetAsync<DynamicDataSource>((o) =>
		{
			CreateSkinList(index, o as DynamicDataSource);
		});
	}
	
	void CreateSkinList(int index, DynamicDataSource dds)
	{
		// Each skin sets the grid's prefab, so the prefab from the last skin loaded is the one
		// kept.
		grid.prefab = dds.GetData<SkadiPrefab>("SkinEntryPrefab") as SkadiPrefab;
		CreateSkinEntry(index, dds);
	}
	
	void CreateSkinEntry(int index, DynamicDataSource dds)
	{
		GridDataObject gridData = new GridDataObject();
		gridData.dds = dds;
		grid.data.Add(gridData);

		SkinEntryCreated();
	}

	/// <summary>
	/// Pairs grid entry i with skin i. Owned skins get the Use label, a handler that selects the
	/// skin and a hidden coin. Other skins show their cost, have the buy button enabled only when
	/// affordable, and get a purchase handler only in that case.
	/// </summary>
	void CheckEntries(SelvaVik_DataField dataField = null, object gridObj = null)
	{
        for (int i = 0; i < grid.data.Count; i++)
		{
            Skin skinObject = SkinManager.Instance.GetSkinByIndex(i);

            if(SkinManager.Instance.OwnsSkin(skinObject.name))
            {
                int index = i;
                grid.data[i].dds.SetData("BuyUse", grid.data[i].dds.GetData<string>("Use") as string);
                // Unregistering first leaves exactly one handler for the name when the checks run
                // again.
                grid.data[i].dds.UnRegisterUIInteraction("OnBuyClick");
                grid.data[i].dds.RegisterUIInteraction("OnBuyClick", () => { UseSkin(index); } );
                dsp.OnRefresh(grid.data[i].dds, "BuyUse");
                   
                GameObject coinIcon = grid.data[i].obj.Search("coinIcon");

                if(coinIcon)
                {
                    coinIcon.SetActive(false);
                }
            }
            else
            {
                string costString = grid.data[i].dds.GetData<string>("Cost") as string;

                // Convert.ToInt32 returns 0 for a null string and throws for text that is not an
                // integer; in that case iCost stays -1 and is passed to CanAfford as it is.
                int iCost = -1;

                try
                {
                    iCost = System.Convert.ToInt32(costString);
                }
                catch
                {
                    Debug.LogError(__FUNCTION_._ + " cost is not a float: " + costString);
                }

                grid.data[i].dds.SetData("BuyUse", costString);

                bool canBuySkin = PlayerDataManager.Instance.CanAfford(iCost);

                GameObject dataSourceObject = grid.data[i].obj;                         

                // The spawned object may not exist yet; in that case only the label is updated.
                if (dataSourceObject != null)
                {                       
                    DataSourceDynamicProvider dataSource = dataSourceObject.GetComponent<DataSourceDynamicProvider>();
                        
                    GameObject buyButtonObject = dataSource.GetObjectWithSourceField("OnBuyClick");

                    if (buyButtonObject != null)
                    {
                        Button buyButton = buyButtonObject.GetComponent<Button>();

                        if (buyButton != null)
                        {
                            buyButton.interactable = canBuySkin;
                        }

                        if (canBuySkin)
                        {
                            // Copied on each pass so every lambda keeps its own index; iCost is
                            // declared inside the loop and is captured per pass in the same way.
                            int index = i;
                            grid.data[i].dds.UnRegisterUIInteraction("OnBuyClick");
                            grid.data[i].dds.RegisterUIInteraction("OnBuyClick", () => {PurchaseSkin(index, iCost); });
                        }
                    }                                        
                }
            }          
		}

        // When CheckEntries runs as a load-complete callback, it unsubscribes itself so it runs
        // only once for that load.
        if (dataField)
        {
            dataField.asyncLoadComplete -= CheckEntries;
        }
	}

	void PurchaseSkin(int index, int cost)
	{        
        // Nothing happens if SpendCurrency refuses. On success the currency label and all entries
        // are refreshed, so skins that can no longer be afforded are disabled.
        if (PlayerDataManager.Instance.SpendCurrency(cost))
        {
            HideCoin(index);
            SkinManager.Instance.UnlockSkinByIndex(index);
            PlayerDataManager.Instance.Save();
            mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString());
            CheckEntries();

            AnalyticsManager.Instance.SendEvent("PurchaseSkin", "skinname", SkinManager.Instance.GetSkinByIndex(index).name);
        }
    }

    void UseSkin(int index)
    {
        Debug.Log(__FUNCTION_._ + " USE pressed index: " + index);
        SkinManager.Instance.SetSkinByIndex(index);
        // LoadData passes the reloaded menu data to NewSkinLoaded.
        LoadData(NewSkinLoaded);
        PlayerDataManager.Instance.Save();
        AnalyticsManager.Instance.SendEvent("UseSkin", "skinname", SkinManager.Instance.GetSkinByIndex(index).name);
    }

    void NewSkinLoaded(DynamicDataSource dds)
    {
        // The registrations were made on the old source, so they are repeated on the new one, and
        // the existing grid and currency are copied onto it.
        mainMenuDDS = dds;

        RegisterUIInteractions();

        mainMenuDDS.SetData("Skins", grid);
        mainMenuDDS.SetData("CurrencyAmount", PlayerDataManager.Instance.currency.ToString());

        StartCoroutine(SkinTransitionIn());
    }

    void HideCoin(int index)
    {       
        GameObject coinIcon = grid.data[index].obj.Search("coinIcon");

        if (coinIcon)
        {
            coinIcon.SetActive(false);
        }
    }

    IEnumerator SkinTransitionIn()
    {
        // With a fader, the screen fades to black and the source is swapped in the out stage;
        // without one, the source is swapped at once.
        FadeSprite blackScreen = SceneLoader.Instance.GetFader();

        if (blackScreen != null)
        {
            blackScreen.gameObject.SetActive(true);
            yield return (StartCoroutine(blackScreen.FadeIn(() =>
            {
                StartCoroutine(SkinTransissionOut());
            })));
        }      
        else
        {
            dsp.SetSource(mainMenuDDS);
        }
    }

    IEnumerator SkinTransissionOut()
    {
        FadeSprite blackScreen = SceneLoader.Instance.GetFader();

        if (blackScreen != null)
        {
            dsp.SetSource(mainMenuDDS);
            // Waits one second behind the black screen after the swap before fading out.
            yield return new WaitForSeconds(1.0f);
            yield return (blackScreen.FadeOut());
        }
        else
        {
            dsp.SetSource(mainMenuDDS);
        }
    }

	void CheckEntriesDoneLoading(SelvaVik_DataField dataField = null, object gridObj = null)
	{
		CheckEntries(dataField, gridObj);
		doneLoading = true;
	}
	
	void SkinEntryCreated()
	{
		createdSkinEntries++;
        // After the last entry, the grid is published and the entries are checked when its load
        // completes; otherwise the next skin is loaded.
        if (createdSkinEntries >= SkinManager.Instance.skinList.skinList.Count)
        {
            mainMenuDDS.SetData("Skins", grid);
            dsp.SetSource(mainMenuDDS);
            dsp.NotifyCallbackOnAsyncLoadCompleteForSourceField("Skins", CheckEntriesDoneLoading);
        }
        else
        {
            LoadSkinData();
        }
	}

    void OnCoinDoublerClick()
	{
        SceneLoader.Instance.LoadScene("CoinDoublerScene");
	}
	
}
