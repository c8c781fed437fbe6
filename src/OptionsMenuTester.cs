/*
 * Loads the options menu from inspector fields and works on an Instantiate copy of the data
 * source.
 */
using UnityEngine;

public class OptionsMenuTester : OptionsMenu
{
	public DataSourceDynamicProvider dspExposed;
	public DynamicDataSource dynamicDataSource;

	protected override void Start()
	{
		mainMenuDDS = Instantiate(dynamicDataSource);
		MenuLoaded(dspExposed.gameObject);
	}
}
