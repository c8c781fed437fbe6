/*
 * Runs the options screen. It shows the sound icon that matches the current mute state, toggles
 * mute, and routes the home, help, social link and purchase restore buttons by name through the
 * main data source. Registration and unregistration list the same six names, so a new button must
 * be added to both.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaVikExtensions;

public class OptionsMenu : MenuHandler {
	
	bool killedPurchaseRestoreButton = false;

	protected override void MenuLoaded(GameObject menu) 
	{
		base.MenuLoaded(menu);
		SetDefaults();
        SceneLoader.Instance.SceneIsReady();
	}

	void SetDefaults()
	{
        // The icon shows the audio state at load time; later changes come only through
        // OnSoundClick.
        bool isMuted = AudioManager.Instance.Muted;

        if (isMuted)
        {
            mainMenuDDS.SetData("SoundIcon", mainMenuDDS.GetData<SkadiSprite>("SoundIconOff") as SkadiSprite);
        }
        else
        {
            mainMenuDDS.SetData("SoundIcon", mainMenuDDS.GetData<SkadiSprite>("SoundIconOn") as SkadiSprite);
        }

		// The refresh pushes the chosen sprite to the UI that has already been built.
		dsp.OnRefresh(mainMenuDDS);
	}

	protected override void Update () 
	{
		base.Update();

        // Escape, which is also the Android back key, returns home.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnHomeClick();
        }
	}

	protected override void RegisterUIInteractions()
	{
	   if(mainMenuDDS)
	   {
            // Each name here must match a UI interaction name in the data source; OnHomeClick is
            // also used by the Escape key.
            mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);		
            mainMenuDDS.RegisterUIInteraction("OnSoundClick", OnSoundClick);
            mainMenuDDS.RegisterUIInteraction("OnHelpClick", OnHelpClick);
            mainMenuDDS.RegisterUIInteraction("OnFacebookClick", OnFacebookClick);
            mainMenuDDS.RegisterUIInteraction("OnTwitterClick", OnTwitterClick);
            mainMenuDDS.RegisterUIInteraction("OnPurchaseRestoreClick", OnPurchaseRestoreClick);
	   }
	}
		
	protected override void UnRegisterUIInteractions()
	{
	   if(mainMenuDDS)
	   {
            mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
            mainMenuDDS.UnRegisterUIInteraction("OnSoundClick");
            mainMenuDDS.UnRegisterUIInteraction("OnHelpClick");
            mainMenuDDS.UnRegisterUIInteraction("OnFacebookClick");
            mainMenuDDS.UnRegisterUIInteraction("OnTwitterClick");
            mainMenuDDS.UnRegisterUIInteraction("OnPurchaseRestoreClick");
	   }
	}
	
	void OnHomeClick()
	{
        SceneLoader.Instance.LoadScene("HomeScene");
	}

    void OnHelpClick()
    {
        SceneLoader.Instance.LoadScene("FTUEScene");
    }

    /// <summary>
    /// Application.OpenURL hands the page to the system to open outside the game.
    /// </summary>
    void OnFacebookClick()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage/");
    }

    void OnTwitterClick()
    {
        Application.OpenURL("https://twitter.com/ExampleGamePage");
    }
         
    /// <summary>
    /// The icon is switched to the new state and refreshed before the audio call, so a muted start
    /// ends unmuted with the On icon, and an unmuted start ends the other way round.
    /// </summary>
    void OnSoundClick()
    {
        bool isMuted = AudioManager.Instance.Muted;

        if(isMuted)
        {
            mainMenuDDS.SetData("SoundIcon", mainMenuDDS.GetData<SkadiSprite>("SoundIconOn") as SkadiSprite);
            dsp.OnRefresh();
            AudioManager.Instance.UnmuteAudio(true);
        }
        else
        {
            mainMenuDDS.SetData("SoundIcon", mainMenuDDS.GetData<SkadiSprite>("SoundIconOff") as SkadiSprite);
            dsp.OnRefresh();        
            AudioManager.Instance.MuteAudio(true);          
        }
    }

    void OnPurchaseRestoreClick()
    {
        IAPManager.Instance.RestorePurchases();
    }
}
