/*
 * Drives the game through the Game harness and checks the results in PlayerPrefs, singletons,
 * scene objects and the engine's error count. Helpers cut common steps to one call: MenuUp can
 * mark every tutorial step done so no panel gets in the way, TapAndWait fails with a screen dump
 * when the target is missing, Tutorial reads the visible step text, and WinLevel loads level 1 and
 * wins it with the E key. Some tests change loaded tutorial prefabs before the menu comes up. One
 * swaps Social.Active for a signed-in fake and restores it in a finally block. Waits are simulated
 * seconds, so timings such as sound delays are checked exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Settings, tutorial, achievements, audio, graphics and device setup, developer items.
/// </summary>
public class SettingsTests
{
	/// <summary>
	/// The main menu up and its button lock released; the tutorial marked seen unless it is under test.
	/// </summary>
	static void MenuUp(bool tutorialSeen = true)
	{
		Game.Start();
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());
		if (tutorialSeen)
		{
			foreach (FTUE_EVENTS step in Enum.GetValues(typeof(FTUE_EVENTS)))
			{
				// Each FTUE_EVENTS value is marked done by its enum name, so no step opens later
				// in the test.
				UserDataManager.Instance.MarkFTUEDone(step.ToString());
			}
		}
		Game.Wait(1.2f);
	}

	static void TapAndWait(string objectName, string handler, string arg = null)
	{
		// A missing object fails the test with the whole screen dump, so the failure shows what
		// was up instead.
		Assert.True(Game.Tap(objectName, handler, arg), objectName + " is not on screen:\n" + Game.Screen());
		Game.Wait(1.2f);
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// The tutorial message on screen, or null.
	/// </summary>
	static string Tutorial()
	{
		string text = FTUEPanel.Instance.messageLabel.text;
		// An inactive panel and an empty label both count as no tutorial, so leftover text on a
		// hidden panel does not match.
		return FTUEPanel.Instance.gameObject.activeSelf && text != "" ? text : null;
	}

	static string NextTutorial()
	{
		// Waits up to 3 simulated seconds; on timeout it returns null rather than failing.
		Game.RunUntil(() => Tutorial() != null, 3f);
		return Tutorial();
	}

	static AudioSource Music()
	{
		return GameObject.Find("Music Source").GetComponent<AudioSource>();
	}

	static void WinLevel()
	{
		Game.LoadLevel(1);
		Game.Wait(1f);
		Game.Press(KeyCode.E);
		Assert.True(Game.RunUntil(() => Shown("LevelCompletePanel"), 5f));
	}

	[Fact]
	public void SettingsKeepSoundEffectsLoginAndLanguageChoices()
	{
		MenuUp();
		TapAndWait("MainMenuPanel", "Options");
		// Each toggle flips a kept setting: music and sound volumes go to 0, and the effects
		// toggle turns the Low quality set at first start into High.
		Game.Tap("MusicToggle", "OnClick");
		Game.Tap("SFXToggle", "OnClick");
		Game.Tap("EffectsToggle", "OnClick");
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", -1f));
		Assert.Equal(0f, Music().volume);
		Assert.Equal(0f, PlayerPrefs.GetFloat("SfxVolume", -1f));
		Assert.Equal("High", PlayerPrefs.GetString("Quality"));

		// Facebook auto-login is kept; the SDK stand-in is not initialised, so no login is tried.
		Game.Tap("FacebookToggle", "OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("FBAutoLogin"));
		// The game service login was switched on at first start: switching it off shows the logout alert.
		TapAndWait("GameServiceToggle", "OnClick");
		Assert.Equal(0, PlayerPrefs.GetInt("AutoGameServiceLogin"));
		Assert.True(Shown("GameServiceLogoutPanel"));
		Game.Tap("GameServiceToggle", "OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("AutoGameServiceLogin"));
		// Switching it back on only sets the flag; nobody is signed in.
		Assert.False(GameSocialService.Instance.IsAuthenticated());

		TapAndWait("SettingsPanel", "ShowLanguageSelection");
		Assert.Equal(new[] { "English", "Spanish" }, GameObject.Find("ButtonGrid").GetComponentsInChildren<LanguageButton>().Select(b => b.languageLabel.text));
		// After the panel closes, the pref holds ES and the settings labels show Spanish text.
		Game.Tap("01Spanish", "OnClick");
		TapAndWait("LanguageSelectPanel", "Close");
		Assert.Equal("ES", PlayerPrefs.GetString("Language"));
		Assert.Contains("LanguageLabel: Idioma", Game.Screen());
		Assert.Contains("CurrentLanguageLabel: Español", Game.Screen());

		TapAndWait("SettingsPanel", "ShowCredits");
		Assert.True(Shown("CreditsPanel"));
		TapAndWait("CreditsPanel", "Close");
		Assert.False(Shown("CreditsPanel"));
		// No engine error may have been logged during the whole walk through the settings.
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ResetProgressAsksFirstThenStartsAfreshKeepingPurchasesAndCandy()
	{
		MenuUp();
		WinLevel();
		TapAndWait("HUDManager", "Quit");
		Assert.True(Game.RunUntil(() => Shown("LevelSelectPanel"), 20f), Game.Screen());
		Game.Wait(1.2f);
		// Quitting the won level leads to level select, and Escape goes back to the main menu,
		// where level 2 is now the last unlocked.
		Game.Press(KeyCode.Escape);
		Game.Wait(1.2f);
		int candy = StoreService.Instance.GetTotalCurrency();
		Assert.Equal(2, UserDataManager.Instance.GetLastUnlockedLevel());

		TapAndWait("MainMenuPanel", "Options");
		TapAndWait("SettingsPanel", "ShowResetProgressConfirmationDialogue");
		TapAndWait("ResetDialoguePanel", "Reject");
		Assert.Equal(2, UserDataManager.Instance.GetLastUnlockedLevel());

		TapAndWait("SettingsPanel", "ShowResetProgressConfirmationDialogue");
		TapAndWait("ResetDialoguePanel", "Accept");
		Assert.True(Shown("ResetAlertPanel"));
		// Accepting sets the last unlocked level back to 1 and clears level progress and the
		// tutorial start flag. The candy total and Pal1 stay.
		Assert.Equal(1, UserDataManager.Instance.GetLastUnlockedLevel());
		Assert.Empty(UserDataManager.Instance.GetLevelProgressList());
		Assert.False(UserDataManager.Instance.HasFTUEStarted());
		Assert.Equal(candy, StoreService.Instance.GetTotalCurrency());
		Assert.True(UserDataManager.Instance.HasPurchasedProduct("Pal1"));
	}

	[Fact]
	public void TheHeldControlSchemeDecidesHowATouchSteers()
	{
		MenuUp();
		// A scheme toggle counts as chosen when its active sprite is enabled.
		Func<string, bool> chosen = name => Game.Find(name).GetComponent<ControlSchemeToggle>().activeSprite.enabled;
		// The scheme toggles show the held scheme as the screen opens (swipe, the default), then the tapped one.
		TapAndWait("MainMenuPanel", "Options");
		Assert.True(chosen("SWIPEToggle") && !chosen("TAPToggle"));
		TapAndWait("TAPToggle", "OnClick");
		Assert.True(chosen("TAPToggle") && !chosen("SWIPEToggle"));

		// Tap: the press itself steers towards the touch, seen from the head.
		Game.LoadLevel(1);
		Game.Wait(1f);
		// The head's screen position is the reference. The snake starts along +z, and a press 200
		// pixels to the right of the head must turn it to +x at once.
		Vector2 head = GameManager.gameCamera.cachedCamera.WorldToScreenPoint(GameManager.snake.head.cachedTransform.position);
		Assert.Equal(new Vector3(0f, 0f, 1f), GameManager.snake.GetDirection());
		UICamera.lastTouchPosition = head + new Vector2(200f, 0f);
		Game.Tap("UserInput", "OnPress", "true");
		Assert.Equal(new Vector3(1f, 0f, 0f), GameManager.snake.GetDirection());
	}

	[Fact]
	public void TutorialStepsPauseAdvanceAndGiveTheStoreCandy()
	{
		MenuUp(false);
		Assert.True(Game.RunUntil(() => Tutorial() != null, 3f));
		Assert.Equal("Welcome to Snake of heroes! Tap Play to start.", Tutorial());
		// The welcome step stops time with a timeScale of 0 and is marked done while it still
		// shows; Next must bring timeScale back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(UserDataManager.Instance.IsFTUEDone("WELCOME"));
		TapAndWait("FTUEPanel", "Next");
		Assert.Null(Tutorial());
		Assert.Equal(1f, Time.timeScale);

		TapAndWait("MainMenuPanel", "Play");
		Assert.Equal("Levels cost Zzz. Candy buys items in the store.", Tutorial());
		// A tap on the level button (the pointed widget) closes the step; the level info opens with its own step.
		TapAndWait("LevelButton01", "Click");
		Assert.Equal("A power-up on sale every day!", NextTutorial());
		TapAndWait("FTUEPanel", "Next");

		TapAndWait("PlayerBarPanel", "SendStoreOpenMessage");
		TapAndWait("TabGEAR", "OnClick");
		Assert.Equal("Find the Party Pooper's Gun.", Tutorial());
		TapAndWait("FTUEPanel", "Next");
		TapAndWait("CharacterItemView/ScrollView/Grid/1", "OnClick");
		Assert.Equal("Here is some free candy to buy it!", Tutorial());
		TapAndWait("FTUEPanel", "Next");
		// The free-candy step must leave the balance at 1100 before the Buy step shows.
		Assert.Equal(1100, StoreService.Instance.GetTotalCurrency());
		Assert.Equal("Now tap Buy.", Tutorial());
		TapAndWait("FTUEPanel", "Next");

		// Seen steps stay away when their event comes again.
		Game.Tap("TabCANDY", "OnClick");
		TapAndWait("TabGEAR", "OnClick");
		Assert.Null(Tutorial());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GameplayStepsPausePlayAndResetTutorialBringsThemBack()
	{
		MenuUp(false);
		Assert.True(Game.RunUntil(() => Tutorial() != null, 3f));
		TapAndWait("FTUEPanel", "Next");
		TapAndWait("MainMenuPanel", "Options");
		TapAndWait("SettingsPanel", "AskResetTutorial");
		// After Accept an alert shows and no step counts as started, so the gameplay steps can
		// show again.
		TapAndWait("SettingsConfirmationDialogue", "Accept");
		Assert.True(Shown("SettingsChangeAlertPanel"));
		Assert.False(UserDataManager.Instance.HasFTUEStarted());

		Game.LoadLevel(1);
		Assert.Equal("Swipe to move your leader.", NextTutorial());
		// Taken while the step shows: a second later the head has not moved, so the step pauses
		// play, and after Next it moves.
		Vector3 head = GameManager.snake.head.cachedTransform.position;
		Game.Wait(1f);
		Assert.Equal(head, GameManager.snake.head.cachedTransform.position);
		TapAndWait("FTUEPanel", "Next");
		Assert.NotEqual(head, GameManager.snake.head.cachedTransform.position);

		// A second load of level 1 must not bring the seen swipe step back.
		Game.LoadLevel(1);
		Game.Wait(1f);
		Assert.NotEqual("Swipe to move your leader.", Tutorial());
	}

	[Fact]
	public void ARightAlignedTutorialBoxSitsOnTheRight()
	{
		Game.Start();
		// The loaded WELCOME prefab is changed before the menu comes up, so the first step uses
		// the new alignment.
		Resources.Load<FTUEMessage>("Prefabs/FTUE/WELCOME").alignment = FTUEMessageAlignment.BottomRight;
		Assert.True(Game.RunUntil(() => Game.MainMenuUp() && Tutorial() != null, 60f));
		Game.Wait(0.1f);
		FTUEPanel panel = FTUEPanel.Instance;
		// Against the right edge, leaving room for the right portrait.
		Assert.Equal(UIRoot.list[0].manualWidth * 0.5f - panel.backgroundTexture.width * 0.5f - 140f, panel.pivotTransform.localPosition.x);
	}

	[Fact]
	public void SignedOutAchievementsAndScoresAreNeitherSentNorKept()
	{
		MenuUp();
		WinLevel();
		Game.Wait(1f);
		// While signed out, no EAchivement name may become a PlayerPrefs key.
		foreach (EAchivement achievement in Enum.GetValues(typeof(EAchivement)))
		{
			Assert.False(PlayerPrefs.HasKey(achievement.ToString()), achievement.ToString());
		}
		TapAndWait("PlayerBarPanel", "ShowAchievements");
		TapAndWait("PlayerBarPanel", "ShowLeaderboards");
		// Opening achievements and leaderboards while signed out must log no engine error.
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>
	/// A signed-in game service that confirms every report.
	/// </summary>
	class SignedIn : GooglePlayGames.PlayGamesPlatform, ISocialPlatform, ILocalUser
	{
		/// <summary>
		/// IDs of every reported achievement, in order.
		/// </summary>
		public List<string> reported = new List<string>();
		/// <summary>
		/// These hide the base members. Because the class names ISocialPlatform and ILocalUser
		/// again, calls through those interfaces reach these members.
		/// </summary>
		public new bool authenticated { get { return true; } }
		public new ILocalUser localUser { get { return this; } }

		/// <summary>
		/// The callback runs inside this call, so the caller's follow-up happens before
		/// ReportProgress returns.
		/// </summary>
		public new void ReportProgress(string id, double progress, Action<bool> callback)
		{
			reported.Add(id);
			callback(true);
		}
	}

	[Fact]
	public void SignedInAWonLevelUnlocksItsAreaAchievement()
	{
		MenuUp();
		// The active platform is restored in finally, so a failing test does not leave the fake in
		// place for later tests.
		ISocialPlatform platform = Social.Active;
		SignedIn service = new SignedIn();
		Social.Active = service;
		try
		{
			// Five School levels with stars, as earlier wins would leave them.
			for (int level = 1; level <= 5; level++)
			{
				UserDataManager.Instance.SetLevelProgress(level, "School", 3, 1000, 0, 0, 0);
			}
			WinLevel();
			Game.Wait(1f);
		}
		finally
		{
			Social.Active = platform;
		}
		// Signed in, the win reports this id and keeps GAIN_3_STARS_SCHOOL at 1, unlike the
		// signed-out case.
		Assert.Contains("<ACHIEVEMENT_ID_12>", service.reported);
		Assert.Equal(1, PlayerPrefs.GetInt(EAchivement.GAIN_3_STARS_SCHOOL.ToString()));
	}

	[Fact]
	public void MusicFollowsTheScreenLevelsDoNotRepeatAndSoundsUseTheKeptVolume()
	{
		MenuUp();
		Assert.Equal("Main Theme", Music().clip.name);
		Assert.True(Music().isPlaying && Music().loop);
		TapAndWait("MainMenuPanel", "Play");
		Assert.Equal("Menu Theme", Music().clip.name);

		List<string> played = new List<string>();
		// Of five loads, the first four must be the four level themes in any order, and the fifth
		// must differ from the fourth.
		for (int i = 0; i < 5; i++)
		{
			Game.LoadLevel(1);
			Game.Wait(0.5f);
			played.Add(Music().clip.name);
		}
		Assert.Equal(new[] { "Skool", "Spooked", "Twisted", "Weirdo Drums" }, played.Take(4).OrderBy(n => n));
		Assert.NotEqual(played[3], played[4]);

		// The snake's looping step sound at a quarter of the kept effects volume (0.5 at first start).
		AudioSource step = GameManager.snake.head.GetComponent<AudioSource>();
		Assert.Equal("G-7_SnakeMovement", step.clip.name);
		Assert.True(step.isPlaying && step.loop);
		Assert.Equal(0.125f, step.volume);

		Game.Press(KeyCode.E);
		Game.Wait(1.5f);
		// After the win, the You Win clip plays once without looping.
		Assert.Equal("You Win", Music().clip.name);
		Assert.False(Music().loop);
	}

	[Fact]
	public void DeviceSetupStartingQualityAndFpsReadout()
	{
		MenuUp();
		Assert.Equal(60, Application.targetFrameRate);
		// At first start: a 60 fps target, a sleep timeout of -1 (Unity's
		// SleepTimeout.NeverSleep), landscape-only autorotation and Low quality.
		Assert.Equal(-1, Screen.sleepTimeout);
		Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		Assert.True(Screen.autorotateToLandscapeLeft && Screen.autorotateToLandscapeRight);
		Assert.False(Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown);
		Assert.Equal("Low", PlayerPrefs.GetString("Quality"));

		Game.LoadLevel(1);
		Game.Wait(0.5f);
		// Under Low, decorations are hidden, the floor reflection is off, the _OFF shader keywords
		// are set and the FPS label is inactive.
		Assert.False(Shown("Decorations"));
		Assert.False(UnityEngine.Object.FindObjectOfType<FloorReflection>().enabled);
		Assert.True(Shader.IsKeywordEnabled("REFLECTION_OFF") && Shader.IsKeywordEnabled("PROJECTED_LIGHTMAP_OFF"));
		Assert.False(UnityEngine.Object.FindObjectOfType<HUDPanel>().fpsCounterLabel.gameObject.activeSelf);

		// The quality pref is set before the level loads, so the load applies High; showFPS is set
		// before the wait so the label gets written.
		PlayerPrefs.SetString("Quality", "High");
		Game.LoadLevel(1);
		UnityEngine.Object.FindObjectOfType<HUDPanel>().showFPS = true;
		Game.Wait(0.5f);
		Assert.True(Shown("Decorations"));
		Assert.True(UnityEngine.Object.FindObjectOfType<FloorReflection>().enabled);
		Assert.True(Shader.IsKeywordEnabled("REFLECTION_ON") && Shader.IsKeywordEnabled("PROJECTED_LIGHTMAP_ON"));
		// No counter runs here: 0 frames a second, below the warning threshold, in its colour.
		Assert.Equal("[FF0000]FPS:0[-] | [FF0000]AVG:0[-]", UnityEngine.Object.FindObjectOfType<HUDPanel>().fpsCounterLabel.text);
	}

	[Fact]
	public void DeveloperTestMenuAndEditorManagers()
	{
		MenuUp();
		Game.LoadLevel(1);
		// The editor managers object exists just after the load and is gone after one engine step.
		Assert.True(Shown("EditorTempManagers"));
		EngineHost.Step();
		Assert.False(Shown("EditorTempManagers"));

		EngineHost.LoadScene("TestMenu");
		// Each pair holds a TestMenu handler and the scene it must load; TestMenu is reloaded
		// before every tap.
		foreach (string[] button in new[] { new[] { "LoadAdColonyTest", "AdColonyTest" }, new[] { "LoadChartboostTest", "ChartboostTest" },
			new[] { "LoadFlurryTest", "FlurryTest" }, new[] { "LoadWebviewTest", "UniWebViewTest" },
			new[] { "LoadFacebookTest", "FacebookTest" }, new[] { "LoadTwitterSMSTest", "TwitterSMSTest" } })
		{
			EngineHost.LoadScene("TestMenu");
			Game.Tap("TestMenu", button[0]);
			Assert.Equal(button[1], Application.loadedLevelName);
		}
		// ReturnToMenu from the Twitter/SMS and Facebook scenes must lead back to TestMenu.
		Game.Tap("TwitterSMSTest", "ReturnToMenu");
		Assert.Equal("TestMenu", Application.loadedLevelName);
		Game.Tap("TestMenu", "LoadFacebookTest");
		Game.Tap("FacebookTest", "ReturnToMenu");
		Assert.Equal("TestMenu", Application.loadedLevelName);
	}

	[Fact]
	public void HighQualitySwitchedBackOnInTheSameLevelShowsItsObjectsAgain()
	{
		MenuUp();
		Game.LoadLevel(1);
		Game.Wait(0.5f);
		Assert.False(Shown("Decorations"));
		PlayerPrefs.SetString("Quality", "High");
		// ResetQuality applies the pref within the loaded level, so the decorations come back
		// without a reload.
		GraphicsQualityManager.Instance.ResetQuality();
		Assert.True(Shown("Decorations"));
	}

	[Fact]
	public void ASoundAtAPointWaitsItsDelayOnceAndPlaysToItsEnd()
	{
		MenuUp();
		// A one-second clip after a one-second delay, at half pitch: it plays from 1 s to 3 s.
		AudioManager.PlaySFXAtPoint("G-14_NewWave", Vector3.zero, 1f, 0.5f, 1f);
		Game.Wait(1.2f);
		// At 1.2 s the delayed clip plays and at 2.8 s it still plays. By 3.2 s its object is
		// gone, so it was removed after the clip ended, not after the delay.
		Assert.True(Shown("Audio SFX") && GameObject.Find("Audio SFX").GetComponent<AudioSource>().isPlaying);
		Game.Wait(1.6f);
		Assert.True(Shown("Audio SFX") && GameObject.Find("Audio SFX").GetComponent<AudioSource>().isPlaying);
		Game.Wait(0.4f);
		Assert.False(Shown("Audio SFX"));
	}

	[Fact]
	public void ATutorialStepWithoutImagesAndWithItsSceneObjectNotYetThereShowsWithItsNextButton()
	{
		Game.Start();
		FTUEMessage welcome = Resources.Load<FTUEMessage>("Prefabs/FTUE/WELCOME");
		// The step gets no images and a pointed object name that the menu scene does not hold when
		// the step opens.
		welcome.images = null;
		welcome.pointedSceneObjectName = "Treasure";
		Assert.True(Game.RunUntil(() => Game.MainMenuUp() && Tutorial() != null, 60f));
		// With no object to tap, the Next button must show so the step can still be closed.
		Assert.True(FTUEPanel.Instance.nextButton.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		TapAndWait("FTUEPanel", "Next");
		Assert.Null(Tutorial());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
