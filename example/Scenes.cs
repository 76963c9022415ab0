// The scene table: one builder per scene the game loads, making the game's own components with the values
// their scene files would set (scene files are not part of the scripts). No art: panels, labels, colliders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// These scene names are registered below. MainMenu is also the scene the boot splash moves to.
	/// </summary>
	public const string Boot = "Boot";
	public const string MainMenu = "MainMenu";
	public const string Loader = "Loader";

	/// <summary>
	/// These prefabs are built once in Register and reused by every scene builder. They are null
	/// until Register has run.
	/// </summary>
	static GameObject serviceBundle, largeTile, smallTile, languageButton;

	/// <summary>
	/// The shared prefabs are built right away. Each scene is only registered as a callback that
	/// runs when that scene loads.
	/// </summary>
	public static void Register()
	{
		Make.Build(() =>
		{
			serviceBundle = ServiceBundle();
			largeTile = ItemDisplay<LargeItemDisplay>("LargeItemDisplay");
			smallTile = ItemDisplay<SmallItemDisplay>("SmallItemDisplay");
			languageButton = Make.Prefab("LanguageButton");
			LanguageButton button = Make.Add<LanguageButton>(languageButton);
			// The background is a child sprite. The radio group set next is 8, distinct from the
			// store tabs' group 7, so the two lists never switch each other off.
			Make.New<UISprite>("Background", languageButton.transform);
			// One radio list: choosing a language turns the others off.
			Toggle(languageButton, button, "ChangeValue").group = 8;
		});
		// Each scene builder runs inside its own Make.Build call when the scene loads.
		EngineHost.RegisterScene(Boot, () => Make.Build(BuildBoot));
		EngineHost.RegisterScene(MainMenu, () => Make.Build(BuildMainMenu));
		EngineHost.RegisterScene(Loader, () => Make.Build(BuildLoader));
		for (int level = 1; level <= Levels.Count; level++)
		{
			// This is a per-iteration copy. A for loop's variable is one variable shared by all
			// iterations, so capturing it directly would give every level scene the value
			// Levels.Count + 1.
			int number = level;
			EngineHost.RegisterScene(Levels.SceneName(level), () => Make.Build(() => LevelScene.Build(number)));
		}
		// The developer's test menu and the scenes its buttons load (two of them carry a script).
		EngineHost.RegisterScene("TestMenu", () => Make.Build(() => Make.New<TestMenu>("TestMenu")));
		EngineHost.RegisterScene("FacebookTest", () => Make.Build(() => Make.New<FacebookTest>("FacebookTest")));
		EngineHost.RegisterScene("TwitterSMSTest", () => Make.Build(() => Make.New<TwitterSMSTest>("TwitterSMSTest")));
		foreach (string plain in new[] { "AdColonyTest", "ChartboostTest", "FlurryTest", "UniWebViewTest" })
		{
			// These test scenes build nothing.
			EngineHost.RegisterScene(plain, () => { });
		}
	}

	#region Shared parts

	/// <summary>
	/// The services every scene reaches through MonoSingleton.Instance, in the order their Awake/Init read each other.
	/// </summary>
	static GameObject ServiceBundle()
	{
		// All services are components on one prefab. The tag is what ServiceLoader searches for to
		// find a bundle already present.
		GameObject bundle = Make.Prefab("ServiceBundle");
		bundle.tag = "ServiceBundle";
		foreach (Type service in new Type[] { typeof(ConfigurationManager), typeof(VersioningService), typeof(UserDataManager),
			typeof(AdditionalContentDownloader), typeof(AchievementManager), typeof(BetManager), typeof(AudioManager),
			typeof(StoreService), typeof(EnergyManager), typeof(UpsightService), typeof(GameplayDataManager), typeof(FPSManager),
			typeof(LocalizationService), typeof(FacebookService), typeof(GameSocialService), typeof(AdColonyService),
			typeof(LocalNotificationService), typeof(SMSService), typeof(UniRateService), typeof(TwitterService) })
		{
			// Components are added in list order, so moving a type in the list changes the order
			// the services are created in.
			Make.Add(bundle, service);
		}
		FPSManager fps = bundle.GetComponent<FPSManager>();
		// The two thresholds, 30 and 20 frames per second, go with yellow and red, and green is
		// the regular colour. How they are compared is left to FPSManager.
		fps.FPSRegularColor = Color.green;
		fps.FPSCautionTreshold = 30f;
		fps.FPSCautionColor = Color.yellow;
		fps.FPSWarningTreshold = 20f;
		fps.FPSWarningColor = Color.red;
		return bundle;
	}

	/// <summary>
	/// Every scene has a ServiceBundleLoader; the first one made (the boot scene's, unless a test starts elsewhere) is kept
	/// across loads, so the bundle it spawns lives on and later loaders find it by its tag.
	/// </summary>
	public static void ServiceLoader()
	{
		// This is checked before this scene's loader is made. Only a scene that finds no tagged
		// bundle keeps its loader across loads, and every later scene's loader is left to unload
		// with its scene.
		bool first = GameObject.FindGameObjectWithTag("ServiceBundle") == null;
		ServiceBundleLoader loader = Make.New<ServiceBundleLoader>("ServiceBundleLoader");
		loader.serviceBundleInstance = serviceBundle;
		if (first)
		{
			UnityEngine.Object.DontDestroyOnLoad(loader.gameObject);
		}
	}

	/// <summary>
	/// The NGUI root with its camera; panels go under it.
	/// </summary>
	public static Transform UI()
	{
		// The root goes on the UI layer. Its UICamera child is what BuildMainMenu later finds with
		// GetComponentInChildren.
		UIRoot root = Make.New<UIRoot>("UI Root");
		root.gameObject.layer = LayerMask.NameToLayer("UI");
		GameObject camera = Make.New("UICamera", root.transform);
		Make.Add<Camera>(camera);
		Make.Add<UICamera>(camera);
		return root.transform;
	}

	/// <summary>
	/// The camera tagged MainCamera, with the fade the scripts reach by SendMessage.
	/// </summary>
	public static T MainCamera<T>(string name) where T : BaseCamera
	{
		// The camera is tagged MainCamera when created. The method returns the T component so
		// callers can place the camera.
		GameObject camera = Make.New(name, null, "MainCamera");
		Make.Add<Camera>(camera);
		return Make.Add<T>(camera);
	}

	/// <summary>
	/// A GUI panel (with its UIPanel). Panels and dialogs are siblings under their manager, not nested in other
	/// panels: each hides itself in Start, which a panel inside an already hidden one would never get to.
	/// </summary>
	public static T Panel<T>(string name, Transform parent) where T : GUIPanelBase
	{
		// All panels and dialogs are created through here, so the nesting rule above applies to
		// every caller's choice of parent.
		return Make.New<T>(name, parent);
	}

	public static CurrencyButton CurrencyButton(string name, Transform parent, bool energy, bool candy)
	{
		// The collider makes the button tappable. The two flags choose which currencies it checks:
		// energy, candy, or both.
		CurrencyButton button = Make.New<CurrencyButton>(name, parent);
		Make.Add<BoxCollider>(button.gameObject);
		button.checkZzzCurrency = energy;
		button.checkCandyCurrency = candy;
		return button;
	}

	public static StarSection Stars(Transform parent)
	{
		StarSection stars = Make.New<StarSection>("Stars", parent);
		// There are always three stars, Star1 to Star3, stored in that order.
		stars.starArr = new LevelCompleteStar[3];
		for (int i = 0; i < 3; i++)
		{
			stars.starArr[i] = Make.New<LevelCompleteStar>("Star" + (i + 1), stars.transform);
		}
		return stars;
	}

	/// <summary>
	/// A toggle (tap it with OnClick) whose change calls target's method, as the inspector binds UIToggle.onChange.
	/// </summary>
	public static UIToggle Toggle(GameObject go, MonoBehaviour target, string method)
	{
		// The collider lets the toggle receive taps. The delegate binds by method name, so the
		// name passed in must match a method on target.
		UIToggle toggle = Make.Add<UIToggle>(go);
		Make.Add<BoxCollider>(go);
		toggle.onChange.Add(new EventDelegate(target, method));
		return toggle;
	}

	/// <summary>
	/// The store screen, in the menu and in the levels.
	/// </summary>
	public static StorePanel Store(Transform parent)
	{
		StorePanel store = Panel<StorePanel>("StorePanel", parent);
		store.storeTabs = Make.New("StoreTabs", store.transform);
		// There is one tab per EStoreSection value, named Tab plus the value. All tabs share
		// toggle group 7, so selecting one clears the others.
		foreach (StorePanel.EStoreSection section in Enum.GetValues(typeof(StorePanel.EStoreSection)))
		{
			StoreTab tab = Make.New<StoreTab>("Tab" + section, store.storeTabs.transform);
			tab.storePanel = store;
			tab.storeSection = section;
			tab.storeTabButton = Make.New<StoreTabButton>("TabButton", tab.transform);
			UIToggle toggle = Toggle(tab.gameObject, tab, "OnValueChange");
			toggle.group = 7;
		}

		// The large view uses the large tile prefab, while the character view below uses the small
		// one. Both are filled into a UIGrid inside a scroll view.
		LargeItemView large = Panel<LargeItemView>("LargeItemView", store.transform);
		large.scrollView = Make.New<UIScrollView>("ScrollView", large.transform);
		large.storeItemDisplayGrid = Make.New<UIGrid>("Grid", large.scrollView.transform);
		large.storeItemDisplay = largeTile;
		store.largeItemStatsView = large;

		CharacterItemView character = Panel<CharacterItemView>("CharacterItemView", store.transform);
		character.storePanel = store;
		character.storeItemDisplayGrid = Make.New<UIGrid>("Grid", Make.New<UIScrollView>("ScrollView", character.transform).transform);
		character.storeItemDisplay = smallTile;
		character.cantMakeLeaderButton = Make.New<ButtonBase>("CantMakeLeaderButton", character.transform).gameObject;
		// The locked pal's section holds its texts.
		character.lockedHeroSection = Make.New("LockedHeroSection", character.transform);
		character.lockedSectionTable = Make.New<UITable>("Table", character.lockedHeroSection.transform);
		character.lockedLabel = Make.Label("lockedLabel", character.lockedSectionTable.transform);
		character.completeLevelLabel = Make.Label("completeLevelLabel", character.lockedSectionTable.transform);
		character.buyWithLabel = Make.Label("buyWithLabel", character.lockedSectionTable.transform);
		character.unlockPrice = Make.Label("unlockPrice", character.lockedSectionTable.transform);
		// The collider for the leader button made above is added only after the locked section is
		// built.
		Make.Add<BoxCollider>(character.cantMakeLeaderButton);
		store.characterItemView = character;

		store.purchaseButton = CurrencyButton("PurchaseButton", store.transform, false, true).gameObject;
		// The confirmation dialog goes under parent, beside the store rather than inside it.
		store.purchaseConfirmationDialogue = Panel<PurchaseConfirmationDialoguePanel>("StorePurchaseConfirmationPanel", parent);
		return store;
	}

	/// <summary>
	/// A store tile template (a prefab the views instantiate; a tile is tapped with OnClick, its toggle).
	/// </summary>
	static GameObject ItemDisplay<T>(string name) where T : LargeItemDisplay
	{
		// Because of the constraint, SmallItemDisplay derives from LargeItemDisplay, which lets
		// this one builder make both tiles.
		GameObject tile = Make.Prefab(name);
		T display = Make.Add<T>(tile);
		Make.Add<UIDragScrollView>(tile);
		// Each status text sits in the section that shows it.
		display.candyPriceSection = Make.New("CandyPriceSection", tile.transform);
		display.candyPriceLabel = Make.Label("candyPriceLabel", display.candyPriceSection.transform);
		display.multiUseSection = Make.New("MultiUseSection", tile.transform);
		display.multiuseLabel = Make.Label("multiuseLabel", display.multiUseSection.transform);
		display.damageStatSection = Make.New("DamageStatSection", tile.transform);
		display.damageStatLabel = Make.Label("damageStatLabel", display.damageStatSection.transform);
		display.discountBadge = Make.New("DiscountBadge", tile.transform);
		display.discountLabel = Make.Label("discountLabel", display.discountBadge.transform);
		// Selecting a tile calls OnToggleSelect on its display. No group is set, unlike the tabs
		// and languages.
		Toggle(tile, display, "OnToggleSelect");
		return tile;
	}

	public static PlayerBarPanel PlayerBar(Transform parent)
	{
		PlayerBarPanel bar = Panel<PlayerBarPanel>("PlayerBarPanel", parent);
		bar.candyCounter = Make.Label("CandyCounter", bar.transform);
		bar.energyCounter = Make.Label("EnergyCounter", bar.transform);
		bar.energyTimer = Make.Label("EnergyTimer", bar.transform);
		return bar;
	}

	/// <summary>
	/// The arrow panel, one arrow per EArrowPosition; it also hears DORVERO.GAMEPLAY_RESET in the levels.
	/// </summary>
	public static void Arrows(Transform parent)
	{
		// There is one arrow per EArrowPosition value, named Arrow plus the value and given a
		// UIWidget, stored in enum order.
		ArrowPanel panel = Panel<ArrowPanel>("ArrowPanel", parent);
		List<GenericArrow> arrows = new List<GenericArrow>();
		foreach (ArrowPanel.EArrowPosition position in Enum.GetValues(typeof(ArrowPanel.EArrowPosition)))
		{
			GenericArrow arrow = Make.New<GenericArrow>("Arrow" + position, panel.transform);
			Make.Add<UIWidget>(arrow.gameObject);
			arrows.Add(arrow);
		}
		panel.arrows = arrows.ToArray();
	}

	public static void Tutorial(Transform ui)
	{
		// The FTUEManager sits at the scene root, and only its panel goes under the UI root.
		Make.New<FTUEManager>("FTUEManager");
		FTUEPanel panel = Panel<FTUEPanel>("FTUEPanel", ui);
		panel.messageLabel = Make.Label("MessageLabel", panel.transform);
		panel.nextButton = Make.New("NextButton", panel.transform);
		Make.Add<UIWidget>(panel.nextButton);
		// The next button takes taps through a UIEventTrigger on a bare widget rather than a
		// button component.
		Make.Add<UIEventTrigger>(panel.nextButton);
		panel.pointingArrow = Make.New("PointingArrow", panel.transform);
		Make.New<UISprite>("Sprite", panel.pointingArrow.transform);
	}

	#endregion

	#region Boot

	static void BuildBoot()
	{
		ServiceLoader();
		Make.New<BuffManager>("BuffManager");
		DeviceConfiguration device = Make.New<DeviceConfiguration>("DeviceConfiguration");
		device.landscapeLeft = true;
		device.landscapeRight = true;
		// Both landscape orientations are enabled, and -1 is the sleep time passed to
		// DeviceConfiguration.
		device.sleepTime = -1;
		MainCamera<BaseCamera>("Main Camera");

		Transform ui = UI();
		SplashScreens splash = Make.New<SplashScreens>("SplashScreens", ui);
		// After the logos the splash loads the main menu, showing each logo panel for one second,
		// publisher first and then studio.
		splash.nextSceneName = MainMenu;
		splash.secondsPerPanel = 1;
		splash.logoPanelList = new List<UIPanel>();
		foreach (string logo in new[] { "PublisherLogo", "StudioLogo" })
		{
			UIPanel panel = Make.New<UIPanel>(logo, splash.transform);
			Make.New<UITexture>("Logo", panel.transform);
			splash.logoPanelList.Add(panel);
		}
	}

	#endregion

	#region Main menu

	static void BuildMainMenu()
	{
		ServiceLoader();
		Make.New<BuffManager>("BuffManager");
		Make.New<HeroManager>("HeroManager");
		JukeboxCamera jukeboxCamera = MainCamera<JukeboxCamera>("JukeboxCamera");
		// The jukebox camera sits 5 units back on z.
		jukeboxCamera.transform.position = new Vector3(0f, 0f, -5f);

		Transform ui = UI();
		GUIManager gui = Make.New<GUIManager>("GUIManager", ui);
		Transform g = gui.transform;

		MainMenuPanel mainMenu = Panel<MainMenuPanel>("MainMenuPanel", g);
		mainMenu.versionLabel = Make.Label("VersionLabel", mainMenu.transform);
		gui.mainMenuPanel = mainMenu;

		LevelSelectPanel levelSelect = Panel<LevelSelectPanel>("LevelSelectPanel", g);
		levelSelect.levelInfoPanel = LevelInfo(g);
		levelSelect.notEnoghEnergyPanel = Panel<NotEnoughEnergyPanel>("NotEnoughEnergyPanel", g);
		levelSelect.notEnoghEnergyPanel.dontShowAgainToggle = Make.New<UIToggle>("DontShowAgainToggle", levelSelect.notEnoghEnergyPanel.transform);
		// The warning's own message box, shown with it.
		levelSelect.notEnoghEnergyPanel.alertPanel = Panel<AlertPanel>("Alert", levelSelect.notEnoghEnergyPanel.transform);
		// This alert stays active at start, unlike panels that deactivate themselves.
		levelSelect.notEnoghEnergyPanel.alertPanel.deactivateAtStart = false;
		gui.levelSelectPanel = levelSelect;
		// This needs the UICamera made by UI() above, so it must follow that call.
		Jukebox(ui.GetComponentInChildren<UICamera>());

		gui.settingsPanel = Settings(g);
		// This reuses the credits panel that Settings created, so it must come after that call.
		gui.creditsPanel = gui.settingsPanel.creditsPanel;

		WEBViewPanel web = Panel<WEBViewPanel>("WEBViewPanel", g);
		web.uniWebView = Make.New<UniWebView>("UniWebView", web.transform).gameObject;
		gui.webViewPanel = web;

		gui.playerBar = PlayerBar(g);
		gui.storePanel = Store(g);

		BettingPanel bet = Panel<BettingPanel>("BettingPanel", g);
		bet.candyCountLabel = Make.Label("CandyCountLabel", bet.transform);
		bet.companionCountLabel = Make.Label("CompanionCountLabel", bet.transform);
		bet.prizeCountLabel = Make.Label("PrizeCountLabel", bet.transform);
		// The left arrow lowers the bet and the right arrow raises it.
		bet.leftArrow = BetButton("LeftArrow", bet, false);
		bet.rightArrow = BetButton("RightArrow", bet, true);
		gui.betPanel = bet;

		gui.alertPanel = Panel<AlertPanel>("AlertPanel", g);
		gui.confirmationPanel = Panel<ConfirmationDialoguePanel>("ConfirmationDialoguePanel", g);
		Arrows(g);
		Make.New<SocialSlider>("SocialSlider", g);
		Tutorial(ui);
	}

	static LevelInfoPanel LevelInfo(Transform parent)
	{
		LevelInfoPanel info = Panel<LevelInfoPanel>("LevelInfoPanel", parent);
		info.levelTitle = Make.Label("LevelTitle", info.transform);
		info.energyCostLabel = Make.Label("EnergyCostLabel", info.transform);
		info.bestScoreLabel = Make.Label("BestScoreLabel", info.transform);
		info.ghostLabel = Make.Label("GhostLabel", info.transform);
		info.starSection = Stars(info.transform);
		info.playButton = CurrencyButton("PlayButton", info.transform, true, false);
		info.buffPurchaseButton = CurrencyButton("BuffPurchaseButton", info.transform, false, true);
		// The dialog is placed under parent, beside the info panel.
		info.purchaseConfirmationPanel = Panel<PurchaseConfirmationDialoguePanel>("BuffPurchaseConfirmationPanel", parent);
		return info;
	}

	/// <summary>
	/// The island carousel: one island holding a button per level, each with its level file.
	/// </summary>
	static void Jukebox(UICamera uiCamera)
	{
		LevelSelectJukebox jukebox = Make.New<LevelSelectJukebox>("LevelSelectJukebox");
		jukebox.NGUICamera = uiCamera;
		jukebox.islandsRoot = Make.New("Islands", jukebox.transform).transform;
		// The level name grid hangs under the UI camera, not under the jukebox.
		jukebox.levelNamesRoot = Make.New<UIGrid>("LevelNames", uiCamera.transform).transform;
		Island island = Make.New<Island>("Island01", jukebox.islandsRoot);
		island.nameKey = "ISLAND_1_NAME";
		for (int level = 1; level <= Levels.Count; level++)
		{
			// The {0:00} format pads to two digits, so level 3 makes LevelButton03.
			LevelButton button = Make.New<LevelButton>(string.Format("LevelButton{0:00}", level), island.transform);
			// Buttons are one unit apart on x: level 1 at -0.5, level 2 at 0.5, level 3 at 1.5.
			button.cachedTransform.localPosition = new Vector3(level - 1.5f, 0f, 0f);
			Make.Add<BoxCollider>(button.gameObject);
			Make.New<MeshRenderer>("StarsProgressBar", button.transform);
			button.gameplayDataFileName = Levels.FileName(level);
			button.gameplayDataFile = Levels.File(level);
			// The last level gets null as its next file.
			button.nextLevelGameplayDataFile = level < Levels.Count ? Levels.File(level + 1) : null;
		}
	}

	static GameObject BetButton(string name, BettingPanel panel, bool increase)
	{
		BetChangeButton button = Make.New<BetChangeButton>(name, panel.transform);
		Make.Add<BoxCollider>(button.gameObject);
		Make.New<UISprite>("Sprite", button.transform);
		button.bettingPanel = panel;
		button.increaseBet = increase;
		return button.gameObject;
	}

	static SettingsPanel Settings(Transform parent)
	{
		SettingsPanel settings = Panel<SettingsPanel>("SettingsPanel", parent);
		Transform s = settings.transform;
		// Each toggle calls the named SettingsPanel method when it changes.
		settings.musicToggle = Toggle(Make.New("MusicToggle", s), settings, "SetMusicVolume");
		settings.sfxToggle = Toggle(Make.New("SFXToggle", s), settings, "SetSFXVolume");
		settings.fbLoginToggle = Toggle(Make.New("FacebookToggle", s), settings, "SetFacebookLogin");
		settings.gameServiceToggle = Toggle(Make.New("GameServiceToggle", s), settings, "SetGameServiceLogin");
		// The game service toggle gets three sprite children, Sprite0 to Sprite2.
		for (int i = 0; i < 3; i++)
		{
			Make.New<UISprite>("Sprite" + i, settings.gameServiceToggle.transform);
		}
		settings.hiDefeffects = Toggle(Make.New("EffectsToggle", s), settings, "OnEffectsChanged");
		foreach (EControlScheme scheme in new[] { EControlScheme.SWIPE, EControlScheme.TAP })
		{
			// The toggles are named from the enum value, giving SWIPEToggle and TAPToggle.
			ControlSchemeToggle schemeToggle = Make.New<ControlSchemeToggle>(scheme + "Toggle", s);
			Make.Add<BoxCollider>(schemeToggle.gameObject);
			schemeToggle.controlScheme = scheme;
			schemeToggle.activeSprite = Make.New<UISprite>("ActiveSprite", schemeToggle.transform);
			schemeToggle.cancelSprite = Make.New<UISprite>("CancelSprite", schemeToggle.transform);
		}
		settings.languageLabel = Make.Label("LanguageLabel", s);
		settings.currentLanguageLabel = Make.Label("CurrentLanguageLabel", s);

		// The reset, credits, alert, language and link panels are all siblings under parent and
		// are wired back to settings through fields.
		ResetConfirmationPanel reset = Panel<ResetConfirmationPanel>("ResetConfirmationPanel", parent);
		reset.settingsPanel = settings;
		reset.resetDialoguePanel = Panel<ConfirmationDialoguePanel>("ResetDialoguePanel", parent);
		reset.resetAlertPanel = Panel<AlertPanel>("ResetAlertPanel", parent);
		// Settings holds the reset panel's UIPanel component, not the ResetConfirmationPanel
		// itself.
		settings.resetConfirmationPanel = reset.GetComponent<UIPanel>();
		settings.creditsPanel = Panel<CreditsPanel>("CreditsPanel", parent);
		settings.gameServicesAlertPanel = Panel<AlertPanel>("GameServicesAlertPanel", parent);
		settings.facebookLogoutPanel = Panel<AlertPanel>("FacebookLogoutPanel", parent);
		settings.gameServiceLogoutPanel = Panel<AlertPanel>("GameServiceLogoutPanel", parent);
		settings.settingsChangeAlertPanel = Panel<AlertPanel>("SettingsChangeAlertPanel", parent);
		settings.settingsConfirmationDialogue = Panel<ConfirmationDialoguePanel>("SettingsConfirmationDialogue", parent);

		LanguageSelectPanel languages = Panel<LanguageSelectPanel>("LanguageSelectPanel", parent);
		languages.settingsPanel = settings;
		languages.buttonGrid = Make.New<UIGrid>("ButtonGrid", languages.transform).gameObject;
		languages.languageButton = languageButton;
		settings.languageSelectPanel = languages;

		LinkDevicesPanel link = Panel<LinkDevicesPanel>("LinkDevicesPanel", parent);
		link.getCodePanel = Panel<LinkDevicesGetCodePanel>("LinkDevicesGetCodePanel", parent);
		LnikDevicesSetCodePanel setCode = Panel<LnikDevicesSetCodePanel>("LinkDevicesSetCodePanel", parent);
		setCode.settingsPanel = settings;
		setCode.codeInput = Make.New<UIInput>("CodeInput", setCode.transform);
		setCode.codeInput.label = Make.Label("CodeLabel", setCode.codeInput.transform);
		link.setCodePanel = setCode;
		settings.linkDevicesPanel = link;
		// There are no cheat objects: an empty list is given rather than null.
		settings.cheatObjects = new List<GameObject>();
		return settings;
	}

	#endregion

	#region Loader

	static void BuildLoader()
	{
		ServiceLoader();
		MainCamera<BaseCamera>("Main Camera");
		Transform ui = UI();
		// The loader and its progress bar both sit directly under the UI root.
		Loader loader = Make.New<Loader>("Loader", ui);
		loader.progressBar = Make.New<UIProgressBar>("ProgressBar", ui);
		LoadingPanel loading = Panel<LoadingPanel>("LoadingPanel", ui);
		// The spinning sprite sits inside a Spinner widget, and LoadingPanel turns it at speed 5.
		loading.spinningSpriteObject = Make.New<UISprite>("SpinningSprite", Make.New<UIWidget>("Spinner", loading.transform).transform).gameObject;
		loading.spinningSpeed = 5f;
		loader.loadingPanel = loading;
		// The ad dialogs are siblings of the loading panel under the UI root.
		loader.confirmationDialoguePanel = Panel<AdConfirmationDialoguePanel>("AdConfirmationDialoguePanel", ui);
		loader.candyEarnedPanel = Panel<AdAlertPanel>("AdAlertPanel", ui);
	}

	#endregion
}
