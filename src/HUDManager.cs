using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the HUD of the game.
/// </summary>
public class HUDManager : MonoSingleton<HUDManager>
{
    //
	// Public variables
	//

	/// <summary>
	/// Reference to the overlay panel.
	/// </summary>
	public HUDPanel overlayPanel;
	/// <summary>
	/// Reference to the game over panel.
	/// </summary>
	public GUIPanelBase gameOverPanel;
	/// <summary>
	/// Reference to the level complete panel.
	/// </summary>
	public GUIPanelBase levelCompletePanel;
	/// <summary>
	/// Reference to the pause panel.
	/// </summary>
	public GUIPanelBase pausePanel;
    /// <summary>
    /// Background transparency that shows when store/pause/gameover is present.
    /// </summary>
	public GUIPanelBase backgroundTransparencyPanel;
	/// <summary>
	/// Reference to the store panel.
	/// </summary>
	public StorePanel storePanel;
	/// <summary>
	/// Reference to the player health bar panel.
	/// </summary>
	public GUIPanelBase playerBarPanel;
    /// <summary>
    /// Reference to the panel that contains all health bars in scene.
    /// </summary>
	public UIPanel healthBarsPanel;
    /// <summary>
    /// Reference to the countdown panel.
    /// </summary>
	public CountdownPanel countdownPanel;
    
    /// <summary>
    /// Enemy turned candy message label.
    /// </summary>
    public UILabel messageLabelCardinal;
    /// <summary>
    /// Candy collected message label.
    /// </summary>
    public UILabel messageLabelChocolate;

    /// <summary>
    /// The previous timeScale of Time.
    /// </summary>
    private float previousTimeScale;

    //
    // Events
    //

    /// <summary>
    /// Initialiaze the event's listeners.
    /// </summary>
    private void OnEnable()
    {
        // Each add has a matching remove in OnDisable so a disabled or destroyed HUD does not keep
        // getting events.
        EventManager.AddListener("SNAKE.ENERGY_UPDATED", OnEnergyUpdated);
        EventManager<StorePanel.EStoreSection>.AddListener("SNAKE.STORE_OPEN", OnStoreOpened);
        EventManager.AddListener("SNAKE.STORE_CLOSE", OnStoreClosed);
        EventManager.AddListener("SNAKE.STORE_UPDATE_GEAR", OnStoreUpdateGear);
    }

    /// <summary>
    /// Removes the event's listeners.
    /// </summary>
    private void OnDisable()
    {
        EventManager.RemoveListener("SNAKE.ENERGY_UPDATED", OnEnergyUpdated);
        EventManager<StorePanel.EStoreSection>.RemoveListener("SNAKE.STORE_OPEN", OnStoreOpened);
        EventManager.RemoveListener("SNAKE.STORE_CLOSE", OnStoreClosed);
        EventManager.RemoveListener("SNAKE.STORE_UPDATE_GEAR", OnStoreUpdateGear);
    }

    #region Pausing

    /// <summary>
    /// A special GameObject method used by Unity. Check manual for more info.
    /// </summary>
    /// <param name="pause">pause the code execution.</param>
    private void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause");
        // Only going to the background pauses; resuming (or starting) leaves the game running. Skips
        // the call when the game is already paused so the pause panels are not animated in a second
        // time.
        if (pause && !PauseManager.Instance.paused)
        {
            Pause();
        }
    }

    public void Pause()
    {
        PauseManager.Instance.Pause();
        // Checked again after the call, because PauseManager may refuse to pause and then no pause
        // UI should show.
        if (PauseManager.Instance.paused) 
		{
			pausePanel.Activate();
			playerBarPanel.Activate();
            backgroundTransparencyPanel.Activate();
            // Cleared so a later CountdownUnpause waits for a fresh countdown instead of seeing
            // the finished flag from the last one.
            countdownPanel.countdownFinished = false;
		}
    }

    /// <summary>
    /// No HUD animations, just pause!
    /// </summary>
    public void BackgroundPause()
    {
        PauseManager.Instance.Pause();
    }

    /// <summary>
    /// No HUD animations, just unpause!
    /// </summary>
    public void BackgroundUnpause()
    {
        PauseManager.Instance.UnPause();
    }

    public void Continue()
    {
        // The full level cost is scaled by wave progress; with a cost of 100 candy and 40%
        // progress the player pays 40.
        int continueCost = SnakeTools.ConvertEnergyToCandy(MonoSingleton<EnergyManager>.Instance.GetCostToPlay(GameManager.waveManager.gameplayData.levelData.levelNumber));
        continueCost = (int)(continueCost * GameManager.waveManager.GetWaveProgressPercentage());

        MonoSingleton<StoreService>.Instance.SubstractCurrency(continueCost);

        // Sent before Unpause and ContinueGame so listeners react before play resumes.
        EventManager.Broadcast("SNAKE.CONTINUE_SELECTED");

        Unpause();
        gameOverPanel.Deactivate();

        MonoSingleton<GameManager>.Instance.ContinueGame();
        // Held during the countdown, whose end (CountdownUnpause) releases this pause.
        PauseManager.Instance.Pause();
    }

    /// <summary>
    /// Unpauses on a button press, for use with 
    /// NGUI's inspector event handling.
    /// </summary>
    public void Unpause()
    {
        playerBarPanel.Deactivate();
        countdownPanel.Activate();

        // Time stays paused until the countdown ends; only CountdownUnpause resumes it.
        StartCoroutine(CountdownUnpause());
        
        pausePanel.Deactivate();
    }

    /// <summary>
    /// Actual pausing and resuming action
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator CountdownUnpause()
    {
        countdownPanel.StartCountdown();
		backgroundTransparencyPanel.Deactivate();

        // Polled every frame; yield return null still advances while timeScale is zero.
        while (!countdownPanel.countdownFinished)
            yield return null;

		PauseManager.Instance.UnPause();
    }

    #endregion

    /// <summary>
    /// Hides the HUD, show Gameover UI.
    /// </summary>
    public void GameOver(bool levelWin) 
    {
        if (levelWin)
        {
            levelCompletePanel.Activate();
            playerBarPanel.Activate();
        }
        else
        {
            gameOverPanel.Activate();
            playerBarPanel.Activate();

        }

        backgroundTransparencyPanel.Activate();
    }

    /// <summary>
    /// Restart the game, for use with NGUI's inspector event
    /// handling.
    /// </summary>
    public void Restart()
    {
        // Reset before the scene change because timeScale is global and stays at zero after a
        // pause.
        Time.timeScale = 1;
        MonoSingleton<GameManager>.Instance.RestartGame();
    }

    public void LoadNextLevel()
    {
        Time.timeScale = 1f;
        MonoSingleton<GameManager>.Instance.LoadNextLevel();
    }

    /// <summary>
    /// Quits the game and go back to the main menu.
    /// </summary>
    public void Quit()
    {
        Time.timeScale = 1;
        // Read when the main menu loads so it can open straight on the level select screen.
        PlayerPrefs.SetInt("ShowLevelSelect", 1);
        MonoSingleton<GameManager>.Instance.Quit();
    }

    //
	// Helper functions
	//

    /// <summary>
    /// Shows a message in the left side of the screen.
    /// </summary>
    /// <param name="message">The text displayed on cardinal messageLabel.</param>
    /// <param name="duration">The time to show this label.</param>
    
    public void ShowCardinalMessage(string message, float duration)
    {
        StartCoroutine(ShowMessageCoroutine(messageLabelCardinal, message, duration));
    }
    
    /// <summary>
    /// Shows a message on the right side.
    /// </summary>
    /// <param name="message">The text displayed on chocolate messageLabel.</param>
    /// <param name="duration">The time to show this label.</param>
    
    public void ShowChocolateMessage(string message, float duration)
    {
        StartCoroutine(ShowMessageCoroutine(messageLabelChocolate, message, duration));
    }
    
    private IEnumerator ShowMessageCoroutine(UILabel label, string message, float duration)
	{
        label.text = message;

        // The fade uses deltaTime, so it lasts about one second at a timeScale of 1 and never ends
        // while the game is paused.
        for (float t = 0; t <= 1.0f; t += Time.deltaTime)
        {
            label.alpha = t;
            yield return null;
        }

        // WaitForSeconds uses scaled time, so the hold also stops while paused.
        yield return new WaitForSeconds(duration);

        for (float t = 0; t <= 1.0f; t += Time.deltaTime)
        {
            label.alpha = 1.0f - t;
            yield return null;
        }

        // Sets alpha to exactly zero because the loop can stop a little above it.
        label.alpha = 0f;
	}
    

    public static HealthBar CreateHealthBarForCharacter(CharacterBase character)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/GUI/HealthBar")) as GameObject;
        HealthBar healthBar = go.GetComponent<HealthBar>();
        // Moved to the UI layer so the UI camera draws the bar; the new bar is parented under
        // healthBarsPanel.
        NGUITools.SetLayer(go, LayerMask.NameToLayer("UI"));
        healthBar.cachedTransform.parent = MonoSingleton<HUDManager>.Instance.healthBarsPanel.cachedTransform;
        // Scale is reset to 1 after reparenting, since the parent's scale would otherwise change
        // the size.
        healthBar.cachedTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        healthBar.SetCharacter(character);

        return healthBar;
    }
    
    /// <summary>
    /// Pooled through PrefabManager, and uses the health bar panel's layer and parent so the label
    /// draws with the health bars.
    /// </summary>
    public static PointsLabel CreatePointsLabel(Vector3 worldPosition, int value, Color labelColor)
    {
        PointsLabel pointsLabel = PrefabManager.GetInstance(PrefabManager.pointsLabelPrefab).GetComponent<PointsLabel>();
        pointsLabel.GetComponent<UILabel>().color = labelColor;
        pointsLabel.gameObject.layer = MonoSingleton<HUDManager>.Instance.healthBarsPanel.gameObject.layer;
        pointsLabel.cachedTransform.parent = MonoSingleton<HUDManager>.Instance.healthBarsPanel.cachedTransform;
        pointsLabel.cachedTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        pointsLabel.SetInfo(worldPosition, value);
        return pointsLabel;
    }

    public void UpdateHUDCandyCollected()
    {
        overlayPanel.UpdateCandyCollected();
    }

    public void UpdateScore()
    {
        overlayPanel.UpdateScore();
    }

    public void UpdateTimer(int seconds)
    {
        overlayPanel.SetTime(seconds);
    }

    public void UpdateWave(int currentWave, int totalWaves)
    {
        overlayPanel.SetWave(currentWave, totalWaves);
    }

    public void SetTimerActive(bool active)
    {
        overlayPanel.timerObject.SetActive(active);
        overlayPanel.RepositionHud();
    }

    public void UpdateSnakeLength(int currentLength)
    {
        overlayPanel.UpdateSnakeCount(currentLength);
    }

    public void AddBuffToDisplay(BuffBase buffToAdd)
    {
        overlayPanel.AddBuffToDisplay(buffToAdd);
    }

    public void RemoveBuffFromDisplay(BuffBase buffToRemove)
    {
        overlayPanel.RemoveBuffFromDisplay(buffToRemove);
    }

    public void ShowStoreInView(StorePanel.EStoreSection storeSection)
    {
        storePanel.ActivateInView(storeSection);
        // Pauses time without the pause panels or countdown; HideStore resumes at once.
        BackgroundPause();
    }

    public void ShowStore()
    {
        ShowStoreInView(StorePanel.EStoreSection.BUFFS);
    }

    public void HideStore()
    {
        storePanel.Deactivate();
        BackgroundUnpause();
    }

    #region Events

    //
    // Event Handling
    //

    #region Energy
    private void OnEnergyUpdated()
    {
        Debug.Log("OnEnergyUpdated");
        overlayPanel.UpdateEnergyBar();
    }
    #endregion

    #region Store

    private void OnStoreOpened(StorePanel.EStoreSection storeSection)
    {
        ShowStoreInView(storeSection);
    }

    private void OnStoreClosed()
    {
        HideStore();
    }

    private void OnStoreUpdateGear()
    {
        storePanel.OnStoreUpdateGear();
    }

    #endregion

    #endregion

}
