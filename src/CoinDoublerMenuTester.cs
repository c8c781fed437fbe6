using UnityEngine;

public class CoinDoublerMenuTester : CoinDoublerMenu {
    public DataSourceDynamicProvider dspExposed;
    public DynamicDataSource dynamicDataSource;

    /// <summary>
    /// The scene-loading path is bypassed here.
    /// </summary>
    protected override void Start() {
        // this is done to get the DDS to catch the data that would normally be set from a scene coming up.
        // Thus these values don't have to be declared on the menu.
        mainMenuDDS = Instantiate(dynamicDataSource);

        // MenuLoaded is called directly with the Inspector-assigned provider's object.
        MenuLoaded(dspExposed.gameObject);
    }
}
