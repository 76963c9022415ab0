/*
 * Slides a social panel in and out and shares to Facebook, SMS or Twitter, reporting each share
 * through UpsightService. In MainMenu, or when the level was not won, a game message is shared;
 * otherwise a score message carries the total score and localized level name. Facebook sharing
 * asks for login when needed and sets shareToFB, so OnFBLogin shares once login succeeds. A wall
 * post whose response carries an id adds 250 currency.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Social slider. Shares the game or the score and reports the share events to Upsight.
/// </summary>
public class SocialSlider : MonoBehaviour
{
	public UISprite arrow;
	
	/// <summary>
	/// One table is reused for every tween and cleared before each one.
	/// </summary>
	private Hashtable itweenOptions = new Hashtable();
	
	private bool movedOut;
	/// <summary>
	/// Set when a Facebook login is requested, so a later successful login shares.
	/// </summary>
	private bool shareToFB;

    void OnEnable()
    {
        EventManager<FacebookService.EFBServiceResults, FBResult>.AddListener("DORVERO.SERVICES_FACEBOOK_RESULT", this.OnFBLogin);
    }

    void OnDisable()
    {	
		EventManager<FacebookService.EFBServiceResults, FBResult>.RemoveListener("DORVERO.SERVICES_FACEBOOK_RESULT", this.OnFBLogin);
    }

	/// <summary>
	/// Toggles the panel; moving out also starts the screenshot coroutine.
	/// </summary>
	public void Animate()
	{
		if(movedOut)
			AnimateIn();
		else
		{
			StartCoroutine(TakeScreenshot());
			AnimateOut();
		}
	}
	
	public void ShareFacebook()
	{
		if(FB.IsLoggedIn)
			this.ShareInWall();
		else
		{
			EventManager.Broadcast("DORVERO.SERVICES_FACEBOOK_LOGIN");
			this.shareToFB = true;
		}
	}
	
	private void ShareInWall()
	{
		if(Application.loadedLevelName == "MainMenu" || !MonoSingleton<GameManager>.Instance.IsLevelWon())
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("facebook_game_shared", 1, "social", "facebook", string.Empty);
			MonoSingleton<FacebookService>.Instance.Share(string.Empty, "http://www.share-site.example/", Language.Get("GAME_SHARE_FACEBOOK_NAME"), Language.Get("GAME_SHARE_FACEBOOK_CAPTION"), Language.Get("GAME_SHARE_FACEBOOK_DESCRIPTION"), OnShareInWallCompleted);
		}
		else
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("facebook_score_shared", 1, "social", "facebook", string.Empty);
			MonoSingleton<FacebookService>.Instance.Share(string.Empty, "http://www.share-site.example/", Language.Get("SCORE_SHARE_FACEBOOK_LINK_NAME"), Language.Get("SCORE_SHARE_FACEBOOK_LINK_CAPTION"), string.Format(Language.Get("SCORE_SHARE_FACEBOOK_LINK_DESCRIPTION"), MonoSingleton<GameManager>.Instance.GetTotalScore(), Language.Get(GameManager.waveManager.gameplayData.levelData.levelNameKey)), OnShareInWallCompleted);
		}
	}
	
	public void ShareSMS()
	{
		if(Application.loadedLevelName == "MainMenu" || !MonoSingleton<GameManager>.Instance.IsLevelWon())
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("sms_game_shared", 1, "social", "sms", string.Empty);
			MonoSingleton<SMSService>.Instance.Share(Language.Get("GAME_SHARE_SMS"));
		}
		else
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("sms_score_shared", 1, "social", "sms", string.Empty);
			MonoSingleton<SMSService>.Instance.Share(string.Format(Language.Get("SCORE_SHARE_SMS_MESSAGE"), MonoSingleton<GameManager>.Instance.GetTotalScore(), Language.Get(GameManager.waveManager.gameplayData.levelData.levelNameKey)));
		}
	}
	
	public void ShareTwitter()
	{
		if(Application.loadedLevelName == "MainMenu" || !MonoSingleton<GameManager>.Instance.IsLevelWon())
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("twitter_game_shared", 1, "social", "twitter", string.Empty);
			MonoSingleton<TwitterService>.Instance.Share(Language.Get("GAME_SHARE_TWITTER"));
		}
		else
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("twitter_score_shared", 1, "social", "twitter", string.Empty);
			MonoSingleton<TwitterService>.Instance.Share(string.Format(Language.Get("SCORE_SHARE_TWITTER_MESSAGE"), MonoSingleton<GameManager>.Instance.GetTotalScore(), Language.Get(GameManager.waveManager.gameplayData.levelData.levelNameKey)));
		}
	}

	private void AnimateOut()
	{
		itweenOptions.Clear();
		// Moves the panel to local y 675 over 1 s and flips the arrow with a y scale of -1;
		// AnimateIn returns to 125 and 1. ignoretimescale keeps the tweens running when time scale
		// is zero.
		itweenOptions.Add("y", 675f);
		itweenOptions.Add("islocal", true);
		itweenOptions.Add("time", 1f);
		itweenOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		itweenOptions.Add("ignoretimescale", true);
		iTween.MoveTo(gameObject, itweenOptions);

		itweenOptions.Clear();
		itweenOptions.Add("y", -1f);
		itweenOptions.Add("time", 0.5f);
		itweenOptions.Add("easetype", iTween.EaseType.linear);
		itweenOptions.Add("ignoretimescale", true);
		iTween.ScaleTo(arrow.gameObject, itweenOptions);

		this.movedOut = true;
	}
	
	private void AnimateIn()
	{
		itweenOptions.Clear();
		itweenOptions.Add("y", 125f);
		itweenOptions.Add("islocal", true);
		itweenOptions.Add("time", 1f);
		itweenOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		itweenOptions.Add("ignoretimescale", true);
		iTween.MoveTo(gameObject, itweenOptions);

		itweenOptions.Clear();
		itweenOptions.Add("y", 1f);
		itweenOptions.Add("time", 0.5f);
		itweenOptions.Add("easetype", iTween.EaseType.linear);
		itweenOptions.Add("ignoretimescale", true);
		iTween.ScaleTo(arrow.gameObject, itweenOptions);

		this.movedOut = false;
	}

	private void OnFBLogin(FacebookService.EFBServiceResults result, FBResult resultObj)
	{
		switch (result)
		{
			case FacebookService.EFBServiceResults.SUCCESS: 			
				Debug.Log("login successful");
				if(shareToFB)
					this.ShareInWall();
				break;
			case FacebookService.EFBServiceResults.CANCELLED: 
				// A cancelled login stores FBAutoLogin as 0 in PlayerPrefs.
				PlayerPrefs.SetInt("FBAutoLogin",0);
				Debug.Log("login cancelled");
				break;
			case FacebookService.EFBServiceResults.ERROR: 
                Debug.Log("login failed: "+resultObj.Error);
				break;
		}
	}
	
	private void OnShareInWallCompleted(FBResult result)
    {
		// Errors are only logged; no currency is given.
		if(result.Error != null)
			Debug.Log("There was an error when sharing to FB: "+result.Error);
		else
		{
			// this is the part of the result that can tell you whether or not it's successful
			if(result.Text.Contains("{\"id\":\""))
			{
				Debug.Log("Post was successful");
				// The reward of 250 currency is given for each post detected as successful.
				MonoSingleton<StoreService>.Instance.AddCurrency(250);	
			}
			else
			{
				Debug.Log("Postwas not successful");
			}
		}
    }

	public void ShowAchievements()
	{
		MonoSingleton<GameSocialService>.Instance.ShowAchievements();
	}
	
	public void ShowLeaderboards()
	{
		MonoSingleton<GameSocialService>.Instance.ShowLeaderboards();
	}
	
	private IEnumerator TakeScreenshot()
	{
		// ReadPixels needs the frame fully rendered, so the copy waits for end of frame.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		// Full screen size, RGB24 without mipmaps.
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0 );
		tex.Apply();
		// Nothing keeps the screenshot, so its texture is released at once.
		Destroy( tex );
	}
}
