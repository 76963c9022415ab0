/*
 * Main menu panel: Init shows the build version from a text resource, reports the menu as opened,
 * and starts the social login sequence, which finishes Facebook auto-login before trying the game
 * service login. On its first frame it opens either level select or the main menu, depending on a
 * preference that is cleared at quit. Button callbacks route to GUIManager, and Play is gated on
 * the welcome tutorial step.
 */
using UnityEngine;
using System.Collections;

public class MainMenuPanel : GUIPanelBase
{
    public UIWidget            faceBookIcon;
    public UILabel             versionLabel;
    public ParticleSystem      logoParticles;

    private bool               facebookFinished;

    void OnEnable ()
    {
        EventManager<FacebookService.EFBServiceResults, FBResult>.AddListener("DORVERO.SERVICES_FACEBOOK_RESULT", OnFBResult);
    }

    void OnDisable ()
    {
        EventManager<FacebookService.EFBServiceResults, FBResult>.RemoveListener("DORVERO.SERVICES_FACEBOOK_RESULT", OnFBResult);
    }

    public override void Init ()
    {
        TextAsset textAsset = Resources.Load("VersionNumber") as TextAsset;
        // Expects a VersionNumber text asset in Resources; its text follows the "V " prefix.
        versionLabel.text = "V " + textAsset.text;

        StartCoroutine(ConnectToSocialServices());

        // Report panel opened
        UpsightService.Instance.ReportEvent("main_menu_opened", 1, "user_actions", "ui_flow", string.Empty);
    }

    IEnumerator Start ()
    {
        yield return null;

        // A stored 1 sends the player straight to level select; a missing key defaults to 0, which
        // opens the main menu.
        if (PlayerPrefs.GetInt("ShowLevelSelect", 0) == 1)
        {
            GUIManager.Instance.ShowLevelSelect();
        }
        else
        {
            GUIManager.Instance.ShowMainMenu();
        }
    }


    void OnApplicationQuit ()
    {
        // Delete show level key
        PlayerPrefs.DeleteKey("ShowLevelSelect");
    }
    
    protected override void OnActivate ()
    {
        // Report panel opened
        UpsightService.Instance.ReportEvent("main_menu_opened", 1, "user_actions", "ui_flow", string.Empty);
    }


    protected override void PostDeactivate ()
    {
        base.PostDeactivate();
    }
    
    protected override void UpdatePanelInfo()
    {
        base.UpdatePanelInfo();

        //Send content request
        UpsightService.Instance.SendContentRequest(UpsightService.EPlacementLocation.MAIN_MENU);
    }

    private IEnumerator ConnectToSocialServices ()
    {
        facebookFinished = false;

        // Start connection sequence
        ConnectFacebook();

        // Polls each frame until ConnectFacebook or a Facebook result event sets the flag, so the
        // game service login never overlaps a Facebook login.
        while (!facebookFinished)
        {
            yield return null;
        }

        ConnectGameService();
    }


    private void ConnectFacebook ()
    {
        // This flags whether to automatically log in if FB is connected
        if (!PlayerPrefs.HasKey("FBAutoLogin"))
        {
            // Auto-login defaults to off, so on first launch Facebook is skipped and the flag is
            // set at once.
            PlayerPrefs.SetInt("FBAutoLogin", 0);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.GetInt("FBAutoLogin") == 1)
        {
            if (!FB.IsLoggedIn)
            {
                FacebookService.Instance.LogIn();
            }
            else
            {
                facebookFinished = true;
            }
        }
        else
        {
            facebookFinished = true;
        }
    }


    private void ConnectGameService ()
    {
        // This flags whether to automatically log in to the game service
        if (!PlayerPrefs.HasKey("AutoGameServiceLogin"))
        {
            // Game service auto-login defaults to on, and the connected event is reported only the
            // first time the key is created.
            PlayerPrefs.SetInt("AutoGameServiceLogin", 1);
            PlayerPrefs.Save();

            // Send connected event.
            UpsightService.Instance.ReportEvent("google_play_connected", 1, "user_actions", "ui_flow", string.Empty);
        }

        if ((PlayerPrefs.GetInt("AutoGameServiceLogin") == 1) && (!Social.localUser.authenticated))
        {
            GameSocialService.Instance.Login();
        }
    }



    #region Button Callbacks
    public void More ()
    {
        GUIManager.Instance.ShowWebView();
    }

    public void Play ()
    {
		// Play does nothing until the WELCOME tutorial step is recorded as done.
		if (MonoSingleton<UserDataManager>.Instance.IsFTUEDone(FTUE_EVENTS.WELCOME.ToString())){
        GUIManager.Instance.ShowLevelSelect();
		}
    }


    public void Options ()
    {
        GUIManager.Instance.ShowOptions();
    }
    #endregion




    #region Subscribed events
    private void OnFBResult (FacebookService.EFBServiceResults result, FBResult resultObj)
    {
        // Any result, success or failure, ends the wait in ConnectToSocialServices.
        facebookFinished = true;
    }
    #endregion



}
