/*
 * Runs the whole game through the Game harness to check its online services end to end: server
 * saves and how they merge, device link codes, an offline start and pack downloads, the More web
 * page, shares, ad prompts, push gifts, rating prompts and HTTPS use. Each test restarts the game,
 * then acts only by tapping named handlers on named objects and waiting simulated time. It then
 * reads back singletons and the recorders the fakes keep, such as ContentApiServer.saves,
 * Upsight.reportedEvents and the last share texts. The server saves outlive a restart, which is
 * how a second start as a new device sees the first start's save.
 */
using UnityEngine;
using Xunit;

public class ServiceTests
{
	static void MenuUp(bool newDevice = false, bool offline = false)
	{
		// Clearing first means assertions on reported events see only this start's events. A menu
		// that is not up within 60 simulated seconds fails the test with the screen dump.
		Upsight.reportedEvents.Clear();
		Game.Start(true, newDevice, offline);
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());
	}

	/// <summary>
	/// Closes the welcome tutorial (it pauses the menu), then taps a main menu button.
	/// </summary>
	static void MenuTap(string handler)
	{
		// The condition is checked on each poll and stops the wait once a Close tap lands, or once
		// the WELCOME step is done and the button lock is off. The result is not asserted, so when
		// no tutorial shows, the call just returns on that condition or after 5 seconds.
		Game.RunUntil(() => Game.Tap("FTUEPanel", "Close") || UserDataManager.Instance.IsFTUEDone("WELCOME") && !GUIManager.Instance.buttonLock, 5f);
		Assert.True(Game.Tap("MainMenuPanel", handler));
		// Gives the opened panel time to come up before the caller taps inside it.
		Game.Wait(1.2f);
	}

	[Fact]
	public void CloudSaveReachesANewDeviceMergedAndALaterLossUnlocksNothing()
	{
		MenuUp();
		UserDataManager.Instance.SetUnlockedLevel(2);
		UserDataManager.Instance.SetLevelProgress(1, "School", 3, 500, 0, 0, 10);
		MenuTap("Options");
		Game.Tap("SettingsPanel", "SaveToServer");
		Game.Wait(0.5f);
		// Exactly one save is on the server; the next start as a new device reads it.
		Assert.Single(ContentApiServer.saves);

		// The new device saved its fresh data at start, so the older server copy is merged in.
		MenuUp(true);
		Assert.True(UserDataManager.Instance.IsLevelUnlocked(2));
		Assert.Equal(500, UserDataManager.Instance.GetLevelProgress(1).highScore);
		MenuTap("Options");
		// Local progress with a score of 10 is set on level 2 before the load. The load must keep
		// that score and must not unlock level 3.
		UserDataManager.Instance.SetLevelProgress(2, "School", 0, 10, 0, 0, int.MinValue);
		Game.Tap("SettingsPanel", "LoadFromServer");
		Game.Wait(0.5f);
		Assert.Equal(10, UserDataManager.Instance.GetLevelProgress(2).highScore);
		Assert.False(UserDataManager.Instance.IsLevelUnlocked(3));
	}

	[Fact]
	public void LinkCodeRestoresTheSavedDataOnAnotherDeviceAndAWrongCodeFails()
	{
		MenuUp();
		MenuTap("Options");
		Game.Tap("SettingsPanel", "SaveToServer");
		Game.Tap("SettingsPanel", "ShowLinkDevicesPanel");
		Game.Tap("LinkDevicesPanel", "ShowGetCodePanel");
		Game.Wait(0.5f);
		// Read from the get-code panel's label once the server has answered; it must be six
		// upper-case letters or digits.
		string code = Game.Find("LinkDevicesGetCodePanel").GetComponent<LinkDevicesGetCodePanel>().codeString.text;
		Assert.Matches("^[A-Z0-9]{6}$", code);

		MenuUp(true);
		MenuTap("Options");
		// The WELCOME flag is made false here, so its return to true at the end shows the linked
		// save replaced the local data.
		Game.Tap("SettingsPanel", "ResetTutorial");
		Assert.False(UserDataManager.Instance.IsFTUEDone("WELCOME"));
		Game.Tap("SettingsPanel", "ShowLinkDevicesPanel");
		Game.Tap("LinkDevicesPanel", "ShowSetCodePanel");
		UILabel typed = Game.Find("CodeInput").GetComponent<UIInput>().label;
		// The wrong code goes first to check the failure text, then the real one, through the same
		// input label.
		foreach (string text in new[] { "WRONG1", code })
		{
			typed.text = text;
			Game.Tap("LinkDevicesSetCodePanel", "SendCode");
			Game.Wait(0.5f);
			Assert.Contains(text == code ? "Devices linked" : "Link failed", Game.Screen());
		}
		Assert.True(UserDataManager.Instance.IsFTUEDone("WELCOME"));
	}

	[Fact]
	public void OfflineTheGameKeepsItsLocalDataAndTheDownloaderKeepsProgressPerPack()
	{
		MenuUp(false, true);
		Assert.True(VersioningService.Instance.IsReady());
		Assert.Equal(10, ConfigurationManager.Instance.GetInt("costToPlay"));
		Assert.NotEmpty(StoreService.Instance.GetProductList("Pal"));
		Assert.NotNull(Game.Find("LevelButton01").GetComponent<LevelButton>().gameplayData);

		// Pack requests to this host get a 404 when the URL ends in _02.unity3d and a fresh asset
		// bundle otherwise.
		EngineHost.RegisterServer("s3.amazonaws.com", (url, body) => url.EndsWith("_02.unity3d")
			? new EngineHost.Reply { status = 404 } : new EngineHost.Reply { bundle = EngineHost.CreateAssetBundle() });
		AdditionalContentDownloader.Instance.StartDownload();
		Game.Wait(2f);
		for (int pack = AdditionalContentDownloader.MIN_LEVEL; pack < AdditionalContentDownloader.MAX_LEVEL; pack++)
		{
			// Progress is kept in PlayerPrefs under each pack's download URL. The failed pack 2
			// must stay at 0 and the others reach 1, while the -1 default catches a pack with no
			// entry. MAX_LEVEL itself is left out by the loop bound.
			Assert.Equal(pack == 2 ? 0f : 1f, PlayerPrefs.GetFloat(AdditionalContentDownloader.GetLevelDownloadURL(pack), -1f));
		}
	}

	[Fact]
	public void MorePageComesFromTheConfigurationPerLanguageAndCloses()
	{
		MenuUp();
		MenuTap("More");
		// This reference is read again after the language switch, so its url shows what the second
		// opening loaded.
		UniWebView view = Game.Find("UniWebView").GetComponent<UniWebView>();
		Assert.Equal("http://www.game.example/more", view.url);
		Game.Press(KeyCode.Escape);
		Game.Wait(1f);
		Assert.Null(Game.Find("WEBViewPanel"));
		Game.Tap("GUIManager", "switchLanguage", "ES");
		MenuTap("More");
		Assert.Equal("http://www.game.example/more/es", view.url);
	}

	[Fact]
	public void MenuStartLogsInNowhereAndSharesGiveNoCandy()
	{
		Game.Start();
		// Set before the game is run up to the menu, so the startup login flow can see it.
		PlayerPrefs.SetInt("FBAutoLogin", 1);
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());
		// The game service login comes only after Facebook answered.
		Assert.Equal(1, PlayerPrefs.GetInt("AutoGameServiceLogin"));
		Assert.False(Social.localUser.authenticated);

		int candy = StoreService.Instance.GetTotalCurrency();
		foreach (string handler in new[] { "Animate", "ShareFacebook", "ShareTwitter", "ShareSMS" })
		{
			Game.Tap("SocialSlider", handler);
		}
		Game.Wait(0.5f);
		// Twitter and SMS record their localized texts and Facebook records nothing. The unchanged
		// candy total shows that no share paid a reward.
		Assert.Equal(Language.Get("GAME_SHARE_TWITTER"), SPShareUtility.lastStatus);
		Assert.Equal(Language.Get("GAME_SHARE_SMS"), SMSService.Instance.lastMessage);
		Assert.Null(FacebookService.Instance.lastShareDescription);
		Assert.Equal(candy, StoreService.Instance.GetTotalCurrency());
	}

	[Fact]
	public void AdOfferAnswersLetTheLoadingGoOn()
	{
		MenuUp();
		foreach (string answer in new[] { "AcceptAdConfirmation", "RejectAdConfirmation" })
		{
			// The loader takes the level from globalGameplayData and the scene from the
			// LevelToLoad pref, so both are set before the Loader scene loads; the level scene
			// must load whichever answer is tapped.
			WaveManager.globalGameplayData = Levels.Load(1);
			PlayerPrefs.SetString("LevelToLoad", Levels.SceneName(1));
			EngineHost.LoadScene(Scenes.Loader);
			Game.Wait(2.5f);
			Game.Tap("Loader", answer);
			Assert.True(Game.RunUntil(() => Application.loadedLevelName == Levels.SceneName(1), 10f), Game.Screen());
		}
		Assert.Contains("{\"user_actions\":{\"ui_flow\":{\"prompts\":{\"adcolony_ad_accept\":1}}}}", Upsight.reportedEvents);
		Assert.Contains("{\"ads\":{\"adcolony\":{\"ad_unavailable\":1}}}", Upsight.reportedEvents);
		Assert.Contains("{\"user_actions\":{\"ui_flow\":{\"prompts\":{\"adcolony_ad_cancel\":1}}}}", Upsight.reportedEvents);
	}

	[Fact]
	public void PushGiftsAreCreditedOnceReadyAndOnlyFromTheGameScheme()
	{
		Upsight.reportedEvents.Clear();
		Game.Start();
		// Raised before the menu is up; the 100 candy must be credited once the game is ready and
		// reported as a credit event.
		UpsightManager.RaisePushNotificationWithUrl("dreamheroes://gift?candyGift=100");
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());
		Assert.Equal(100, StoreService.Instance.GetTotalCurrency());
		Assert.Contains("{\"economy\":{\"candy_balance\":{\"credited_candy\":100}}}", Upsight.reportedEvents);

		EnergyManager.Instance.RemoveEnergy(20);
		// The expected 35 is the starting energy, less 20, plus only the 5 from the game-scheme
		// URL. So the http URL's gifts must count for nothing.
		UpsightManager.RaisePushNotificationWithUrl("http://game.example/gift?candyGift=100&energyGift=5");
		UpsightManager.RaisePushNotificationWithUrl("dreamheroes://gift?energyGift=5");
		Game.Wait(0.2f);
		Assert.Equal(100, StoreService.Instance.GetTotalCurrency());
		Assert.Equal(35, EnergyManager.Instance.currentEnergy);
	}

	[Fact]
	public void OnlyAWonLevelFromThreeOnAsksForARatingAndItsScoreIsShared()
	{
		MenuUp();
		// Level 2 is loaded once; the loop wins it, moves on to level 3 from its complete panel
		// and wins that too.
		Game.LoadLevel(2);
		foreach (int level in new[] { 2, 3 })
		{
			Assert.True(Game.RunUntil(() => Application.loadedLevelName == Levels.SceneName(level), 10f));
			Game.Wait(1f);
			Game.Press(KeyCode.E);
			// Tutorial panels that pop up are closed on each poll until none is left and the
			// complete panel is shown.
			Assert.True(Game.RunUntil(() => !Game.Tap("FTUEPanel", "Close") && Game.Find("LevelCompletePanel") != null, 10f), Game.Screen());
			Game.Wait(5f);
			// Checked 5 seconds after the win: no prompt after level 2, one after level 3.
			Assert.Equal(level == 3 ? 1 : 0, UniRateService.Instance.promptsShown);
			if (level == 2)
			{
				Game.Tap("HUDManager", "LoadNextLevel");
			}
		}
		// Built from the current total score and level 3's localized name, while level 3's result
		// is still on screen.
		string shared = string.Format(Language.Get("SCORE_SHARE_SMS_MESSAGE"), GameManager.Instance.GetTotalScore(), Language.Get("LEVEL_3_NAME"));
		Game.Tap("LevelCompletePanel", "ShareScoreSMS");
		Game.Tap("LevelCompletePanel", "ShareScoreTwitter");
		Game.Tap("LevelCompletePanel", "ShareScoreFacebook");
		Assert.Equal(shared, SMSService.Instance.lastMessage);
		Assert.Equal(string.Format(Language.Get("SCORE_SHARE_TWITTER_MESSAGE"), GameManager.Instance.GetTotalScore(), Language.Get("LEVEL_3_NAME")), SPShareUtility.lastStatus);
		Assert.NotNull(FacebookService.Instance.lastShareDescription);
	}

	[Fact]
	public void SavesLoadsAndLinkCodesGoToTheContentApiOverHttps()
	{
		MenuUp();
		System.Collections.Generic.List<string> urls = new System.Collections.Generic.List<string>();
		// Each request to the content API host passes through here, so its URL is recorded before
		// ContentApiServer answers.
		EngineHost.RegisterServer(ContentApiServer.Host, (url, body) => { urls.Add(url); return ContentApiServer.Handle(url, body); });
		MenuTap("Options");
		Game.Tap("SettingsPanel", "SaveToServer");
		Game.Tap("SettingsPanel", "LoadFromServer");
		Game.Tap("SettingsPanel", "ShowLinkDevicesPanel");
		Game.Tap("LinkDevicesPanel", "ShowGetCodePanel");
		Game.Wait(0.5f);
		Game.Tap("LinkDevicesPanel", "ShowSetCodePanel");
		Game.Tap("LinkDevicesSetCodePanel", "SendCode");
		Game.Wait(0.5f);
		// Four requests in all: save, load, get code and send code.
		Assert.Equal(4, urls.Count);
		Assert.All(urls, url => Assert.StartsWith("https://", url));
	}

	[Fact]
	public void ANewerServerCopyKeepsWhatWasBoughtAndPlayedOnlyOnThisDevice()
	{
		MenuUp();
		MenuTap("Options");
		Game.Tap("SettingsPanel", "SaveToServer");
		Game.Wait(0.5f);
		UserDataManager.Instance.AddPurchasedProduct("Pal2");
		UserDataManager.Instance.SetLevelProgress(1, "School", 3, 500, 0, 0, 10);
		// Another device of the same player saves later, without those.
		string key = System.Linq.Enumerable.Single(ContentApiServer.saves.Keys);
		Newtonsoft.Json.Linq.JObject newer = Newtonsoft.Json.Linq.JObject.Parse(ContentApiServer.saves[key]);
		newer["lastSaveDate"] = System.DateTime.Now.AddMinutes(1);
		ContentApiServer.saves[key] = newer.ToString();

		// Loading the newer copy must still keep the product bought and the score set here after
		// the save.
		Game.Tap("SettingsPanel", "LoadFromServer");
		Game.Wait(0.5f);
		Assert.True(UserDataManager.Instance.HasPurchasedProduct("Pal2"));
		Assert.Equal(500, UserDataManager.Instance.GetLevelProgress(1).highScore);
	}
}
