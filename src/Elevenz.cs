/*
 * Sets an inspector-assigned data source as the main menu source, then loads the menu from the
 * exposed provider's object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Elevenz : GamescreenOverlord
    {
        public DataSourceDynamicProvider dspExposed;
        public DynamicDataSource dynamicDataSource;
        
        protected override void Start()
        {
            mainMenuDDS = dynamicDataSource;
            MenuLoaded(dspExposed.gameObject);
        }
        
    }
