/*
 * Drives the menu screens: each Show or Hide method turns panels on and off and records the screen
 * in currentMenu. Most full-screen changes also set buttonLock until the panel's duration has
 * passed. Update reads currentMenu when Escape is pressed and calls the matching Hide or Show
 * method, after first closing any open level-select sub-panel. Store and bet overlays save the
 * screen underneath in menuToRestore and return to it on close. Store open and close can also
 * arrive as events registered while the manager is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIManager : MonoSingleton<GUIManager>
{
	/// <summary>
	/// The screens the Escape handler can route from; currentMenu holds one of them at a time.
	/// </summary>
	public enum EMenu { MAIN_MENU, MORE, OPTIONS, STORE, LEVEL_SELECT, BET, EXIT_CONFIRMATION, CREDITS }

	public MainMenuPanel mainMenuPanel;
	public LevelSelectPanel levelSelectPanel;
	public SettingsPanel settingsPanel;
	public WEBViewPanel webViewPanel;
	public GUIPanelBase playerBar;
	public StorePanel storePanel;
	public BettingPanel betPanel;
	public AlertPanel alertPanel;
	public CreditsPanel creditsPanel;

	public ConfirmationDialoguePanel confirmationPanel;

	/// <summary>
	/// True while a panel transition runs; the guarded Show and Hide methods and the Escape handler
	/// do nothing while it is set.
	/// </summary>
	public bool buttonLock;

	public EMenu currentMenu;
	/// <summary>
	/// Holds one level only, so opening store or bet over another overlay overwrites it.
	/// </summary>
	private EMenu menuToRestore;

    public override void Init()
    {
        this.currentMenu = EMenu.MAIN_MENU;
    }

    // Handles Native Back-Key Events
    void Update()
    {
        // With the lock set, Escape presses are dropped, not queued.
        if (!buttonLock)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Comprobamos si el panel de energia insuficiente esta siendo mostrado
                if(this.levelSelectPanel.notEnoghEnergyPanel.gameObject.activeSelf)
                {
                    // Level-select sub-panels take the key first, one per press, before the screen
                    // itself changes.
                    this.levelSelectPanel.notEnoghEnergyPanel.Deactivate();
                }
                // Comprobamos si el panel de informacion del nivel esta siendo mostrado
                else if(this.levelSelectPanel.levelInfoPanel.gameObject.activeSelf)
                {
                    this.levelSelectPanel.levelInfoPanel.Deactivate();
                }
                else
                {
                    // Reached only when neither level-select sub-panel is open; each case undoes
                    // the current screen.
                    switch (currentMenu)
                    {
                        // We are in main menu, so exit application
                        case EMenu.MAIN_MENU:
                            // Escape on the main menu asks before quitting rather than quitting at
                            // once.
                            ShowExitConfirmation();
                        break;

                        // We are in store menu, so go back to previous screen
                        case EMenu.STORE:
                            HideStore();
                        break;

                        // We are in Bet menu, so go back to previous screen
                        case EMenu.BET:
                            HideBetScreen();
                        break;

                        // Quit button pressed, or back from level select or options, so go back to previous screen
                        case EMenu.MORE:
                        case EMenu.OPTIONS:
                        case EMenu.LEVEL_SELECT:
                            Debug.Log("djfkldas");
                            ShowMainMenu();
                        break;

                        // We are in credits menu, so go back to previous screen
                        case EMenu.CREDITS:
                            HideCredits();
                        break;

                        // We are in exit confirmation menu, so go back to previous screen
                        case EMenu.EXIT_CONFIRMATION:
                            HideExitConfirmation();
                        break;
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so a disabled manager receives no store events.
        EventManager<StorePanel.EStoreSection>.AddListener("SNAKE.STORE_OPEN", OnStoreOpened);
        EventManager.AddListener("SNAKE.STORE_CLOSE", OnStoreClosed);
    }
    
    void OnDisable()
    {
        EventManager<StorePanel.EStoreSection>.RemoveListener("SNAKE.STORE_OPEN", OnStoreOpened);
        EventManager.RemoveListener("SNAKE.STORE_CLOSE", OnStoreClosed);
    }

	void PlayMainMenuMusic()
	{
		AudioManager.PlayMusic("Audio/Music/Main Theme", true);
	}

	void PlayLevelSelectMusic()
	{
		AudioManager.PlayMusic("Audio/Music/Menu Theme", true);
	}

	#region panel flow methods
    /// <summary>
    /// Ignored while buttonLock is set; otherwise it locks, shows the main menu, hides the other
    /// screens and unlocks after the main menu panel's duration.
    /// </summary>
    public void ShowMainMenu()
    {
        if (!buttonLock)
        {
			Debug.Log("ShowMainMenu");
            this.buttonLock = true;
            this.currentMenu = EMenu.MAIN_MENU;
            mainMenuPanel.Activate();
			playerBar.Deactivate();
			settingsPanel.Deactivate();
            storePanel.Deactivate();
			webViewPanel.Deactivate();
			StartCoroutine(UnlockAfterSeconds(mainMenuPanel.duration));
			levelSelectPanel.Deactivate();

			AudioManager.PlayMusic("Audio/Music/Main Theme", true);

            // Each call schedules its own welcome event two seconds later by method name, so
            // renaming StartFTUE breaks the delayed call.
            Invoke("StartFTUE", 2f);
		}
	}

    private void StartFTUE()
    {
        EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.WELCOME, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void StartLevelSelectFTUE()
    {
        EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.CANDY_AND_ENERGY, MessengerMode.DONT_REQUIRE_LISTENER);
    }

	/// <summary>
	/// Same pattern as ShowMainMenu, but it shows the player bar and schedules the level-select
	/// FTUE half a second later.
	/// </summary>
	public void ShowLevelSelect()
	{
		if (!buttonLock)
		{
			this.buttonLock = true;
			this.currentMenu = EMenu.LEVEL_SELECT;
			levelSelectPanel.Activate();
			mainMenuPanel.Deactivate();
			playerBar.Activate();
			settingsPanel.Deactivate();
			storePanel.Deactivate();
			webViewPanel.Deactivate();
			StartCoroutine(UnlockAfterSeconds(levelSelectPanel.duration));

			AudioManager.PlayMusic("Audio/Music/Menu Theme", true);

            // Comprobamos el FTUE
            Invoke("StartLevelSelectFTUE", 0.5f);
		}
	}

	public void ShowOptions()
	{
		if (!buttonLock) {
			this.buttonLock = true;
			this.currentMenu = EMenu.OPTIONS;
			mainMenuPanel.Deactivate();
			playerBar.Deactivate();
			settingsPanel.Activate();
			storePanel.Deactivate();
			webViewPanel.Deactivate();
			StartCoroutine(UnlockAfterSeconds(settingsPanel.duration));
		}
	}

    /// <summary>
    /// Skips the buttonLock check and does not set the lock. Example: from LEVEL_SELECT it saves
    /// LEVEL_SELECT and sets STORE, and HideStore then restores LEVEL_SELECT.
    /// </summary>
    public void ShowStore()
    {
		menuToRestore = currentMenu;
		this.currentMenu = EMenu.STORE;
		storePanel.Activate();
		StartCoroutine(UnlockAfterSeconds(settingsPanel.duration));
		// Logo particles stay hidden while the store is open; HideStore turns them back on.
		mainMenuPanel.logoParticles.gameObject.SetActive(false);
    }

    public void HideStore()
    {
        this.currentMenu = menuToRestore;
        storePanel.Deactivate();
        mainMenuPanel.logoParticles.gameObject.SetActive(true);
    }

    public void ShowBetScreen()
    {
        menuToRestore = currentMenu;
        this.currentMenu = EMenu.BET;
        betPanel.Activate();
        StartCoroutine(UnlockAfterSeconds(settingsPanel.duration));
    }

    public void HideBetScreen()
    {
        this.currentMenu = menuToRestore;
        betPanel.Deactivate();
    }

    /// <summary>
    /// Reached from the store-open event; it matches ShowStore except that the panel opens at the
    /// given section and the logo particles are left on.
    /// </summary>
    public void ShowStoreInView(StorePanel.EStoreSection storeSection)
    {
        menuToRestore = currentMenu;
        this.currentMenu = EMenu.STORE;
        storePanel.ActivateInView(storeSection);
        StartCoroutine(UnlockAfterSeconds(settingsPanel.duration));
    }

	/// <summary>
	/// Records MORE so Escape returns to the main menu, then asks the Upsight service for content
	/// for the more-screen placement.
	/// </summary>
	public void ShowWebView()
	{
		Debug.Log("Show Web View1");
		if (!buttonLock) {

			Debug.Log("Show Web View2");
			this.buttonLock 			= true;
			this.currentMenu 			= EMenu.MORE;

			mainMenuPanel.Deactivate();
			levelSelectPanel.Deactivate();
			playerBar.Deactivate();
			settingsPanel.Deactivate();
			storePanel.Deactivate();
			webViewPanel.Activate();

			StartCoroutine(UnlockAfterSeconds(webViewPanel.duration));

			// send content request
			MonoSingleton<UpsightService>.Instance.SendContentRequest(UpsightService.EPlacementLocation.MORE_SCREEN);

		}
	}

	public void ShowCredits()
	{
		if (!buttonLock) {
			this.buttonLock = true;
			this.currentMenu = EMenu.CREDITS;
			settingsPanel.Deactivate();
			creditsPanel.Activate();

			StartCoroutine(UnlockAfterSeconds(creditsPanel.duration));
		}
	}

	/// <summary>
	/// Always returns to OPTIONS, the screen ShowCredits hides.
	/// </summary>
	public void HideCredits()
	{
		if (!buttonLock) {
			// Locked while the panels animate, as every other show method does; the coroutine
			// unlocks it.
			this.buttonLock = true;
			this.currentMenu = EMenu.OPTIONS;
			settingsPanel.Activate();
			creditsPanel.Close();

			StartCoroutine(UnlockAfterSeconds(creditsPanel.duration));
		}
	}

	/// <summary>
	/// Has no lock check; accept quits the application and reject returns through
	/// HideExitConfirmation.
	/// </summary>
	public void ShowExitConfirmation()
	{
		this.currentMenu = EMenu.EXIT_CONFIRMATION;
		this.confirmationPanel.acceptDelegate 		= 	QuitGame;
		this.confirmationPanel.rejectDelegate 		= 	HideExitConfirmation;
		this.confirmationPanel.SetStringKeys("QUIT_GAME_TITLE", "QUIT_GAME_MESSAGE", "QUIT_GAME_ACCEPT", "QUIT_GAME_DECLINE");
		this.confirmationPanel.Activate();
	}

	/// <summary>
	/// Sets MAIN_MENU whatever screen was current when the dialog opened.
	/// </summary>
	public void HideExitConfirmation()
	{
		this.currentMenu 		= EMenu.MAIN_MENU;
		this.confirmationPanel.Deactivate();
	}

	/// <summary>
	/// Waits the panel duration plus a 0.1 second margin, for example 0.5 becomes 0.6 seconds, then
	/// clears buttonLock; any running copy clears it, including one started by ShowStore or
	/// ShowBetScreen.
	/// </summary>
	IEnumerator UnlockAfterSeconds (float seconds) {
		yield return new WaitForSeconds(seconds + 0.1f);
		
		this.buttonLock = false;
	}

    #endregion

	#region Language management

	/// <summary>
	/// Localize is broadcast after the switch so UI labels reread their text in the new language.
	/// </summary>
	public void switchLanguage(string languageCode)
	{
		Language.SwitchLanguage(languageCode);
		UIRoot.Broadcast("Localize");
		
	}

	#endregion

	public void QuitGame()
	{
		Application.Quit();
	}


    #region Event callbacks

    private void OnStoreOpened(StorePanel.EStoreSection storeSection)
    {
        this.ShowStoreInView(storeSection);
    }
    
    /// <summary>
    /// The store-close event runs the same restore as pressing Escape in the store.
    /// </summary>
    private void OnStoreClosed()
    {
        this.HideStore();
    }


    #endregion
}
