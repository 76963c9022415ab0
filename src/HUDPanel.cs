using UnityEngine;
using System.Text;
using System.Collections;

/// <summary>
/// Handles the panel that indicates how much time left is there in the game.
/// </summary>
public class HUDPanel : GUIPanelBase
{
    #region Inspector vars

    /// <summary>
    /// Whether to show the FPS label or not.
    /// </summary>
    public bool showFPS;
    /// <summary>
    /// Reference to the Candy Count label
    /// </summary>
    public UILabel candyCounterLabel;
    /// <summary>
    /// Reference to the score label.
    /// </summary>
    public UILabel scoreCounterLabel;
    /// <summary>
    /// Reference to the snake length label.
    /// </summary>
    public UILabel snakeCountLabel;
    /// <summary>
    /// Reference to the timer label.
    /// </summary>
    public UILabel timerLabel;
    /// <summary>
    /// Reference to the wave count label.
    /// </summary>
    public UILabel waveLabel;
    /// <summary>
    /// Bet information.
    /// </summary>
    public GameObject betInfo;
    /// <summary>
    /// Shows BetManager's companion target whenever the level allows betting.
    /// </summary>
    public UILabel betCompanionLabel;
    /// <summary>
    /// Reference to the fps counter label.
    /// </summary>
    public UILabel fpsCounterLabel;
    /// <summary>
    /// Reference to the mem counter label.
    /// </summary>
    public UILabel memCounterLabel;
    /// <summary>
    /// Reference to the energy bar.
    /// </summary>
    public UISlider energyBar;
    /// <summary>
    /// Reference to the energy bar label.
    /// </summary>
    public UILabel energyBarLabel;
    /// <summary>
    /// Reference to the energy bar UI sprite.
    /// </summary>
    public UISprite energyBarTexture;
    /// <summary>
    /// Normal <see cref="UnityEngine.Color"/> of the energy bar.
    /// </summary>
    public Color energyColor;
    /// <summary>
    /// Color of the energy bar when there is danger.
    /// </summary>
    public Color dangerEnergyColor;
    /// <summary>
    /// Color of the energy bar when candies are obtained.
    /// </summary>
    public Color obtainedEnergyColor;
    /// <summary>
    /// <see cref="UITable"/> at the top of the screen containing all the UI elements.
    /// This element is used to reposition all UI elements.
    /// </summary>
    public UITable topCenterTable;

    /// <summary>
    /// Timer object.
    /// </summary>
    public GameObject timerObject;

    /// <summary>
    /// buff table that will display all active buffs.
    /// </summary>
    public BuffTable buffTable;
	
	public UITexture palPortraitTexture;
    #endregion

    #region Private variables

    /// <summary>
    /// This is the target score to aim for.
    /// </summary>
    private int targetScore = 0;

    /// <summary>
    /// The current score on screen.
    /// </summary>
    private float displayScore = 0;

    /// <summary>
    /// True while the looping low-energy pulse runs; it keeps the pulse from being started twice.
    /// </summary>
    private bool energyBarPulse = false;
    private int lastEnergy = 0;

    private Hashtable animationOptions = new Hashtable();

    #endregion

    #region Events / Monobehaviour
    /// <see cref="MonoBehavior.Start"/>
    private void Start()
    {
        energyBarPulse = false;
        // Set as the starting value so the first energy update is compared with the energy held
        // when the HUD opened.
        lastEnergy = MonoSingleton<EnergyManager>.Instance.currentEnergy;
        Debug.Log(string.Format("EnergyManager: {0}/{1}", MonoSingleton<EnergyManager>.Instance.currentEnergy * 1f,
                                                          MonoSingleton<EnergyManager>.Instance.GetMaxEnergy()));
        // Multiplied by 1f to force float division; 3 of 10 would be 0 in integer division, not
        // 0.3.
        energyBar.value = MonoSingleton<EnergyManager>.Instance.currentEnergy * 1f / MonoSingleton<EnergyManager>.Instance.GetMaxEnergy();
        UpdatePanelInfo();

        if (!showFPS)
        {
            fpsCounterLabel.gameObject.SetActive(false);
            memCounterLabel.gameObject.SetActive(false);
        }
    }
    #endregion

    #region GUIPanelBase

    protected override void UpdatePanelInfo()
    {
        UpdateEnergyBar();
        // Replaces the "current/max" text that UpdateEnergyBar has just written with
        // EnergyManager's own string.
        energyBarLabel.text = MonoSingleton<EnergyManager>.Instance.GetString();
        
		palPortraitTexture.mainTexture = HeroManager.Instance.GetCurrentLeaderPortrait();

        // The bet info is hidden for levels that skip betting and refreshed for the rest each time
        // the panel animates in.
        if (GameManager.waveManager.gameplayData.levelData.skipBetting)
        {
            betInfo.SetActive(false);
        }
        else
        {
            betInfo.SetActive(true);
            betCompanionLabel.text = BetManager.Instance.GetCompanionTarget().ToString();
        }

        UpdateScore();
    }

    #endregion

    #region Update

    /// <summary>
    /// Event called when the script is being processed.
    /// </summary>
    private void Update()
    {
        // The shown score only ever counts up; if the target drops, it stays until
        // UpdateScore(true) is called.
        if (targetScore > displayScore)
        {
            AnimateScore();
        }

        if (showFPS)
        {
            UpdateFPS();
            UpdateMem();
        }

    }

    /// <summary>
    /// Sets the currently obtained score.
    /// </summary>
    public void SetScore()
    {
        targetScore = MonoSingleton<GameManager>.Instance.GetTotalScore();
    }

    /// <summary>
    /// Sets the candy counter.
    /// </summary>
    /// <param name="candyCount">Current amount of collected candy.</param>
    public void SetCandyCount(int candyCount)
    {
        candyCounterLabel.text = "x" + candyCount;
    }

    /// <summary>
    /// Sets the time on screen.
    /// </summary>
    /// <param name="timeSeconds">The seconds left.</param>
    public void SetTime(int timeSeconds)
    {
        // Time control
        int minutes = timeSeconds / 60;
        int seconds = timeSeconds % 60;

        // Seconds are padded to two digits: 125 seconds shows as "2:05".
        timerLabel.text = string.Format("{0}:{1}", minutes, seconds.ToString("00"));
    }

    /// <summary>
    /// Sets the wave on screen.
    /// </summary>
    public void SetWave(int currentWave, int totalWaves)
    {
        waveLabel.text = string.Format("{0}: {1}/{2}", Language.Get("HUD_WAVE"), currentWave, totalWaves);
    }

    /// <summary>
    /// Returns to the Main Menu.
    /// </summary>
    public void MainMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Updates the candy collected count on screen.
    /// </summary>
    public void UpdateCandyCollected()
    {
        candyCounterLabel.text = GameManager.Instance.GetCollectedCandyTotal().ToString();
    }

    /// <summary>
    /// Updates the snake length on screen.
    /// </summary>
    /// <param name="currentLength">The current length of the snake.</param>
    public void UpdateSnakeCount(int currentLength)
    {
        snakeCountLabel.text = currentLength + "/" + MonoSingleton<GameManager>.Instance.maxSnakeLength;
    }

    /// <summary>
    /// Update the score on screen.
    /// </summary>
    /// <param name="hardUpdate">if set to <see langword="true"/> hard update.</param>
    public void UpdateScore(bool hardUpdate = false)
    {
        targetScore = GameManager.Instance.GetTotalScore();

        if (hardUpdate)
        {
            displayScore = targetScore;
            UpdateScoreOnScreen();
        }

    }

    /// <summary>
    /// Repositions the HUD of the game if needed.
    /// </summary>
    public void RepositionHud()
    {
        topCenterTable.repositionNow = true;
    }
    #endregion

    public void UpdateEnergyBar()
    {
        UpdateEnergyBar(MonoSingleton<EnergyManager>.Instance.currentEnergy, MonoSingleton<EnergyManager>.Instance.GetMaxEnergy());
    }

    /// <summary>
    /// Updates the energy bar on screen.
    /// </summary>
    /// <param name="currentEnergy">Amount of energy remaining</param>
    /// <param name="maxEnergy">Total energy amount that the player has</param>
    public void UpdateEnergyBar(int currentEnergy, int maxEnergy)
    {
        // A maxEnergy of zero makes the value NaN or infinite.
        energyBar.value = currentEnergy * 1f / maxEnergy;
        energyBarLabel.text = string.Format("{0}/{1}", currentEnergy, maxEnergy);

        // A drop in energy flashes the danger color once, or starts the looping pulse once the bar
        // is at or below 30%.
        if (lastEnergy > currentEnergy)
        {
            if (energyBar.value <= 0.3f)
            {
                if (!energyBarPulse)
                {
                    StartPulseEffect();
                    energyBarPulse = true;
                }
            }
            else
            {
                StartSinglePulseEffect(true);
            }
        }
        else
        {
            StartSinglePulseEffect(false);

            // The looping pulse stops only when energy rises back to at least 30%.
            if (energyBar.value >= 0.3f && energyBarPulse)
            {
                EndPulseEffect();
                energyBarPulse = false;
            }
        }

        // Saved so the next call can tell a gain from a loss.
        lastEnergy = currentEnergy;
    }

    /// <summary>
    /// Animates the current amount of score
    /// </summary>
    public void AnimateScore()
    {
        // Gaps under 2 snap to the target, gaps under 20 step by 1 each frame, and larger gaps
        // close by 5% a frame: a gap of 1000 moves 50 this frame.
        if (targetScore - displayScore < 2)
        {
            displayScore = targetScore;
        }
        else if (targetScore - displayScore < 20)
        {
            displayScore += 1;
        }
        else
        {
            displayScore += (targetScore - displayScore) * 0.05f;
        }

        UpdateScoreOnScreen();
    }

    /// <summary>
    /// Adds the buff to the buff table.
    /// </summary>
    /// <param name="buffToAdd">Buff to add.</param>
    public void AddBuffToDisplay(BuffBase buffToAdd)
    {
        buffTable.AddBuffToDisplay(buffToAdd);
    }

    /// <summary>
    /// Removes the buff from display.
    /// </summary>
    /// <param name="buffToRemove">Buff to remove.</param>
    public void RemoveBuffFromDisplay(BuffBase buffToRemove)
    {
        buffTable.RemoveBuffFromDisplay(buffToRemove);
    }

    //
    // Helper functions
    //

    /// <summary>
    /// Updates the score label.
    /// </summary>
    private void UpdateScoreOnScreen()
    {
        scoreCounterLabel.text = Mathf.FloorToInt(displayScore).ToString();
    }

    /// <summary>
    /// Updates the FPS on screen.
    /// </summary>
    private void UpdateFPS()
    {
        fpsCounterLabel.text = MonoSingleton<FPSManager>.Instance.GetLastFpsString() + " | " +
                               MonoSingleton<FPSManager>.Instance.GetLastAverageFpsString();
    }

    /// <summary>
    /// Updates the MEM on screen.
    /// </summary>
    private void UpdateMem()
    {
        memCounterLabel.text = MonoSingleton<FPSManager>.Instance.GetMemoryUsed();
    }
	
	private void OnLeaderChanged(string newLeaderID)
	{
		palPortraitTexture.mainTexture = HeroManager.Instance.GetCurrentLeaderPortrait();
	}

    private void StartPulseEffect()
    {
        animationOptions.Clear();
        // Named so EndPulseEffect can stop only this looping tween.
        animationOptions.Add("name", "pulseEffect");
        animationOptions.Add("from", energyColor);
        animationOptions.Add("to", dangerEnergyColor);
        animationOptions.Add("time", 0.7f);
        animationOptions.Add("easetype", iTween.EaseType.easeInOutSine);
        animationOptions.Add("looptype", iTween.LoopType.pingPong);
        animationOptions.Add("onupdate", "UpdateBarColor");
        animationOptions.Add("onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, animationOptions);
    }

    private void StartSinglePulseEffect(bool danger)
    {
        // The same hashtable is reused; clearing it keeps keys such as the pulse's looptype from
        // carrying over.
        animationOptions.Clear();
        if(danger)
        {
            animationOptions.Add("from", dangerEnergyColor);
        }
        else
            animationOptions.Add("from", obtainedEnergyColor);

        animationOptions.Add("to", energyColor);
        animationOptions.Add("time", 0.5f);
        animationOptions.Add("easetype", iTween.EaseType.easeInSine);
        animationOptions.Add("onupdate", "UpdateBarColor");
        animationOptions.Add("onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, animationOptions);
    }

    private void UpdateBarColor(Color newColor)
    {
        energyBarTexture.color = newColor;
    }

    private void EndPulseEffect()
    {
        iTween.StopByName(gameObject, "pulseEffect");
        energyBarTexture.color = energyColor;
    }
}
