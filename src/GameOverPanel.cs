/*
 * Shows the results screen for a failed level. UpdatePanelInfo reads star thresholds, candy,
 * score, butterfly counts, the bet outcome and the treasure share from the GameManager, BetManager
 * and EnergyManager singletons, writes them to labels and prices the restart and continue buttons.
 * GameoverLevelStatsSection's tween callbacks then drive the running score and candy totals
 * through UpdateLevelScore, AddLevelScore and AddCandyScore, and each score change refreshes the
 * star progress. UpdatePanelInfo must run before any score update, because UpdateStars divides by
 * the thresholds it caches.
 */
using UnityEngine;

public class GameOverPanel : GUIPanelBase
{
	public UILabel levelScoreLabel;
	public UILabel totalCandyLabel;
	public StarSection starSection;
	public CurrencyButton restartButton;
	public CurrencyButton continueButton;
	public UILabel energyLabel;
	public BetStatComponent betStatComponent;
	public UILabel ghostLabel;
	public UILabel betLabel;
	public UILabel treasureLabel;
	public GameObject betPassSprite;
	public GameObject betFailSprite;
	
	/// <summary>
	/// Recomputed on every UpdatePanelInfo, so a value set on the component is overwritten.
	/// </summary>
	public int costToContinue; // cost to continue in candy

	private float totalScoreValue;
	private float bestScoreValue;
	private float totalCandyValue;
	
	private float oneStarScore;
	private float twoStarScore;
	private float threeStarScore;
	
	/// <summary>
	/// Resets only the running totals; the thresholds keep their old values until UpdatePanelInfo
	/// reloads them.
	/// </summary>
	public override void Init()
	{
		totalScoreValue = 0;
		totalCandyValue = 0;
	}
	
	protected override void UpdatePanelInfo()
	{
		oneStarScore = MonoSingleton<GameManager>.Instance.oneStarScore;
		twoStarScore = MonoSingleton<GameManager>.Instance.twoStarScore;
		threeStarScore = MonoSingleton<GameManager>.Instance.threeStarScore;
		
		// AddCandyScore accumulates on top of this starting value rather than from zero.
		totalCandyValue = MonoSingleton<GameManager>.Instance.GetCollectedCandyTotal();
		totalCandyLabel.text = totalCandyValue.ToString();
		
		int zzzCost = MonoSingleton<EnergyManager>.Instance.GetCostToPlay(GameManager.waveManager.gameplayData.levelData.levelNumber);
		costToContinue = SnakeTools.ConvertEnergyToCandy ( MonoSingleton<EnergyManager>.Instance.GetCostToPlay(GameManager.waveManager.gameplayData.levelData.levelNumber) );
		// Scales the full candy price by how far the waves got, then truncates; for example a 100
		// candy price at progress 0.409 gives 40.
		costToContinue = (int) (costToContinue * GameManager.waveManager.GetWaveProgressPercentage());
		// The restart button is priced in energy (zzzCost), while the continue button is priced in
		// candy.
		restartButton.SetZzzLimit( zzzCost );
		continueButton.SetCandyLimit( costToContinue );
		
		levelScoreLabel.text = MonoSingleton<GameManager>.Instance.GetTotalScore().ToString();
		ghostLabel.text = string.Format("{0}/{1}", MonoSingleton<GameManager>.Instance.collectedButterflies, MonoSingleton<GameManager>.Instance.GetTotalButterflies());

		if (!MonoSingleton<BetManager>.Instance.betSkipped) {
			// A surplus or an exact hit counts as a pass: 7 companions against a target of 5 shows
			// "+2", 5 against 5 shows "+0", and 4 against 5 shows "-1", whose sign comes from the
			// number itself.
			int diff = GameManager.snake.GetCompanionCount() - MonoSingleton<BetManager>.Instance.GetCompanionTarget();
			string diffSign = ( (diff >= 0)? "+" : string.Empty );
			betLabel.text = string.Format("{0}{1}", diffSign, diff);
			
			if ( diff >= 0 ) {
				betPassSprite.gameObject.SetActive( true );
				betFailSprite.gameObject.SetActive(false);
			} else {
				betPassSprite.gameObject.SetActive( false );
				betFailSprite.gameObject.SetActive(true);
			}

		} else {
			// When the bet was skipped, the bet label and both sprites are left untouched.
			if (betStatComponent != null)
				betStatComponent.SetBetSkipped(-15.0f);
		}
		// The fraction is scaled to a percentage, and "#00" rounds it and pads it to two digits:
		// 0.05 shows "05" and 0.756 shows "76".
		treasureLabel.text = (MonoSingleton<GameManager>.Instance.GetCollectedTreasurePercentage() * 100.0f).ToString("#00");
		UpdateEnergy();
		
		// The coroutine runs on this panel, so deactivating its GameObject before the 3 second
		// delay ends stops the request.
		StartCoroutine(MonoSingleton<UpsightService>.Instance.SendContentRequestDelayed(UpsightService.EPlacementLocation.LEVEL_FAILED, 3f));
	}
	
	protected override void OnDeactivate()
	{
		base.OnDeactivate();
	}
	
	void Update()
	{
		UpdateEnergy();
	}
	
	/// <summary>
	/// Expects a child named exactly "01 Background" that carries a UISprite; disabling the
	/// collider stops the button from receiving hits.
	/// </summary>
	public void DisableButton(GameObject button)
	{
		button.collider.enabled = false;
		UISprite background = button.transform.FindChild("01 Background").GetComponent<UISprite>();
		background.color = new Color(0.7f, 0.7f, 0.7f);
	}

	// Actual score update functions
	public void UpdateLevelScore(float newScore)
	{
		// Replaces the total rather than adding to it; the label shows the truncated value, so
		// 1234.9 shows "1234".
		totalScoreValue = newScore;
		levelScoreLabel.text = ((int)totalScoreValue).ToString();
		UpdateStars();
	}
	
	public void AddLevelScore(float scoreToAdd)
	{
		// Receives deltas, so the total is correct only if every delta arrives.
		totalScoreValue += scoreToAdd;
		levelScoreLabel.text = ((int)totalScoreValue).ToString();
		UpdateStars();
	}
	
	public void AddCandyScore(float candyToAdd)
	{
		totalCandyValue += candyToAdd;
		totalCandyLabel.text = ((int)totalCandyValue).ToString();
	}
	
	/// <summary>
	/// Thresholds are strict: a score equal to a threshold counts as reaching it. Each band fills
	/// only the next star; the stars below it are awarded too, in case one update jumped past a band.
	/// </summary>
	private void UpdateStars()
	{	
		// With thresholds 1000/2000/3000, a score of 1500 awards star one and fills star two to
		// (1500-1000)/1000 = 0.5; a score of 3000 reaches the last branch, where repeated
		// AwardStar calls are harmless because the star ignores them after the first.
		if(totalScoreValue < oneStarScore)
		{
			starSection.starArr[0].UpdateStarProgress(totalScoreValue / oneStarScore);
		}	
		else if(totalScoreValue < twoStarScore)
		{
			if(!starSection.starArr[0].IsAwarded())
			{	
				starSection.starArr[0].AwardStar();
			}
			starSection.starArr[1].UpdateStarProgress((totalScoreValue - oneStarScore) / (twoStarScore - oneStarScore));
		}	
		else if(totalScoreValue < threeStarScore)
		{
			if(!starSection.starArr[0].IsAwarded())
			{
				starSection.starArr[0].AwardStar();
			}
			if(!starSection.starArr[1].IsAwarded())
			{
				starSection.starArr[1].AwardStar();
			}
			starSection.starArr[2].UpdateStarProgress((totalScoreValue - twoStarScore) / (threeStarScore - twoStarScore));
		}
		else
		{
			starSection.starArr[0].AwardStar();
			starSection.starArr[1].AwardStar();
			starSection.starArr[2].AwardStar();
		}
	}
	
	/// <summary>
	/// Called once from UpdatePanelInfo and then every frame from Update.
	/// </summary>
	private void UpdateEnergy()
	{
		// should update Energy info here since energy can be modified externally
		energyLabel.text = MonoSingleton<EnergyManager>.Instance.GetString();
	}
	
}
