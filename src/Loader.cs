/*
 * Runs the loading scene: it fades in, then asynchronously loads the level named by the
 * LevelToLoad preference while holding back activation. For non-menu levels it may first offer a
 * rewarded video. proceedToNextLevel stays false until that flow ends, whether by skipping,
 * rejecting, an unavailable ad, or dismissing the reward alert. Once loading reaches 0.9 and the
 * flag is set, the camera fades out and the scene is activated.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour
{

    public UIProgressBar progressBar;
    public GUIPanelBase  loadingPanel;

    public AdConfirmationDialoguePanel confirmationDialoguePanel;
    public AdAlertPanel candyEarnedPanel;

    

    // Set once the next level may be activated
    public bool proceedToNextLevel = false;


    private void Awake ()
    {
        // Wired in Awake so the dialogue's buttons call back into this loader before
        // LoadLevelAsync can activate the panel.
        confirmationDialoguePanel.acceptDelegate = AcceptAdConfirmation;
        confirmationDialoguePanel.rejectDelegate = RejectAdConfirmation;
    }


    void OnEnable ()
    {
        // Subscribed only while enabled; OnDisable removes the same handler so a disabled loader
        // receives no ad results.
        EventManager<AdColonyService.EAdColonyResult>.AddListener("DORVERO.SERVICES_ADCOLONY_RESULT", OnAdColonyResult);
    }


    void OnDisable ()
    {
        EventManager<AdColonyService.EAdColonyResult>.RemoveListener("DORVERO.SERVICES_ADCOLONY_RESULT", OnAdColonyResult);
    }


    private IEnumerator Start ()
    {
        progressBar.value = 0f;

        // Turn on fade
        Camera.main.gameObject.SendMessage("SetFade", 1);
        Camera.main.gameObject.SendMessage("FadeIn", 1);
        
        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(LoadLevelAsync(PlayerPrefs.GetString("LevelToLoad")));
    }



    private IEnumerator LoadLevelAsync(string levelName)
    {
        float loadProgress = 0f;
        proceedToNextLevel = false;

        AsyncOperation status = Application.LoadLevelAsync(levelName);
        // With activation held, Unity stops progress at 0.9 and never reports isDone, which is why
        // the loop below breaks at 0.9.
        status.allowSceneActivation = false;

        yield return new WaitForSeconds(1f);

        if (PlayerPrefs.GetString("LevelToLoad") != "MainMenu")
        {
            // The configured value acts as a probability: 0.25 offers the ad on about a quarter of
            // non-menu loads.
            if (Random.Range(0f, 1f) <= ConfigurationManager.Instance.GetFloat("adcolonyLoaderAdPercentage"))
            {
                Debug.Log("should show ad confirmation");

                if (AdColonyService.Instance.IsV4VCAvailable())
                {
                    confirmationDialoguePanel.SetStrings(Language.Get("ADCOLONY_AD_CONFIRMATION_TITLE"),
                                                      string.Format(Language.Get("ADCOLONY_AD_CONFIRMATION_BODY"), AdColonyService.Instance.GetV4VCAmount()),
                                                      string.Format(Language.Get("ADCOLONY_AD_ACCEPT"), AdColonyService.Instance.GetV4VCAmount()),
                                                      Language.Get("ADCOLONY_AD_REJECT"));

                    // The flag stays false here; it is set later only through the dialogue and ad
                    // result callbacks.
                    confirmationDialoguePanel.Activate();
                }
                else
                {
                    // Report Ad unavailable
                    UpsightService.Instance.ReportEvent("ad_unavailable", 1, "ads", "adcolony", string.Empty);

                    proceedToNextLevel = true;
                }
            }
            else
            {
                UpsightService.Instance.ReportEvent("ad_chance_skipped", 1, "ads", "adcolony", string.Empty);
                proceedToNextLevel = true;
            }
        }
        else
        {
            proceedToNextLevel = true;
        }


        // Wait until Unity's asynchronous level load is fininished
        while (!status.isDone)
        {
            loadProgress = status.progress;

            // Rescales to the held range: a progress of 0.45 shows as 0.5, and 0.9 shows as a full
            // bar.
            progressBar.value = loadProgress / 0.9f;
            
            if (loadProgress >= 0.9f)
            {
                break;
            }
            
            yield return null;
        }

        // Loading may finish long before the ad flow does, so the scene waits here for the flag.
        while (proceedToNextLevel == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // Fade out
        Camera.main.gameObject.SendMessage("FadeOut", 0.5f);

        // Released only after the fade out has been requested; yielding status then waits until
        // the switch completes.
        status.allowSceneActivation = true;

        yield return status;
    }



    private void OnAdColonyResult (AdColonyService.EAdColonyResult result)
    {
        Debug.Log("Video Result: " + result.ToString());

        // Resumes on every result, matching the PauseMusic call made when the ad was accepted.
        AudioManager.ResumeMusic();

        if (result == AdColonyService.EAdColonyResult.SUCCESS)
        {
            // Report ad success
            UpsightService.Instance.ReportEvent("ad_played", 1, "ads", "adcolony", string.Empty);

            candyEarnedPanel.SetStrings(Language.Get("ADCOLONY_CANDY_EARNED_TITLE"),
                                            string.Format(Language.Get("ADCOLONY_CANDY_EARNED_BODY"), AdColonyService.Instance.GetV4VCAmount()), 
                                            Language.Get("ADCOLONY_CANDY_EARNED_OK"));
            
            // Report candy earned shown
            UpsightService.Instance.ReportEvent("ad_candy_earned_shown", 1, "user_actions", "ui_flow", "alerts");
            candyEarnedPanel.Activate();
        }
        else if (result == AdColonyService.EAdColonyResult.VIDEO_UNAVAILABLE)
        {
            // Report Ad unavailable
            UpsightService.Instance.ReportEvent("ad_unavailable", 1, "ads", "adcolony", string.Empty);
            StartCoroutine(WaitBeforeProceeding());
        }
    }


    private void OnIntersitialDismissed ()
    {
        Debug.Log("Chartboost ad dismissed");
        proceedToNextLevel = true;
    }


    #region Ads button callbacks
    public void AcceptAdConfirmation ()
    {
        // Report acceptance
        UpsightService.Instance.ReportEvent("adcolony_ad_accept", 1, "user_actions", "ui_flow", "prompts");

        confirmationDialoguePanel.Deactivate();
        AudioManager.PauseMusic();
        // Waits 0.2 seconds after the dialogue is closed before requesting the video.
        StartCoroutine(WaitBeforeShowingAd());
    }


    public void RejectAdConfirmation ()
    {
        // Report dismissal
        UpsightService.Instance.ReportEvent("adcolony_ad_cancel", 1, "user_actions", "ui_flow", "prompts");

        confirmationDialoguePanel.Deactivate();
        StartCoroutine(WaitBeforeProceeding());
    }


    IEnumerator WaitBeforeShowingAd ()
    {
        yield return new WaitForSeconds(0.2f);
        AdColonyService.Instance.ShowV4VCAd();
    }


    public void DismissCandyEarned ()
    {
        candyEarnedPanel.Deactivate();
        // Closing the reward alert is how the success path reaches proceedToNextLevel, after a
        // one-second delay.
        StartCoroutine(WaitBeforeProceeding());
    }



    IEnumerator WaitBeforeProceeding ()
    {
        Debug.Log("Waiting to proceed");
        yield return new WaitForSeconds(1f);
        proceedToNextLevel = true;
        Debug.Log("Proceeding now");
    }
    #endregion


}
