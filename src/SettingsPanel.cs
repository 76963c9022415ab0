/*
 * Drives a settings screen whose toggles mirror PlayerPrefs keys. Init seeds each toggle's start
 * state from those keys, UpdatePanelInfo copies the same keys into the toggle values, and the
 * toggle handlers write the keys back and save. The Facebook and game-service login handlers also
 * log in or out through singleton services and show alert panels. Reset actions go through
 * confirmation dialogues, and the accept and reject callbacks are set on each call. A Facebook
 * result listener is registered only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingsPanel : GUIPanelBase
{
    public UIToggle musicToggle;
    public UIToggle sfxToggle;
    public UIToggle fbLoginToggle;
    public UIToggle gameServiceToggle;
    public UIToggle hiDefeffects;

    public UILabel languageLabel;
    public UILabel currentLanguageLabel;

    public UIPanel resetConfirmationPanel;

    public CreditsPanel creditsPanel;

    public AlertPanel gameServicesAlertPanel;
    public AlertPanel facebookLogoutPanel;
    public AlertPanel gameServiceLogoutPanel;
    public AlertPanel settingsChangeAlertPanel;

    public ConfirmationDialoguePanel settingsConfirmationDialogue;

    public LanguageSelectPanel languageSelectPanel;

    public GUIPanelBase linkDevicesPanel;

	public CheatsPanel cheatsPanel;
    public List<GameObject> cheatObjects;


    public bool buttonLock  = false;

    /// <summary>
    /// Paired with OnDisable so the listener is attached only while this panel is enabled and is
    /// never left behind after it is disabled.
    /// </summary>
    private void OnEnable()
    {
        EventManager<FacebookService.EFBServiceResults, FBResult>.AddListener("DORVERO.SERVICES_FACEBOOK_RESULT", OnFacebookResult);
    }

    private void OnDisable()
    {
        EventManager<FacebookService.EFBServiceResults, FBResult>.RemoveListener("DORVERO.SERVICES_FACEBOOK_RESULT", OnFacebookResult);
    }
	
    public override void Init()
    {
        // Assumes the toggle has at least three children and that the second and third carry
        // UISprites, with the on and off images at child indices 1 and 2.
        gameServiceToggle.transform.GetChild(1).GetComponent<UISprite>().spriteName = "google-on";
        gameServiceToggle.transform.GetChild(2).GetComponent<UISprite>().spriteName = "google-off";

        // These three alerts keep fixed text; settingsChangeAlertPanel is left unset here because
        // ShowSettingsChangeAlertPanel sets its keys on each call.
        facebookLogoutPanel.SetStringKeys("SETTINGS_FB_AUTOLOGIN_OFF_ALERT_TITLE", "SETTINGS_FB_AUTOLOGIN_OFF_ALERT_MESSAGE", "MISC_BUTTON_SELECTION_OK");
        gameServicesAlertPanel.SetStringKeys("SETTINGS_GOOGLE_GAME_SERVICES_ALERT_TITLE", "SETTINGS_GOOGLE_GAME_SERVICES_ALERT_MESSAGE", "MISC_BUTTON_SELECTION_OK");
        gameServiceLogoutPanel.SetStringKeys("SETTINGS_GPG_AUTOLOGIN_OFF_ALERT_TITLE", "SETTINGS_GPG_AUTOLOGIN_OFF_ALERT_MESSAGE", "MISC_BUTTON_SELECTION_OK");

        // Runs before "Quality" is read below, so the effects toggle sees whatever this call
        // leaves stored.
        GraphicsQualityManager.SetQualityBasedOnDevice();

        // Only the exact string "High" turns the toggle on; a missing key reads as an empty string
        // and starts the toggle off.
        hiDefeffects.startsActive = PlayerPrefs.GetString("Quality") == "High";
        // A volume counts as on only when it is exactly 1.0. A missing key defaults to 1.0 and
        // shows as on, while a stored 0.5 would show as off. SetMusicVolume and SetSFXVolume store
        // only 1 or 0.
        musicToggle.startsActive = PlayerPrefs.GetFloat("MusicVolume", 1.0f) == 1.0f;
        sfxToggle.startsActive = PlayerPrefs.GetFloat("SfxVolume", 1.0f) == 1.0f;
        // GetInt defaults to 0, so with no stored key both auto-login toggles start off.
        fbLoginToggle.startsActive = PlayerPrefs.GetInt("FBAutoLogin") == 1;
        gameServiceToggle.startsActive = PlayerPrefs.GetInt("AutoGameServiceLogin") == 1;
		
        foreach (GameObject c in cheatObjects)
        {
            c.SetActive(false);
        }
    }

    protected override void UpdatePanelInfo()
    {
        UpdateCurrentLanguageLabel();

        // Repeats the Init reads, but assigns value rather than startsActive, so the toggles pick
        // up preferences changed since Init, for example after ResetProgress.
        musicToggle.value = PlayerPrefs.GetFloat("MusicVolume", 1.0f) == 1.0f;
        sfxToggle.value = PlayerPrefs.GetFloat("SfxVolume", 1.0f) == 1.0f;
        
        Debug.Log("UpdatePanelInfo fbToggle: "+fbLoginToggle.value);     

        fbLoginToggle.value = PlayerPrefs.GetInt("FBAutoLogin") == 1;
        gameServiceToggle.value = PlayerPrefs.GetInt("AutoGameServiceLogin") == 1;
    }

    protected override void OnActivate()
    {
        MonoSingleton<UpsightService>.Instance.ReportEvent("settings_opened", 1, "user_actions", "ui_flow", string.Empty);
    }

    public void Localize()
    {
        currentLanguageLabel.text = Language.Get("SETTINGS_LANGUAGE_" + Language.CurrentLanguage().ToString());
        languageLabel.GetComponentInChildren<UILabel>().text = string.Format(Language.Get("SETTINGS_LANGUAGE"));
    }

    public void SetMusicVolume(bool isActive)
    {
        // Maps the toggle state to full volume or silence, the two values that the checks against
        // 1.0 in Init and UpdatePanelInfo expect.
        if (isActive)
            MonoSingleton<AudioManager>.Instance.SetMusicVolume(1);
        else
            MonoSingleton<AudioManager>.Instance.SetMusicVolume(0);
    }

    public void SetSFXVolume(bool isActive)
    {
        if (isActive)
            MonoSingleton<AudioManager>.Instance.SetSFXVolume(1);
        else
            MonoSingleton<AudioManager>.Instance.SetSFXVolume(0);
    }

    public void ShowResetProgressConfirmationDialogue()
    {
        // Both GUIPanelBase and ResetConfirmationPanel must be on the same object as
        // resetConfirmationPanel. The panel is activated first and then asked to show its
        // dialogue.
        resetConfirmationPanel.GetComponent<GUIPanelBase>().Activate();
        resetConfirmationPanel.GetComponent<ResetConfirmationPanel>().ShowResettingDialogue();
    }

    public void HideConfirmationDialogue()
    {
        // Hides the object directly instead of calling a panel Deactivate method.
        resetConfirmationPanel.gameObject.SetActive(false);
    }

    public void ShowResetTutorialConfirmationDialogue()
    {
        // Accepting runs ResetTutorial, which closes this same dialogue itself; rejecting just
        // closes it.
        ShowSettingsChangeConfirmation("SETTINGS_RESET_TUTORIAL_TITLE", "SETTINGS_RESET_TUTORIAL_CONFIRMATION", "MISC_BUTTON_SELECTION_YES", "MISC_BUTTON_SELECTION_NO", ResetTutorial, HideSettingsChangeConfirmation);
    }

    public void ResetProgress()
    {
        MonoSingleton<UpsightService>.Instance.ReportEvent("reset_progress_accept", 1, "user_actions", "ui_flow", "prompts");
        MonoSingleton<UserDataManager>.Instance.ResetProgress();
        // Refreshes the toggles from PlayerPrefs after the reset.
        UpdatePanelInfo();
    }

    public void AskResetTutorial()
    {
        ShowResetTutorialConfirmationDialogue();
    }

    public void ResetTutorial()
    {
        MonoSingleton<UpsightService>.Instance.ReportEvent("reset_tutorial_accept", 1, "user_actions", "ui_flow", "prompts");
        MonoSingleton<UserDataManager>.Instance.ResetFTUE();
        // The confirmation is closed before the result alert opens, so the two dialogues are never
        // shown together.
        HideSettingsChangeConfirmation();
        ShowSettingsChangeAlertPanel("SETTINGS_RESET_TUTORIAL_TITLE", "SETTINGS_RESET_TUTORIAL_MESSAGE", "MISC_BUTTON_SELECTION_OK");
    }

    public void CancelResetProgress()
    {
        MonoSingleton<UpsightService>.Instance.ReportEvent("reset_progress_cancel", 1, "user_actions", "ui_flow", "prompts");
        HideConfirmationDialogue();
    }

    public void ViewStoryAgain()
    {
    }

    public void ShowGameServicesAlert()
    {
        gameServicesAlertPanel.Activate();
    }

    public void ShowFBLogoutAlert()
    {
        facebookLogoutPanel.Activate();
        MonoSingleton<UpsightService>.Instance.ReportEvent("facebook_autologin_off_shown", 1, "user_actions", "ui_flow", "alerts");
    }

    public void ShowCredits()
    {
        creditsPanel.Activate();
    }

    public void ShowGameServiceLogout()
    {
        gameServiceLogoutPanel.Activate();
        MonoSingleton<UpsightService>.Instance.ReportEvent("googleplay_autologin_off_shown", 1, "user_actions", "ui_flow", "alerts");
    }


    public void ShowLanguageSelection()
    {
        languageSelectPanel.Activate();
    }

    public void UpdateCurrentLanguageLabel()
    {
        currentLanguageLabel.text = Language.Get("SETTINGS_LANGUAGE_" + Language.CurrentLanguage().ToString());
    }

    public void SetFacebookLogin(bool active)
    {
        Debug.Log("Set facebook login: "+active);
        if (active)
        {
            // Acts only when the stored value differs from the requested one, so a repeated true
            // does nothing more than the save at the end.
            if (PlayerPrefs.GetInt("FBAutoLogin") == 0)
            {
                PlayerPrefs.SetInt("FBAutoLogin", 1);
                // Logs in, and reports the connection, only when the SDK is initialized and no
                // session exists. Otherwise only the preference changes.
                if (FB.IsInitialized && !FB.IsLoggedIn)
                {
                    MonoSingleton<FacebookService>.Instance.LogIn();
                    MonoSingleton<UpsightService>.Instance.ReportEvent("facebook_connected", 1, "user_actions", "ui_flow", string.Empty);
                }
            }
        }
        else
        {
            // Turning auto-login off does not log out of Facebook; it reports -1 only when a
            // session is active.
            if (PlayerPrefs.GetInt("FBAutoLogin") != 0)
            {
                PlayerPrefs.SetInt("FBAutoLogin", 0);
                if (FB.IsInitialized && FB.IsLoggedIn)
                {
                    MonoSingleton<UpsightService>.Instance.ReportEvent("facebook_connected", -1, "user_actions", "ui_flow", string.Empty);
                }

                // The alert appears only while the options menu is current, so a change made while
                // another menu is current stores the preference without showing it.
                if (MonoSingleton<GUIManager>.Instance.currentMenu == GUIManager.EMenu.OPTIONS)
                {
                    Debug.Log("Activated fb logout panel");
                    ShowFBLogoutAlert();
                }
            }
        }

        PlayerPrefs.Save();
    }

    public void SetGameServiceLogin(bool active)
    {
        // Unlike SetFacebookLogin, there is no check against the stored value, so every call
        // writes the preference and reports the event.
        if (active)
        {
            PlayerPrefs.SetInt("AutoGameServiceLogin", 1);
            MonoSingleton<UpsightService>.Instance.ReportEvent("google_play_connected", 1, "user_actions", "ui_flow", string.Empty);
            if (!MonoSingleton<GameSocialService>.Instance.IsAuthenticated())
            {
                MonoSingleton<GameSocialService>.Instance.Login();
            }
        }
        else
        {
            PlayerPrefs.SetInt("AutoGameServiceLogin", 0);
            MonoSingleton<UpsightService>.Instance.ReportEvent("google_play_connected", -1, "user_actions", "ui_flow", string.Empty);
            if (MonoSingleton<GameSocialService>.Instance.IsAuthenticated())
            {
                MonoSingleton<GameSocialService>.Instance.Logout();
            }

            // Shown on every call with false, whether or not a session was logged out.
            ShowGameServiceLogout();
        }

        PlayerPrefs.Save();
    }

    public void ShowCheatsPanel()
    {
    }

    public void ShowLinkDevicesPanel()
    {
        linkDevicesPanel.Activate();
    }

    public void SaveToServer()
    {
        MonoSingleton<UserDataManager>.Instance.SaveToServer();
    }

    public void LoadFromServer()
    {
        MonoSingleton<UserDataManager>.Instance.LoadFromServer();
    }

    public void OnEffectsChanged()
    {
        // Reads the toggle's own value instead of taking a parameter, so the toggle must already
        // hold its new state when this runs.
        if (hiDefeffects.value)
        {
            PlayerPrefs.SetString("Quality", "High");
        }
        else
        {
            PlayerPrefs.SetString("Quality", "Low");
        }
        PlayerPrefs.Save();
    }

    public void ShowSettingsChangeAlertPanel(string titleKey, string messageKey, string okKey)
    {
        settingsChangeAlertPanel.SetStringKeys(titleKey, messageKey, okKey);
        settingsChangeAlertPanel.Activate();
    }

    public void HideSettingsChangeAlertPanel()
    {
        settingsChangeAlertPanel.Deactivate();
    }

    public void ShowSettingsChangeConfirmation(string titleKey, string messageKey, string yesKey, string noKey, SimpleDelegate acceptDelegate = null, SimpleDelegate rejectDelegate = null)
    {
        settingsConfirmationDialogue.SetStringKeys(titleKey, messageKey, yesKey, noKey);
        // Both delegates are assigned on every call, and they default to null, so callbacks from
        // an earlier confirmation never carry over.
        settingsConfirmationDialogue.acceptDelegate = acceptDelegate;
        settingsConfirmationDialogue.rejectDelegate = rejectDelegate;
        settingsConfirmationDialogue.Activate();
    }

    public void HideSettingsChangeConfirmation()
    {
        settingsConfirmationDialogue.Deactivate();
    }


    //--Helpers

    IEnumerator UnlockAfterSeconds(float seconds)
    {
        // Clears buttonLock once the given number of seconds has passed. It only takes effect if
        // started with StartCoroutine.
        yield return new WaitForSeconds(seconds);
        buttonLock = false;
    }

    void OnFacebookResult(FacebookService.EFBServiceResults result, FBResult resultObj)
    {
        // Only a cancelled result is handled; any other result leaves the preference alone.
        if (result == FacebookService.EFBServiceResults.CANCELLED)
        {
            // The preference is written before the toggle changes. If the toggle's change callback
            // runs SetFacebookLogin(false), it finds 0 already stored and does nothing beyond
            // saving.
            PlayerPrefs.SetInt("FBAutoLogin", 0);
            PlayerPrefs.Save();
            fbLoginToggle.startsActive = false;
            fbLoginToggle.value = false;
        }
    }

}
