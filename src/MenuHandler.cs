/*
 * Base setup for data-driven menus. Start asks SkinManager for the skin data under dataID and
 * loads its DynamicDataSource asynchronously. A copy of it is handed to DataLoaded, which stores
 * it in mainMenuDDS and creates the "menu" prefab. MenuLoaded then binds the new object's provider
 * to that source and registers UI interactions. Update reports scene readiness once the provider
 * is ready, and OnDestroy unregisters the interactions and destroys the menu.
 */
using System;
using UnityEngine;

public class MenuHandler : MonoBehaviour
{
    public string dataID;

    protected DataSourceDynamicProvider dsp;

    protected GameObject mainMenu;

    protected bool sceneReady;

    [ReadOnly]
    public DynamicDataSource mainMenuDDS;

    protected virtual void Start()
    {
        LoadData(DataLoaded);
    }

    protected virtual void OnDestroy()
    {
        UnRegisterUIInteractions();
        Destroy(mainMenu);
    }

    protected virtual void LoadMenu()
    {
        SkadiPrefab data = mainMenuDDS.GetData<SkadiPrefab>("menu") as SkadiPrefab;
        if (data != null)
        {
            UIUtils.CreateUI(data, MenuLoaded);
        }
    }

    protected virtual void MenuLoaded(GameObject menu)
    {
        mainMenu = menu;
        dsp = mainMenu.GetComponent<DataSourceDynamicProvider>();
        dsp.SetSource(mainMenuDDS);
        RegisterUIInteractions();
    }

    protected virtual void LoadData(Action<DynamicDataSource> uponCreation = null)
    {
        SkadiData skinSkadiData = SkinManager.Instance.GetSkinSkadiData(dataID);
        // Without skin data nothing loads and the callback never runs.
        if (skinSkadiData)
        {
            skinSkadiData.SetAssetAsync<DynamicDataSource>(delegate(DynamicDataSource o)
            {
                DynamicDataSource arg = Instantiate(o);
                if (uponCreation != null)
                {
                    uponCreation(arg);
                }
            });
        }
    }

    protected virtual void DataLoaded(DynamicDataSource dds)
    {
        mainMenuDDS = dds;
        LoadMenu();
    }

    protected virtual void RegisterUIInteractions()
    {
    }

    protected virtual void UnRegisterUIInteractions()
    {
    }

    protected virtual void Update()
    {
        // The flag limits this to a single call once the provider reports ready.
        if (!sceneReady && dsp && dsp.IsReady())
        {
            SceneLoader.Instance.SceneIsReady();
            sceneReady = true;
        }
    }
}
