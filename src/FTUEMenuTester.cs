using UnityEngine;

public class FTUEMenuTester : FTUEMenu {
    public DataSourceDynamicProvider dspExposed;
    public DynamicDataSource dynamicDataSource;

    /// <summary>
    /// Same standalone setup as the coin doubler tester, applied to the tutorial menu.
    /// </summary>
    protected override void Start() {
        // this is done to get the DDS to catch the data that would normally be set from a scene coming up.
        // Thus these values don't have to be declared on the menu.
        mainMenuDDS = Instantiate(dynamicDataSource);

        MenuLoaded(dspExposed.gameObject);
    }
}
