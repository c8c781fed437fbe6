/*
 * Runs an in-game pause overlay that starts hidden and is opened by Show and closed by Hide from
 * outside. Play and restart find the running GamescreenOverlord and call its resume or restart
 * before hiding. Home stops the ambient track and loads the home scene. The sound button repeats
 * the options screen's mute toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaVikExtensions;

public class PauseMenu : MenuHandler
{
	/// <summary>
	/// Set at the end of MenuLoaded; until then the short-circuit in IsPaused returns false without
	/// reading mainMenu.
	/// </summary>
	bool isReady;

	public GameObject Menu
    {
	    get { return mainMenu; }
    }
	
	public bool IsPaused
    {
        get { return isReady && mainMenu.gameObject.activeSelf; }
    }
	
	protected override void MenuLoaded(GameObject menu) 
	{
		base.MenuLoaded(menu);
		// Hidden straight after loading so play starts unpaused; only Show makes it visible.
		mainMenu.gameObject.SetActive(false);
        SetDefaults();
	    isReady = true;
    }

    void SetDefaults()
    {
        bool isMuted = AudioManager.Instance.Muted;

        if (isMuted)
        {
            mainMenuDDS.SetData("SoundIcon", mainMenuDDS.GetData<SkadiSprite>("SoundIconOff") as SkadiSprite);
        }
        else
        {
            mainMenuDDS.SetData("SoundIcon", mainMenuDDS.GetData<SkadiSprite>("SoundIconOn") as SkadiSprite);
        }

        dsp.OnRefresh(mainMenuDDS);
    }

    protected override void RegisterUIInteractions()
    {
        if (mainMenuDDS)
        {
            mainMenuDDS.RegisterUIInteraction("OnPlayClick", OnPlayClick);
            mainMenuDDS.RegisterUIInteraction("OnHomeClick", OnHomeClick);
            mainMenuDDS.RegisterUIInteraction("OnRestartClick", OnRestartClick);                     
            mainMenuDDS.RegisterUIInteraction("OnSoundClick", OnSoundClick);
        }
    }

    protected override void UnRegisterUIInteractions()
    {
        if (mainMenuDDS)
        {          
            mainMenuDDS.UnRegisterUIInteraction("OnPlayClick");
            mainMenuDDS.UnRegisterUIInteraction("OnHomeClick");
            mainMenuDDS.UnRegisterUIInteraction("OnRestartClick");                   
            mainMenuDDS.UnRegisterUIInteraction("OnSoundClick");
        }
    }

    protected override void Update() 
	{
        base.Update();
		
		// Escape only counts while the overlay is open, so pressing it during play does nothing
		// here.
		if(IsPaused && Input.GetKeyUp(KeyCode.Escape))
		{
            OnHomeClick();
		}
    }

    void OnPlayClick()
    {
        GamescreenOverlord goscreen = FindObjectOfType<GamescreenOverlord>();
        // If no GamescreenOverlord is found, the overlay stays open and the game is not resumed.
        if(goscreen != null)
        {
            goscreen.ResumeGameFromPause();
            Hide();
        }
    }
	
	void OnHomeClick()
	{
        AudioManager.Instance.StopAmbientTrack();
        SceneLoader.Instance.LoadScene("HomeScene");
	}

    void OnRestartClick()
    {
        GamescreenOverlord goscreen = FindObjectOfType<GamescreenOverlord>();
        if (goscreen != null)
        {
            goscreen.RestartGame();
            Hide();
        }
    }

    public void Show()
	{
        // Ambient music is paused, and the menu is moved to the front before it is activated.
        AudioManager.Instance.PauseAmbientMusic();
        UIUtils.MoveToFront(Menu);
        Menu.gameObject.SetActive(true);
    }

    public void Hide()
	{
		Menu.gameObject.SetActive(false);
	}

    void OnSoundClick()
    {
        // Same toggle as the options screen: the icon is set for the new state and refreshed
        // before audio is muted or unmuted.
        bool isMuted = AudioManager.Instance.Muted;

        if (isMuted)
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
}
