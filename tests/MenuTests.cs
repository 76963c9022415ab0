/*
 * Runs the main menu through the same harness and checks panel navigation and the back key, level
 * locks and level info, the energy warning, the bet arrows, the store for candy and real money,
 * buffs, pals and gear, and energy regeneration over time. Menu starts a fresh game with a fixed
 * seed and, unless asked otherwise, marks every tutorial done. Go and Back tap a handler or press
 * Escape, then wait 2 s for the panel animation. Pick, Buy and Owned wrap the store steps, and
 * Hold presses and releases a bet arrow.
 */
using System;
using System.Linq;
using Unibill;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// A fresh install at its main menu, ready for taps; with tutorialsSeen, every tutorial step already shown (they pause the menu).
	/// </summary>
	static void Menu(bool tutorialsSeen = true)
	{
		Game.Start();
		// Fixing the seed makes random menu content repeat across runs.
		UnityEngine.Random.seed = 7;
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());
		Game.Wait(0.5f);
		if (tutorialsSeen)
		{
			foreach (FTUE_EVENTS step in Enum.GetValues(typeof(FTUE_EVENTS)))
			{
				UserDataManager.Instance.MarkFTUEDone(step.ToString());
			}
		}
	}

	/// <summary>
	/// A tap, then the time its panel takes to animate.
	/// </summary>
	static void Go(string objectName, string handler, string arg = null)
	{
		// If the tap fails, the message names the object that was not on screen.
		Assert.True(Game.Tap(objectName, handler, arg), objectName + " not on screen");
		Game.Wait(2f);
	}

	static void Back()
	{
		// Escape stands in for the device back key.
		Game.Press(KeyCode.Escape);
		Game.Wait(2f);
	}

	static bool Shown(string name)
	{
		return Game.Find(name) != null;
	}

	static string Text(string label)
	{
		// Text reads the UILabel on the named object. It fails if the label is not on screen,
		// since Find then returns null.
		return Game.Find(label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void MainMenuSwitchesPanelsAndBackAsksBeforeQuitting()
	{
		// With tutorials unseen, the first Play shows a tutorial step instead of the level select,
		// and Next dismisses it.
		Menu(false);
		Go("MainMenuPanel", "Play");
		Assert.False(Shown("LevelSelectPanel"));
		Assert.Contains("Tap Play to start", Game.Screen());
		Game.Tap("FTUEPanel", "Next");

		Go("MainMenuPanel", "Play");
		Assert.True(Shown("LevelSelectPanel") && Shown("PlayerBarPanel") && !Shown("MainMenuPanel"));
		Go("FTUEPanel", "Next");
		Back();
		Assert.True(Shown("MainMenuPanel") && !Shown("LevelSelectPanel"));

		Go("MainMenuPanel", "Options");
		Go("GUIManager", "ShowCredits");
		Assert.True(Shown("CreditsPanel") && !Shown("SettingsPanel"));
		Back();
		Assert.True(Shown("SettingsPanel") && !Shown("CreditsPanel"));
		Back();
		Go("MainMenuPanel", "More");
		Assert.Equal(GUIManager.EMenu.MORE, GUIManager.Instance.currentMenu);
		Back();
		Go("GUIManager", "ShowStore");
		Assert.True(Shown("StorePanel"));
		Back();
		Assert.True(Shown("MainMenuPanel") && !Shown("StorePanel") && !Shown("SettingsPanel"));

		Back();
		// Back on the main menu asks whether to quit. Reject only closes the question; Accept sets
		// QuitRequested.
		Assert.Contains("Do you want to quit the game?", Game.Screen());
		Go("ConfirmationDialoguePanel", "Reject");
		Assert.False(Shown("ConfirmationDialoguePanel"));
		Back();
		Assert.False(EngineHost.QuitRequested);
		Go("ConfirmationDialoguePanel", "Accept");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void LevelSelectLocksLaterLevelsAndOpensInfoOnlyForUnlockedOnes()
	{
		Menu();
		UserDataManager.Instance.SetLevelProgress(1, "School", 2, 345, 0, 1, 12);
		UserDataManager.Instance.SetUnlockedLevel(2);
		Go("MainMenuPanel", "Play");
		// Sorted by name so that the array index lines up with LevelButton01 to 03.
		LevelButton[] buttons = UnityEngine.Object.FindObjectsOfType(typeof(LevelButton)).Cast<LevelButton>().OrderBy(b => b.name).ToArray();
		// Only level 3 is locked, because only levels 1 and 2 are unlocked.
		Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.lockSprite.activeSelf));
		Assert.Equal(new[] { false, true, false }, buttons.Select(b => b.dreamSprite.activeSelf));

		Go("LevelButton03", "Click");
		Assert.False(Shown("LevelInfoPanel"));
		Go("LevelButton01", "Click");
		Assert.Equal("Sweet Start", Text("LevelTitle"));
		Assert.Equal("0", Text("EnergyCostLabel"));
		Assert.Equal("345", Text("BestScoreLabel"));
		Assert.Equal("1/2", Text("GhostLabel"));
		Assert.Equal("+12", Text("betstats/betLabel"));
		Assert.Equal(new[] { true, true, false }, GUIManager.Instance.levelSelectPanel.levelInfoPanel.starSection.starArr.Select(s => s.awardedSprite.enabled));
		SnakeStore.StoreProduct buffOfTheDay = StoreService.Instance.GetBuffOfTheDay();
		Assert.Equal(buffOfTheDay.defName, Text("LevelInfoPanel/0/itemName"));
		// The buff of the day costs 90 % of its regular price, using integer division. Example: a
		// regular price of 150 gives 135.
		Assert.Equal((buffOfTheDay.regPrice * 9 / 10).ToString(), Text("LevelInfoPanel/0/candyPriceLabel"));
		// Opening a level's info passes that button's gameplayData object itself to WaveManager.
		Assert.Same(buttons[0].gameplayData, WaveManager.globalGameplayData);
	}

	[Fact]
	public void ShortEnergyWarnsWithArrowUntilTheWarningIsTurnedOff()
	{
		Menu();
		UserDataManager.Instance.SetUnlockedLevel(3);
		// 50 − 45 leaves 5 energy, short of level 3's cost of 10, so the play button is disabled
		// and the warning appears.
		EnergyManager.Instance.RemoveEnergy(45);
		Go("MainMenuPanel", "Play");
		Go("LevelButton03", "Click");
		Assert.Equal("10", Text("EnergyCostLabel"));
		Assert.False(GUIManager.Instance.levelSelectPanel.levelInfoPanel.playButton.collider.enabled);
		Assert.Contains("You need 10 Zzz to play this level.", Game.Screen());
		Assert.True(Shown("ArrowZZZ_BUTTON"));

		// Once the toggle turns the warning off, opening level 3 again shows the info panel with
		// no warning.
		Game.Tap("DontShowAgainToggle", "OnClick");
		Back();
		Assert.True(!Shown("NotEnoughEnergyPanel") && !Shown("ArrowZZZ_BUTTON") && Shown("LevelInfoPanel"));
		Back();
		Go("LevelButton03", "Click");
		Assert.True(Shown("LevelInfoPanel") && !Shown("NotEnoughEnergyPanel"));
	}

	/// <summary>
	/// Holds a bet button down for that long.
	/// </summary>
	static void Hold(string button, float seconds)
	{
		Game.Tap(button, "OnPress", "true");
		Game.Wait(seconds);
		Game.Tap(button, "OnPress", "false");
	}

	static string Bet()
	{
		// Candy bet, companion target and prize, as one string.
		return Text("CandyCountLabel") + " " + Text("CompanionCountLabel") + " " + Text("PrizeCountLabel");
	}

	[Fact]
	public void HeldBetButtonsSpeedUpWithinCandyAndThresholdsAndThePlayPaysTheBet()
	{
		Menu();
		StoreService.Instance.AddCurrency(100);
		Go("MainMenuPanel", "Play");
		Go("LevelButton01", "Click");
		Go("LevelInfoPanel", "ShowBetOrContinue");
		// No bet, 10 companions, no prize; the left arrow is disabled at zero.
		Assert.Equal("0 10 0", Bet());
		Assert.False(Game.Find("LeftArrow").collider.enabled);

		Hold("RightArrow", 1f);
		// Held for one second, the bet rises by more than one step but stays well short of the
		// full 100.
		Assert.InRange(BetManager.Instance.GetCurrentBet(), 2, 30);
		Hold("RightArrow", 3f);
		// The bet stops at the 100 candy held, for 11 companions and a prize of 200, twice the
		// bet. The right arrow is then disabled.
		Assert.Equal("100 11 200", Bet());
		Assert.False(Game.Find("RightArrow").collider.enabled);
		Assert.True(Game.Find("LeftArrow").collider.enabled);

		// With more candy, a step down unlocks the right arrow; the level's 13 companions cap the bet.
		StoreService.Instance.AddCurrency(1500);
		Hold("LeftArrow", 0.1f);
		Hold("RightArrow", 5f);
		// With 1600 candy, the bet stops at 160 because of the level's cap of 13 companions; the
		// prize is 320, twice the bet.
		Assert.Equal("160 13 320", Bet());
		Go("LevelSelectPanel", "StartLevel");
		Assert.Equal(1600 - 160, StoreService.Instance.GetTotalCurrency());
		// StartLevel takes only the bet in candy; level 1 costs no energy.
		Assert.Equal(50, EnergyManager.Instance.currentEnergy);
		Assert.Equal(Scenes.Loader, Application.loadedLevelName);
		Assert.Equal("Game01", PlayerPrefs.GetString("LevelToLoad"));
	}

	[Fact]
	public void SkipBettingLevelStartsAtOnceForItsEnergyWithoutAnEarlierBet()
	{
		Menu();
		StoreService.Instance.AddCurrency(500);
		UserDataManager.Instance.SetUnlockedLevel(3);
		Go("MainMenuPanel", "Play");
		Go("LevelButton01", "Click");
		Go("LevelInfoPanel", "ShowBetOrContinue");
		Hold("RightArrow", 3f);
		// A bet placed on level 1 and then hidden must not carry over to level 3.
		Go("GUIManager", "HideBetScreen");

		Go("LevelButton03", "Click");
		Assert.False(Shown("betstats"));
		// Level 3 shows no bet section, so this tap starts it at once: no candy is spent and 10
		// energy is taken, from 50 to 40.
		Game.Tap("LevelInfoPanel", "ShowBetOrContinue");
		Assert.Equal(500, StoreService.Instance.GetTotalCurrency());
		Assert.Equal(40, EnergyManager.Instance.currentEnergy);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Game03", 10f));
		Assert.Equal("40/50", Text("EnergyLabel"));
	}

	/// <summary>
	/// In the open store: a tab and, once the other view is gone, an item tile of its grid.
	/// </summary>
	static void Pick(string tab, int tile)
	{
		Game.Tap("Tab" + tab, "OnClick");
		// Waits 1.2 s for the other view to go before tapping a tile.
		Game.Wait(1.2f);
		Game.Tap("Grid/" + tile, "OnToggleSelect", "true");
	}

	/// <summary>
	/// Buys the selected item through the confirmation dialog (if the store offers one).
	/// </summary>
	static void Buy()
	{
		Go("StorePanel", "ShowPurchaseConfirmation");
		// When no confirmation panel appears, nothing more is tapped, so tests check the balance
		// to see whether anything was bought.
		if (Shown("StorePurchaseConfirmationPanel"))
		{
			Game.Tap("StorePanel", "InitiateProductPurchase");
			Go("StorePurchaseConfirmationPanel", "Accept");
		}
	}

	static void Buy(string tab, int tile)
	{
		Pick(tab, tile);
		Buy();
	}

	static int Candy()
	{
		return StoreService.Instance.GetTotalCurrency();
	}

	static bool Owned(string product)
	{
		// A product counts as owned only when both the store flag and the saved user data agree.
		return StoreService.Instance.GetStoreProductById(product).purchased && UserDataManager.Instance.HasPurchasedProduct(product);
	}

	[Fact]
	public void StoreSellsForCandyAndRefusesOwnedItemsAndShortBalances()
	{
		Menu();
		StoreService.Instance.AddCurrency(3000);
		Go("GUIManager", "ShowStore");
		Assert.Equal("Candy", Text("storeSectionLabel"));
		Assert.Equal("3000", Text("totalCandyLabel"));

		Buy("BUNDLE", 0);
		// The bundle costs 1050, from 3000 down to 1950, and grants both Range1 and Magnet.
		Assert.Equal(1950, Candy());
		Assert.True(Owned("Range1") && Owned("Magnet"));
		Assert.Contains("multiuseLabel: Owned", Game.Screen());
		Buy("BUFFS", 0);
		// The first buff tile is the Magnet already owned, so the purchase is refused and the
		// balance stays the same.
		Assert.Equal(1950, Candy());

		Buy("ENERGY", 0);
		// With energy full, the purchase is refused and the full-energy panel shows.
		Assert.True(Shown("energyFullPanel"));
		Assert.Equal(1950, Candy());
		EnergyManager.Instance.RemoveEnergy(30);
		Buy("ENERGY", 0);
		// From 20 energy, the purchase gives 20 more for 100 candy.
		Assert.Equal(40, EnergyManager.Instance.currentEnergy);
		Assert.Equal("1850", Text("totalCandyLabel"));

		Buy("CUSTOMIZE", 2);
		// This purchase is refused: neither the balance nor Pal1's level changes.
		Assert.Equal(1850, Candy());
		Assert.Equal(1, UserDataManager.Instance.GetHeroLevel("Pal1"));
	}

	[Fact]
	public void CandyPacksFromTheBillingCatalogueStayUnpaidUntilTheServiceCompletesOne()
	{
		Menu();
		// The event list is cleared so the check below finds only the event reported by this
		// purchase.
		Upsight.reportedEvents.Clear();
		PurchasableItem failed = null;
		Action<PurchasableItem> onFailed = item => failed = item;
		Unibiller.onPurchaseFailed += onFailed;
		Go("GUIManager", "ShowStore");
		Assert.Equal(3, StoreService.Instance.GetProductList("Candy").Count);
		Pick("CANDY", 1);
		Assert.Contains("multiuseLabel: $4.99", Game.Screen());
		Buy();
		Unibiller.onPurchaseFailed -= onFailed;
		// Within the test, the billing purchase fails and no candy is added until the service
		// completes it.
		Assert.Equal("candy_tier_2", failed.Id);
		Assert.Equal(0, Candy());

		// As the billing service after a paid purchase (test only).
		Unibiller.CompletePurchaseForTest("candy_tier_2");
		Game.Wait(0.5f);
		Assert.Equal("6000", Text("totalCandyLabel"));
		Assert.Equal(6000, UserDataManager.Instance.GetCandyCollected());
		Assert.Contains("{\"economy\":{\"real_purchases\":{\"candy_tier_2_purchased\":1}}}", Upsight.reportedEvents);
		Assert.True(UserDataManager.Instance.HasDoneFirstPurchase());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void BuffBoughtInTheMenuRunsInTheNextLevelAndTheLevelStoreActivatesOneAtOnce()
	{
		Menu();
		StoreService.Instance.AddCurrency(300);
		Go("GUIManager", "ShowStore");
		// The price read as a float and truncated, to match the integer balance.
		int price = (int)StoreService.Instance.GetStoreProductById("Magnet").GetPriceFloat();
		Buy("BUFFS", 0);
		Assert.Equal(300 - price, Candy());
		Assert.True(Owned("Magnet"));
		Game.LoadLevel(1);
		Assert.True(Game.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(BuffIndicator)).Length == 1, 5f));
		// Loading the level activates the buff bought in the menu and uses it up.
		Assert.False(Owned("Magnet"));
		// Unsteered, the head runs up and down the middle: the candy of wave 1, 3 to 7 to its left, comes only by the magnet.
		Assert.True(Game.RunUntil(() => GameManager.Instance.GetCollectedCandyTotal() > 0, 15f));
		Assert.True(Mathf.Abs(GameManager.snake.head.cachedTransform.position.x) < 1f);

		Go("HUDManager", "ShowStore");
		// The store opened in a level pauses play. Buying there charges again and activates the
		// buff at once.
		Assert.Equal(0f, Time.timeScale);
		Buy("BUFFS", 0);
		Assert.Equal(300 - 2 * price + GameManager.Instance.GetCollectedCandyTotal(), Candy());
		Assert.True(BuffManager.Instance.IsBuffActive("Magnet"));
		Assert.Contains("multiuseLabel: Active", Game.Screen());
		Go("StorePanel", "SendStoreClosedMessage");
		// Closing the store resumes play.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LevelKeysCycleEveryWeaponAndEveryBuffBoughtInALevelRunsAtOnceAndNotInTheNext()
	{
		Menu();
		StoreService.Instance.AddCurrency(3000);
		Game.LoadLevel(1);
		Game.Wait(1f);
		CharacterEquipment equipment = GameManager.snake.head.equipmentManager.characterEquipment;
		Assert.Equal(new[] { "Melee2", "Melee3", "Melee4", "Range1", "Range2", "Range3", "Range4", "Melee1" },
			Enumerable.Range(0, 8).Select(i => { Game.Press(KeyCode.P); return equipment.gearID; }));
		Game.Press(KeyCode.O);
		Assert.Equal("Range4", equipment.gearID);

		string[] buffs = { "Magnet", "Shield", "CandyDuplicator", "CallAttackers", "CallCollectors", "CallDefenders", "CallScorers",
			"AttackRate", "AttackRange", "Speed", "IncreaseEnergyDrops", "EnemyAttackRate", "EnemyAttackRange" };
		Go("HUDManager", "ShowStore");
		for (int i = 0; i < buffs.Length; i++)
		{
			Buy("BUFFS", i);
		}
		Assert.All(buffs, buff => Assert.True(BuffManager.Instance.IsBuffActive(buff), buff));
		// One indicator for each of the 13 buffs.
		Assert.Equal(buffs.Length, HUDManager.Instance.overlayPanel.buffTable.GetComponentsInChildren<BuffIndicator>().Length);
		Assert.Equal(1.5f, GameManager.snake.speedMultiplier);
		Assert.Equal(2f, GameManager.snake.head.attackRateMultiplier);
		Go("StorePanel", "SendStoreClosedMessage");

		Assert.True(Game.Tap("HUDManager", "LoadNextLevel"));
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Game02", 10f));
		Game.Wait(5f);
		// Buffs bought in the previous level are gone in the next one.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(BuffIndicator)));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void PalsAreLevelledEquippedBoughtAndMadeLeaderOfTheNextSnake()
	{
		Menu();
		StoreService.Instance.AddCurrency(3500);
		Go("GUIManager", "ShowStore");
		Buy("CUSTOMIZE", 0);
		// The first customize tile raises Pal1 from level 1 to 2.
		Assert.Equal(2, UserDataManager.Instance.GetHeroLevel("Pal1"));
		Assert.Contains("+2 defense", Game.Screen());

		Buy("GEAR", 1);
		Go("StorePanel", "EquipProduct");
		Assert.Equal("Range1", UserDataManager.Instance.GetEquipment("Pal1").gearID);
		Assert.Contains("multiuseLabel: Equipped", Game.Screen());
		Go("StorePanel", "UnequipProduct");
		// Unequipping leaves an empty gear ID, and the current hero has nothing in its Gear slot.
		Assert.Equal("", UserDataManager.Instance.GetEquipment("Pal1").gearID);
		Assert.False(HeroManager.Instance.GetCurrentHero().equipmentManager.HasEquipped("Gear"));

		Go("CharacterItemView", "ChangeSelectedHero", "true");
		Assert.Equal("Pal 2", Text("currentCharacterNameLabel"));
		Assert.Equal("2000", Text("unlockPrice"));
		Buy();
		Assert.True(Owned("Pal2"));
		// Pal 2 costs 2000, which uses up the rest of the 3500 candy.
		Assert.Equal(0, Candy());
		Go("CharacterItemView", "SetCurrentHeroAsLeader");
		Assert.Equal("Pal2", UserDataManager.Instance.GetLeaderID());

		Game.LoadLevel(1);
		Game.Wait(1f);
		// The next level's snake is led by the new leader.
		Assert.Equal("Pal2", GameManager.snake.head.heroID);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void EnergyComesBackOverTimeAndForTheTimeTheGameWasClosed()
	{
		Menu();
		EnergyManager.Instance.RemoveEnergy(48);
		Go("MainMenuPanel", "Play");
		// 2 energy left, so the regeneration timer shows; 300 s later 1 unit has come back.
		Assert.Equal("2/50", Text("EnergyCounter"));
		Assert.True(Shown("EnergyTimer"));
		Game.Wait(300f);
		Assert.Equal("3/50", Text("EnergyCounter"));

		// Closed for 1000 s, with 298 s left on the unit under way: 3 more units, 198 s to the next.
		Application.Quit();
		EngineHost.Step();
		// Moves UnbiasedTime 1000 s ahead as if the game had been closed; the finally block resets
		// it.
		UnbiasedTime.Instance.offset = TimeSpan.FromSeconds(1000);
		try
		{
			Game.Start(false);
			Assert.True(Game.RunUntil(Game.MainMenuUp, 60f));
			// 3 energy plus the 3 units regained while closed gives 6. 150 s later it is still 6
			// with 48 s to go; 60 s more brings 7.
			Assert.Equal(6, EnergyManager.Instance.currentEnergy);
			Game.Wait(150f);
			Assert.Equal(6, EnergyManager.Instance.currentEnergy);
			Game.Wait(60f);
			Assert.Equal(7, EnergyManager.Instance.currentEnergy);
		}
		finally
		{
			UnbiasedTime.Instance.offset = TimeSpan.Zero;
		}
	}

	[Fact]
	public void UnequippedGearTakesItsStatsAlongAndLeavesTheLeadersEmptySlotAlone()
	{
		Menu();
		StoreService.Instance.AddCurrency(2000);
		Go("GUIManager", "ShowStore");
		Pick("GEAR", 0);
		Go("StorePanel", "UnequipProduct");
		// Unequipping the leader's first gear tile takes its damage along, leaving 0.
		Assert.Equal(0, HeroManager.Instance.GetCurrentHero().equipmentManager.GetTotalEquipmentValue("damage"));

		// Pal 2 comes with the stick; taking it off Pal 2 finds nothing to take off Pal 1, the leader.
		Go("CharacterItemView", "ChangeSelectedHero", "true");
		Buy();
		Pick("GEAR", 0);
		Go("StorePanel", "UnequipProduct");
		// Pal 2's gear slot is emptied, and no error comes from the leader's slot, which was
		// already empty.
		Assert.Equal("", UserDataManager.Instance.GetEquipment("Pal2").gearID);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ChangingHeroInTheGearSectionMovesThePreviewAndTheLeaderButtonsToTheNewHero()
	{
		Menu();
		StoreService.Instance.AddCurrency(2000);
		Go("GUIManager", "ShowStore");
		Game.Tap("TabGEAR", "OnClick");
		Game.Wait(1.2f);
		CharacterItemView view = GUIManager.Instance.storePanel.characterItemView;
		// For the current leader, only the is-leader button is shown.
		Assert.True(view.isLeaderButton.activeSelf);

		Go("CharacterItemView", "ChangeSelectedHero", "true");
		Hero pal2 = HeroManager.Instance.GetCurrentHero();
		Assert.Equal("Pal2", pal2.heroID);
		// The preview follows the newly selected hero, and its animation runs in physics time.
		Assert.True(pal2.cachedAnimation.animatePhysics);
		// Pal 2 is not yet owned, so none of the leader buttons shows.
		Assert.False(view.isLeaderButton.activeSelf || view.makeLeaderButton.activeSelf || view.cantMakeLeaderButton.activeSelf);

		Buy();
		Assert.True(Owned("Pal2"));
		// Once Pal 2 is bought, it can be made leader.
		Assert.True(view.makeLeaderButton.activeSelf);
		Assert.False(view.isLeaderButton.activeSelf);
	}
}
