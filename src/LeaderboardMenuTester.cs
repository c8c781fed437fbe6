/*
 * Runs the leaderboard menu on an inspector-assigned provider and data source, skipping skin
 * loading.
 */
using UnityEngine;

public class LeaderboardMenuTester : LeaderboardMenu
{
    public DataSourceDynamicProvider dspExposed;

    public DynamicDataSource dynamicDataSource;

    protected override void Start()
    {
        // A copy is used, so the menu's changes do not touch the assigned asset.
        mainMenuDDS = Instantiate(dynamicDataSource);
        MenuLoaded(dspExposed.gameObject);
    }
}
