/*
 * Puts an inspector skin list into SkinManager in Awake, which runs before Start loads the store,
 * because skin loading reads that list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoreMenuTester : StoreMenu
{
	public SkinList skins;
	public DataSourceDynamicProvider dspExposed;
	public DynamicDataSource dynamicDataSource;
	
    public void Awake()
    {
        SkinManager.Instance.skinList = skins;
    }

	protected override void Start()
	{
		mainMenuDDS = Instantiate(dynamicDataSource);
		MenuLoaded(dspExposed.gameObject);
	}

}
