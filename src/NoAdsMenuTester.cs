/*
 * Loads the no-ads menu from inspector fields and works on an Instantiate copy of the data source.
 */
using UnityEngine;

public class NoAdsMenuTester : NoAdsMenu
{
	public DataSourceDynamicProvider dspExposed;
	public DynamicDataSource dynamicDataSource;

	protected override void Start()
	{
		mainMenuDDS = Instantiate(dynamicDataSource);
		MenuLoaded(dspExposed.gameObject);
	}
}
