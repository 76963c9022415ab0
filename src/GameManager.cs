using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Main game manager in charge of the overall game state where main game related events occur.
/// </summary>
public class GameManager : MonoSingleton<GameManager> {
	/// <summary>
	/// These lazy scene lookups are cached in statics. They search again only while the cached
	/// object is null, for example after a scene reload destroys it.
	/// </summary>
	public static GameCamera gameCamera {
		get {
			if (_gameCamera == null) {
				_gameCamera = FindObjectOfType<GameCamera>();
			}
			return _gameCamera;
		}
	}

	public static Snake snake {
		get {
			if (_snake == null) {
				_snake = FindObjectOfType<Snake>();
			}
			return _snake;
		}
	}

	public static WaveManager waveManager {
		get {
			if (_waveManager == null) {
				_waveManager = FindObjectOfType<WaveManager>();
			}
			return _waveManager;
		}
	}

	// State
	[System.NonSerialized]
	public int collectedCandy = 0;
	[System.NonSerialized]
	public int extraCollectedCandy = 0;
	[System.NonSerialized]
	public int buffCollectedCandy = 0;
	[System.NonSerialized]
	public int maxSnakeLength = 20;
	[System.NonSerialized]
	public int oneStarScore = 0;
	[System.NonSerialized]
	public int twoStarScore = 0;
	[System.NonSerialized]
	public int threeStarScore = 0;
	[System.NonSerialized]
	public int lastWaveHeroEnergy = 0;

	// Scoring.
	private int levelScore = 0;
	private int ghostScore = 0;
	private int candyScore = 0;

	// Collectable stats.
	[System.NonSerialized]
	public int collectedButterflies = 0;
	[System.NonSerialized]
	public int collectedTreasures = 0;

	[System.NonSerialized]
	public int collectedEnergy = 0;
	[System.NonSerialized]
	public int startingEnergyValue = 0;

	// Drop stat.
	[System.NonSerialized]
	public int maxCandyDrops = 0;
	[System.NonSerialized]
	public float averageCandyDrop = 0f;
	[System.NonSerialized]
	public int remainingCandyDrops = 0;
	private float candyDropDelta = 0f;
	[System.NonSerialized]
	public int maxZzzDrops = 0;
	[System.NonSerialized]
	public float averageZzzDrop = 0f;
	[System.NonSerialized]
	public int remainingZzzDrops = 0;
	private float zzzDropDelta = 0f;

	// Kill stat.
	private int totalEnemyCount = 0;

	// Buff related.
	private float extraEnergyDropPercentage = 0f;
	private float extraZZZDrops = 0f;
	private int extraZZZDropped = 0;

	// Music
	private static UniqueRandomSequence musicRandomIndex = null;

	private string[] musicFileNames = new string[]{"Skool", "Spooked", "Twisted", "Weirdo Drums"};

    public bool gameOver = false;
    private bool levelWon = false;

    public bool characterUnlocked = false;

	// Internal use.
	static private GameCamera _gameCamera;
	static private Snake _snake;
	static private WaveManager _waveManager;

	public override void Init() {
		GraphicsQualityManager.Instance.ResetQuality();
	}

	/// <summary>
	/// Start callback.
	/// </summary>
	private IEnumerator Start() {
        gameCamera.SetFade(1f);
        yield return new WaitForSeconds(0.25f);
        gameCamera.FadeIn(0.5f);

        gameOver = false;
        levelWon = false;

		// Save score thresholds.
		oneStarScore = waveManager.gameplayData.levelData.oneStarScore;
		twoStarScore = waveManager.gameplayData.levelData.twoStarScore;
		threeStarScore = waveManager.gameplayData.levelData.threeStarScore;

		// Start playing music.
		if (musicRandomIndex == null) {
			// The random sequence is static, so music choice continues across scene reloads.
			musicRandomIndex = new UniqueRandomSequence(musicFileNames.Length, false);
		}
		AudioManager.PlayMusic("Audio/Music/" + musicFileNames[musicRandomIndex.nextValue], true);

		// Snake max lenght.
		maxSnakeLength = waveManager.gameplayData.GetTotalPalCount() + 1;
		totalEnemyCount = waveManager.gameplayData.GetTotalEnemyCount();

		// Load next gameplay data if exists.
		WaveManager.globalGameplayData = GameplayDataManager.Instance.GetGameplayData(waveManager.gameplayDataFileName);
		WaveManager.nextGlobalGameplayData = GameplayDataManager.Instance.GetNextGameplayData(waveManager.gameplayDataFileName);

		StartGame();
	}

	/// <summary>
	/// Debug input handling.
	/// </summary>
	private void Update() {
		// E forces a win and F forces a loss in development builds only.
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.E)) {
			EndGame(true);
		}
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.F)) {
			EndGame(false);
		}
	}

	/// <summary>
	/// On enable, subscribe events.
	/// </summary>
	private void OnEnable() {
		EventManager<int>.AddListener("SNAKE.CANDY_COLLECTED", OnCandyCollected);
		EventManager<int>.AddListener("SNAKE.EXTRA_CANDY_COLLECTED", OnExtraCandyCollected);
		EventManager<int>.AddListener("GAMEPLAY_BUFF_CANDY_COLLECTED", OnBuffCandyCollected);
		EventManager<Enemy>.AddListener("SNAKE.ENEMY_KILLED", OnEnemyKilled);
		EventManager<Butterfly>.AddListener("SNAKE.GAMEPLAY_BUTTERFLY_COLLECTED", OnButterflyCollected);
		EventManager.AddListener("SNAKE.GAMEPLAY_TREASURE_COLLECTED", OnTreasureCollected);
		EventManager<int>.AddListener("SNAKE.ENERGY_COLLECTED", OnEnergyCollected);
		EventManager<float>.AddListener("BUFF_INCREASE_ENERGY_DROP_ACTIVATED", OnEnergyDropBuffActivated);
		EventManager<float>.AddListener("BUFF_INCREASE_ENERGY_DROP_DEACTIVATED", OnEnergyDropBuffDeactivated);
	}

	/// <summary>
	/// On disable, unsubscribe events.
	/// </summary>
	private void OnDisable() {
		EventManager<int>.RemoveListener("SNAKE.CANDY_COLLECTED", OnCandyCollected);
		EventManager<int>.RemoveListener("SNAKE.EXTRA_CANDY_COLLECTED", OnExtraCandyCollected);
		EventManager<int>.RemoveListener("GAMEPLAY_BUFF_CANDY_COLLECTED", OnBuffCandyCollected);
		EventManager<Enemy>.RemoveListener("SNAKE.ENEMY_KILLED", OnEnemyKilled);
		EventManager<Butterfly>.RemoveListener("SNAKE.GAMEPLAY_BUTTERFLY_COLLECTED", OnButterflyCollected);
		EventManager.RemoveListener("SNAKE.GAMEPLAY_TREASURE_COLLECTED", OnTreasureCollected);
		EventManager<int>.RemoveListener("SNAKE.ENERGY_COLLECTED", OnEnergyCollected);
		EventManager<float>.RemoveListener("BUFF_INCREASE_ENERGY_DROP_ACTIVATED", OnEnergyDropBuffActivated);
		EventManager<float>.RemoveListener("BUFF_INCREASE_ENERGY_DROP_DEACTIVATED", OnEnergyDropBuffDeactivated);
	}

	/// <summary>
	/// Construite the level.
	/// </summary>
	public void StartGame() {
		BuffManager.Instance.ActivateAllBoughtBuffs();

		// Dorvero reset.
		EventManager.Broadcast("DORVERO.GAMEPLAY_RESET");

		// Generate all enemies.
		WaveManager.Instance.Invoke("SpawnNextWave", 3f);

		// Update score.
		HUDManager.Instance.overlayPanel.UpdateScore(true);
		HUDManager.Instance.overlayPanel.SetCandyCount(0);
		
		// Show level name.
		HUDManager.Instance.ShowCardinalMessage(Language.Get(waveManager.gameplayData.levelData.levelNameKey), 1f);

		// Reset collectable stats.
		collectedButterflies = 0;

		// Reset drop stats.
		maxCandyDrops = waveManager.gameplayData.levelData.totalDroppedCandy;
		// Division is by the enemy count from WaveManager. With zero enemies the float average
		// becomes infinity or NaN rather than throwing.
		averageCandyDrop = ((float)maxCandyDrops)/waveManager.GetTotalEnemyCount();
		remainingCandyDrops = maxCandyDrops;
		maxZzzDrops = waveManager.gameplayData.levelData.totalDroppedZzz;
		averageZzzDrop = ((float)maxZzzDrops)/waveManager.GetTotalEnemyCount();
		remainingZzzDrops = maxZzzDrops;

		// If the energy is 0, add one to allow player to toggle the dash button.
		if (EnergyManager.Instance.currentEnergy <= 0) {
			EnergyManager.Instance.SetEnergy(1);
		}
		startingEnergyValue = EnergyManager.Instance.currentEnergy;

        string levelStartedEvent = string.Format("level_{0}_started", waveManager.gameplayData.levelData.levelNumber);
        UpsightService.Instance.ReportEvent(levelStartedEvent, 1, "user_actions", "game_progress", "level_progress");
	}

    /// <summary>
    /// Ends the game.
    /// </summary>
    public void EndGame(bool levelWin) {
        GameCamera.followTarget = false;

        gameOver = true;

        if (levelWin) {
            StartCoroutine(LevelWonCoroutine());
        } else {
            StartCoroutine(LevelFailedCoroutine());
        }
	}

    private IEnumerator LevelWonCoroutine()
    {
        AudioManager.PlayMusic("Audio/Music/You Win", false);
        EventManager.Broadcast("SNAKE.ALL_WAVES_DONE", MessengerMode.DONT_REQUIRE_LISTENER);
        yield return new WaitForSeconds(3f);
        levelWon = true;
        int extraBetPals = GetExtraBetPals();
        int betToRecord = 0;

        if (snake.GetCompanionCount() >= BetManager.Instance.GetCompanionTarget()) {
            StoreService.Instance.AddCurrency(BetManager.Instance.GetCurrentPrize(extraBetPals));
        }

        characterUnlocked = false;
        // Character not unlocked
            
        if (StoreService.Instance.storeInitialized) {
            // Reaching level N unlocks the pal "Pal{N+1}". It is bought with virtual currency only
            // when the store is ready and the pal is not already owned.
            string palID = GetUnlockablePalIdString();

            if (!UserDataManager.Instance.HasPurchasedProduct(palID)) {
                StoreService.Instance.MakeVirtualCurrencyPurchase(StoreService.Instance.GetStoreProductById(palID), false);
                characterUnlocked = true;
            }
        }
        
        // On success this records the companion target. On failure it records a negative
        // shortfall, for example 7 of 10 pals records -3.
        betToRecord = snake.GetCompanionCount() >= BetManager.Instance.GetCompanionTarget() ? BetManager.Instance.GetCompanionTarget() : snake.GetCompanionCount() - BetManager.Instance.GetCompanionTarget();

        // Unlocking is based on level number plus one. This runs before progress is saved to the
        // server below.
        UserDataManager.Instance.SetUnlockedLevel(waveManager.gameplayData.levelData.levelNumber + 1);

        string levelWinEvent = string.Format("level_{0}_won", waveManager.gameplayData.levelData.levelNumber);
        UpsightService.Instance.ReportEvent(levelWinEvent, 1, "user_actions", "game_progress", "level_progress");

        Debug.Log("Level number: " + waveManager.gameplayData.levelData.levelNumber);
        if (waveManager.gameplayData.levelData.levelNumber >= 3) {
            Debug.Log("Starting coroutine for rate prompt");
            StartCoroutine(ShowRatePromptDelayed(4));
        }

        UserDataManager.Instance.SetLevelProgress(waveManager.gameplayData.levelData.levelNumber, waveManager.gameplayData.levelData.levelArea,
            GetStarsWon(), GetTotalScore() + BetManager.Instance.GetCurrentPrizeScore(extraBetPals),  collectedTreasures, collectedButterflies, betToRecord);

        UpdateScoreLeaderboards();
        // The end-game coroutine runs alongside this one. Waiting one frame lets it start before
        // the server save is issued.
        StartCoroutine(EndGameCoroutine(true));
        yield return null;
        UserDataManager.Instance.SaveToServer();

    }

    private IEnumerator LevelFailedCoroutine() {
        AudioManager.PlayMusic("Audio/Music/You Died", false);
        // Level Lost
        int extraBetPals = GetExtraBetPals();
        // int.MinValue marks a lost level, which sets it apart from any shortfall value a won
        // level could record.
        int betToRecord = int.MinValue;

        string levelLostEvent = string.Format("level_{0}_lost", waveManager.gameplayData.levelData.levelNumber);
        UpsightService.Instance.ReportEvent(levelLostEvent, 1, "user_actions", "game_progress", "level_progress");

        UserDataManager.Instance.SetLevelProgress(waveManager.gameplayData.levelData.levelNumber, waveManager.gameplayData.levelData.levelArea, 
            GetStarsWon(), GetTotalScore() + BetManager.Instance.GetCurrentPrizeScore(extraBetPals), collectedTreasures, collectedButterflies, betToRecord);

        UpdateScoreLeaderboards();
        StartCoroutine(EndGameCoroutine(false));
        yield return null;
        UserDataManager.Instance.SaveToServer();
    }

	/// <summary>
	/// Behavior after short delay after the end of the game.
	/// </summary>
	private IEnumerator EndGameCoroutine(bool levelWin) {
		yield return new WaitForSeconds(1f);
        HUDManager.Instance.GameOver(levelWin);
        // The game freezes from here on. The rate prompt coroutine therefore waits in real
        // seconds, and restart, continue and quit must set timeScale back to 1.
        Time.timeScale = 0;

		// Give extra candy for collected treasures.
		int treasurePercentage = (int)(MonoSingleton<GameManager>.Instance.GetCollectedTreasurePercentage() * 100);
		float totalCandyTreasure = waveManager.gameplayData.levelData.maxTreasureCandy;
		float totalEnergyTreasure = waveManager.gameplayData.levelData.maxTreasureZzz;
		int candyTreasureReward = (int)(totalCandyTreasure * treasurePercentage / 100);
		int energyTreasureReward = (int)(totalEnergyTreasure * treasurePercentage / 100);
		StoreService.Instance.AddCurrency(candyTreasureReward);
		EnergyManager.Instance.AwardEnergy(energyTreasureReward);

		if (levelWin) {
            UpdateAchievements();

            StartCoroutine(UpdateLevelAreaAchievements(waveManager.gameplayData.levelData.levelArea));
		}

		// If the player has the target number of companions, he can keep the candy too.
		if (snake.GetCompanionCount() >= BetManager.Instance.GetCompanionTarget()) {
			UserDataManager.Instance.IncrementCandyCollected(BetManager.Instance.GetCurrentPrize(GetExtraBetPals()));
		}
	}

	private IEnumerator ShowRatePromptDelayed(float seconds) {
		yield return StartCoroutine(SnakeTools.WaitForRealSeconds(seconds));
		UniRateService.Instance.CallRatePrompt();
	}
	
	/// <summary>
	/// Retry this gameplay.
	/// </summary>
	public void RestartGame(){
		float energyCost = EnergyManager.Instance.GetCostToPlay(waveManager.gameplayData.levelData.levelNumber);
		// Restarting charges only the fraction of the play cost matching wave progress. The result
		// is truncated when it is removed.
		energyCost *= waveManager.GetWaveProgressPercentage();

		PlayerPrefs.SetString("LevelToLoad", Application.loadedLevelName);
		EnergyManager.Instance.RemoveEnergy((int)energyCost);
		Time.timeScale = 1;
        Application.LoadLevel("Loader");
	}

    public void ContinueGame() {
        Time.timeScale = 1;
        // Energy is restored to the value saved at the last wave. The game state flags are cleared
        // so play resumes where it stopped.
        EnergyManager.Instance.SetEnergy(lastWaveHeroEnergy);
        GameCamera.followTarget = true;
        gameOver = false;
        levelWon = false;
    }
	
	/// <summary>
	/// Go to the next level or quit if game is over.
	/// </summary>
	public void LoadNextLevel() {
		if (WaveManager.nextGlobalGameplayData != null) {
			PlayerPrefs.SetString("LevelToLoad", WaveManager.nextGlobalGameplayData.levelData.levelSceneName);
            // The cost is taken at the next level number, matching the level being loaded.
            EnergyManager.Instance.RemoveEnergy(EnergyManager.Instance.GetCostToPlay(waveManager.gameplayData.levelData.levelNumber + 1));
			WaveManager.globalGameplayData = WaveManager.nextGlobalGameplayData;
			Time.timeScale = 1;
            Application.LoadLevel("Loader");
		} else {
			// Game over.
			Quit();
		}
	}
	
	/// <summary>
	/// Quit the game.
	/// </summary>
	public void Quit(){
		PlayerPrefs.SetString("LevelToLoad", "MainMenu");
		Time.timeScale = 1;
        Application.LoadLevel("Loader");
	}

	/// <summary>
	/// Returns the amount of candy should drop from an enemy.
	/// </summary>
	public int GetCandyDrop() {
		// No more drop left to give.
		if (WaveManager.Instance.GetAliveEnemies().Length == 0 && 
			WaveManager.Instance.GetCurrentWave() >= WaveManager.Instance.GetTotalWaveNumber()) {
			// Once the last wave is cleared and nothing is alive, whatever is left of the level's
			// candy budget is handed out in one go. This can be zero, and it can be negative if
			// earlier rolls overshot the budget.
			return remainingCandyDrops;
		}

		// The delta carries the running shortfall between the average and what was actually
		// dropped, so later drops drift back toward the average. Example: average 2.5, first drop
		// 1 makes the delta 1.5, so the next roll spans 1.5 to 4. The lower bound is the delta
		// itself, and Mathf.Max of a single value returns that value.
		int dropped = Mathf.FloorToInt(Random.Range(Mathf.Max(0 + candyDropDelta), averageCandyDrop + candyDropDelta));
		candyDropDelta += (averageCandyDrop - dropped);
		remainingCandyDrops -= dropped;
		return dropped;
	}

	/// <summary>
	/// Returns the amount of zzz should drop from an enemy.
	/// </summary>
	public int GetZzzDrop() {
		// No more drop left to give.
		if (WaveManager.Instance.GetAliveEnemies().Length == 0 && 
		    WaveManager.Instance.GetCurrentWave() >= WaveManager.Instance.GetTotalWaveNumber())
		{
			return remainingZzzDrops;
		}

		// This uses the same delta smoothing as candy drops. The energy buff percentage
		// accumulates fractional bonus energy across kills.
		int dropped = Mathf.FloorToInt(Random.Range(Mathf.Max(0 + zzzDropDelta), averageZzzDrop + zzzDropDelta));
		extraZZZDrops += dropped*extraEnergyDropPercentage;
		zzzDropDelta += (averageZzzDrop - dropped);
		// The remaining budget is reduced by the base drop only. The buff bonus added below does
		// not count against the level's energy budget.
		remainingZzzDrops -= dropped;
		// Only whole units of bonus energy are added to the drop. The fraction is kept for later
		// kills, so a 0.3 bonus pays out one extra unit about every fourth kill.
		if (extraZZZDrops >= 1) {
			dropped += ((int)extraZZZDrops);
			extraZZZDropped += ((int) extraZZZDrops);
			extraZZZDrops -= (int)extraZZZDrops;
		}
		return dropped;
	}

	/// <summary>
	/// Gets the total butterfly count.
	/// </summary>
	public int GetTotalButterflies () {
		return waveManager.gameplayData.GetTotalButterflyCount();
	}

	/// <summary>
	/// Gets the collected treasure percentage from 0 to 1;
	/// </summary>
	public float GetCollectedTreasurePercentage() {
		if (waveManager.GetTotalTreasureCount() <= 0) {
			return 0;
		}
		return ((float)collectedTreasures)/waveManager.GetTotalTreasureCount();
	}

	public int GetCollectedCandyTotal() {
		return collectedCandy + extraCollectedCandy + buffCollectedCandy;
	}

	/// <summary>
	/// Gets wheter the bet is complete.
	/// </summary>
	public bool IsBetCompleted() {
		if (snake.GetCompanionCount() >= BetManager.Instance.GetCompanionTarget()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the total combined score.
	/// </summary>
	public int GetTotalScore() {
		return levelScore + ghostScore + candyScore;
	}

	/// <summary>
	/// Gets the level score.
	/// </summary>
	public int GetLevelScore() {
		return levelScore;
	}

	/// <summary>
	/// Gets the ghost score.
	/// </summary>
	public int GetGhostScore() {
		return ghostScore;
	}

	/// <summary>
	/// Gets the candy score.
	/// </summary>
	public int GetCandyScore() {
		return candyScore;
	}

	/// <summary>
	/// Gets whether the level is over.
	/// </summary>
	/// <returns><c>true</c>, if level is over, <c>false</c> otherwise.</returns>
	public bool IsLevelOver() {
		return gameOver;
	}
	
	/// <summary>
	/// Gets whether the level is won.
	/// </summary>
	/// <returns><c>true</c>, if level is over, <c>false</c> otherwise.</returns>
	public bool IsLevelWon() {
		return levelWon;
	}

    /// <summary>
    /// Updates the level area achievements for the game
    /// </summary>
    private IEnumerator UpdateLevelAreaAchievements(string levelAreaStr) {

        List<LevelProgress> levelProgressList = UserDataManager.Instance.GetLevelProgressList();

        int clearedLevels = 0;
        int totalClearedLevels = 0;
        foreach (LevelProgress levelProgress in levelProgressList) {

            if (levelProgress.starsCollected > 0) {

                // Counts cleared levels in the correct HubArea
                if (levelProgress.levelArea == levelAreaStr)
                    clearedLevels++;

                // Counts total cleared levels
                totalClearedLevels++;
            }
            // One list entry is processed per frame to spread the work across frames.
            yield return null;
        }

        // Check if 12 levels have already been cleared - 5 from School, 3 from Circus and 4 from Amusement
        if (totalClearedLevels >= 12) {
            AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.GAIN_3_STARS_12_LEVELS);
        }

        // Check if enough levels have been cleared in the hub area
        if (clearedLevels >= 5) {
            // School needs 5 cleared levels. Circus and Amusement need 3, but they are only
            // checked when fewer than 5 are cleared in the area.
            if (levelAreaStr.Contains("School")) {
                AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.GAIN_3_STARS_SCHOOL);
            }
        } else if (clearedLevels >= 3) {
            if (levelAreaStr.Contains("Circus")) {
                AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.GAIN_3_STARS_CIRCUS);
            } else if (levelAreaStr.Contains("Amusement")) {
                AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.GAIN_3_STARS_AMUSEMENT);
            }
        }
    }

	/// <summary>
	/// Updates the achievements for the game
	/// </summary>
	private void UpdateAchievements() {
		int companionTarget = BetManager.Instance.GetCompanionTarget();
		int companionCount = snake.GetCompanionCount();
		if (companionCount >= companionTarget) {
			if (BetManager.Instance.GetCurrentBet() >= 100)
				AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.COMPLETE_1_BET_100_CANDY);
			if (companionTarget >= 12)
				AchievementManager.Instance.ReportIncrementalProgress(EAchivement.COMPLETE_10_BETS_12_PALS,1);
			if (companionTarget >= 15)
				AchievementManager.Instance.ReportIncrementalProgress(EAchivement.COMPLETE_20_BETS_15_PALS,1);
			if (companionTarget >= 20)
				AchievementManager.Instance.ReportIncrementalProgress(EAchivement.COMPLETE_10_BETS_20_PALS,1);
		}

		if (companionCount >= 20) {
			AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.FINISH_LEVEL_20_PALS);
		}
	}

    /// <summary>
    /// Updates the scoreleaderboards.
    /// </summary>
    private void UpdateScoreLeaderboards() {

        GameSocialService.Instance.ReportScoreToLeaderboard(GetTotalScore(), waveManager.gameplayData.levelData.androidLeaderboardId);
        GameSocialService.Instance.ReportScoreToGeneralLeaderboard(UserDataManager.Instance.GetTotalPlayerScore());
    }

	/// <summary>
	/// Gets the number of stars won.
	/// </summary>
	/// <returns>The stars won.</returns>
	private int GetStarsWon() {
		// The score includes the bet prize score for up to 10 extra pals. This must match the
		// score passed to SetLevelProgress, or the stored stars and score disagree.
		int score = GetTotalScore() + BetManager.Instance.GetCurrentPrizeScore(GetExtraBetPals());

		if (score >= threeStarScore) {
            return 3;
        }
        else if (score >= twoStarScore) {
            return 2;
        }
        else if (score >= oneStarScore) {
            return 1;
        }
        else {
            return 0;
        }
	}
	
	/// <summary>
	/// Gets the extra bet pals.
	/// </summary>
	/// <returns>The extra bet pals.</returns>
	private int GetExtraBetPals() {
		// Only pals above the target count, capped at 0 to 10. Example: target 10 with 14 pals
		// gives 4, and with 25 pals gives 10.
		return Mathf.Clamp(snake.GetCompanionCount() - BetManager.Instance.GetCompanionTarget(),0,10);
	}

    /// <summary>
    /// Gets the score with multipliers.
    /// </summary>
    /// <returns>The score with multipliers.</returns>
    /// <param name="originalScore">Original score.</param>
    public int GetScoreWithMultipliers(int originalScore) {
        return (int)(originalScore * waveManager.gameplayData.levelData.scoreMultiplier * snake.GetScoreMultiplier());
    }

	/// <summary>
	/// Gets the unlockable pal identifier.
	/// </summary>
	/// <returns>The unlockable pal identifier.</returns>
	public string GetUnlockablePalIdString() {
		return string.Format("Pal{0}",waveManager.gameplayData.levelData.levelNumber+1);
	}

    /// <summary>
    /// Pause the game for the specified amount of seconds.
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    public void PauseForSeconds(float seconds)
    {
        StartCoroutine(DorveroTools.PauseForSeconds(seconds));
    }

	#region Event handling.

    /// <summary>
    /// Raises the candy collected event.
    /// </summary>
    /// <param name="candyValue">Candy value.</param>
    private void OnCandyCollected (int candyValue) {
        collectedCandy += candyValue;
        HUDManager.Instance.UpdateHUDCandyCollected();

        candyScore += candyValue;
        HUDManager.Instance.UpdateScore();
    }

    /// <summary>
    /// Raises the extra candy collected event.
    /// </summary>
    private void OnExtraCandyCollected(int candyCollected){
        extraCollectedCandy += candyCollected;
        HUDManager.Instance.UpdateHUDCandyCollected();

        candyScore += candyCollected;
        HUDManager.Instance.UpdateScore();
    }

    /// <summary>
    /// Raises the buff candy collected event.
    /// </summary>
    private void OnBuffCandyCollected(int candyCollected){
        buffCollectedCandy += candyCollected;
        HUDManager.Instance.UpdateHUDCandyCollected();

        candyScore += candyCollected;
        HUDManager.Instance.UpdateScore();
    }

	/// <summary>
	/// Raises the enemy killed event.
	/// </summary>
	/// <param name="killedEnemy">Enemy killed.</param>
	private void OnEnemyKilled (Enemy killedEnemy) {
		levelScore += GetScoreWithMultipliers(killedEnemy.GetEnemyScore());
		HUDManager.Instance.UpdateScore();
	}

	/// <summary>
	/// Raises the ghost collected event.
	/// </summary>
	/// <param name="ghostCollected">Ghost collected.</param>
	private void OnButterflyCollected (Butterfly ghostCollected) {
        ghostScore += GetScoreWithMultipliers(ghostCollected.scoreValue);
		collectedButterflies ++;
		// Avoid going over total butterfly count due to stacking butterflies.
		if (collectedButterflies > totalEnemyCount) {
			collectedButterflies = totalEnemyCount;
		}
		HUDManager.Instance.UpdateScore();
	}

	/// <summary>
	/// Raises the treasure collected event.
	/// </summary>
	private void OnTreasureCollected () {
		collectedTreasures ++;
	}

	/// <summary>
	/// Raises the zzz collected event.
	/// </summary>
	private void OnEnergyCollected (int energyCount) {
		collectedEnergy += energyCount;
		// Collected energy also adds to the candy score.
		candyScore += energyCount;
		HUDManager.Instance.UpdateScore();
	}

	private void OnEnergyDropBuffActivated(float extraEnergyPercentage) {
		this.extraEnergyDropPercentage += extraEnergyPercentage;
	}

	private void OnEnergyDropBuffDeactivated(float extraEnergyPercentage) {
		// This is floored at zero so that deactivation events that don't match activations cannot
		// make the bonus negative.
		this.extraEnergyDropPercentage = Mathf.Max(this.extraEnergyDropPercentage - extraEnergyPercentage, 0);
	}

	#endregion
}
