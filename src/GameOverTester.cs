/*
 * Clones the assigned data source and calls MenuLoaded directly, running game-over setup without
 * normal menu loading.
 */
using UnityEngine;

public class GameOverTester : GameOver
{
    public DataSourceDynamicProvider dspExposed;
    public DynamicDataSource dynamicDataSource;

    protected override void Start()
    {
        mainMenuDDS = Instantiate<DynamicDataSource>(dynamicDataSource);
        MenuLoaded(dspExposed.gameObject);
    }
}
