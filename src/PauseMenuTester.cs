/*
 * Loads the pause menu straight from inspector fields, then shows it again, because MenuLoaded
 * hides it.
 */
using UnityEngine;

public class PauseMenuTester : PauseMenu
{
	public DataSourceDynamicProvider dspExposed;
	public DynamicDataSource dynamicDataSource;

	protected override void Start()
	{
		mainMenuDDS = dynamicDataSource;
		MenuLoaded(dspExposed.gameObject);
        mainMenu.gameObject.SetActive(true);
    }
}
