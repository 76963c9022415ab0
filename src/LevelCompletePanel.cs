/*
 * Shows the results screen for a completed level. UpdatePanelInfo caches the star thresholds,
 * resets the candy, energy and bet labels, and prices the restart button for this level and the
 * next button for the following level. The public Update/Add methods keep running totals for
 * score, candy and energy; each score change also raises the best score when it is exceeded and
 * redraws the stars and the sunrays. Activating the panel starts the levelStatsSection animation,
 * and the share methods send the total score and the localized level name to social services.
 */
using UnityEngine;

public class LevelCompletePanel : GUIPanelBase
{
	public UILabel levelScoreLabel;
	public UILabel totalCandyLabel;
	public UILabel totalEnergyLabel;
	public UILabel ghostLabel;
	public BetStats betStats;
	public UILabel treasureLabel;

	public StarSection starSection;
	
	public GameObject sunrays;
	
	public LevelStatsSection levelStatsSection;
	
	public CurrencyButton restartButton;
	public CurrencyButton nextButton;

	private float totalScoreValue;
	private float bestScoreValue;
	private float totalCandyValue;
	private float totalEnergyValue;
	
	private float oneStarScore;
	private float twoStarScore;
	private float threeStarScore;
	
	public bool animate;
	
	public override void Init()
	{
		totalScoreValue = 0;
		totalCandyValue = 0;
		totalEnergyValue = 0;
		// Random.Range with int arguments excludes the upper bound, so this is an integer from
		// 30000 to 59999.
		bestScoreValue = Random.Range(30000, 60000);
		// The rays start collapsed and grow only through UpdateRays.
		sunrays.transform.localScale = new Vector3(0, 0, 1);
	}
	
	void Update()
	{
		if(animate)
		{
			// The flag is cleared first, so setting it replays the stats animation once from a
			// score of 0.
			animate = false;
			
			totalScoreValue = 0;
			levelStatsSection.Animate();
			
		}
	}
	
	protected override void OnActivate()
	{
		// Runs on every activation, so reopening the panel restarts the stats animation.
		levelStatsSection.Animate();
	}
	
	protected override void UpdatePanelInfo()
	{
		oneStarScore = MonoSingleton<GameManager>.Instance.oneStarScore;
		twoStarScore = MonoSingleton<GameManager>.Instance.twoStarScore;
		threeStarScore = MonoSingleton<GameManager>.Instance.threeStarScore;
		
		// The labels show "+0" here, while the running totals keep whatever Init last set them to.
		totalCandyLabel.text = string.Format("+{0}",0);
		totalEnergyLabel.text = string.Format("+{0}",0);
		
		// update bet stats
		betStats.betLabel.text = "0";
		// "##0%" multiplies by 100 and rounds: 0.756 shows "76%", and 0 shows "0%".
		treasureLabel.text = MonoSingleton<GameManager>.Instance.GetCollectedTreasurePercentage().ToString ("##0%");
		
		// update button cost
		restartButton.SetZzzLimit(MonoSingleton<EnergyManager>.Instance.GetCostToPlay(GameManager.waveManager.gameplayData.levelData.levelNumber));
		// The next button is priced with the cost for the following level number.
		nextButton.SetZzzLimit(MonoSingleton<EnergyManager>.Instance.GetCostToPlay(GameManager.waveManager.gameplayData.levelData.levelNumber+1));
		
		UpdateStars();
		UpdateRays();
	}
	
	public void UpdateLevelScore(float newScore)
	{
		totalScoreValue = newScore;	
		levelScoreLabel.text = ((int)totalScoreValue).ToString();
		// The best score only ever rises, and only on a strict excess.
		if(totalScoreValue > bestScoreValue)
		{
			UpdateBestScore();	
		}
		UpdateStars();
		UpdateRays();
	}
	
	public void AddLevelScore(float scoreToAdd)
	{		
		totalScoreValue += scoreToAdd;
		levelScoreLabel.text = ((int)totalScoreValue).ToString();
		if(totalScoreValue > bestScoreValue)
		{
			UpdateBestScore();	
		}
		UpdateStars();
		UpdateRays();
	}
	
	public void AddCandyScore(float candyToAdd)
	{
		totalCandyValue += candyToAdd;
		totalCandyLabel.text = "+" + ((int)totalCandyValue).ToString();
	}	
	
	public void AddEnergyScore(float energyToAdd)
	{
		totalEnergyValue += energyToAdd;
		totalEnergyLabel.text = "+" + ((int)totalEnergyValue).ToString();
	}
	
	public void ShareScoreFacebook()
	{
		// Reports an analytics event first, then shares text in which {0} is the total score and
		// {1} is the localized level name.
		MonoSingleton<UpsightService>.Instance.ReportEvent("facebook_score_shared", 1, "social", "facebook", string.Empty);

		MonoSingleton<FacebookService>.Instance.Share(
			string.Empty, 
			"http://www.game.example/", 
			Language.Get("SCORE_SHARE_FACEBOOK_LINK_NAME"), 
			Language.Get("SCORE_SHARE_FACEBOOK_LINK_CAPTION"),
			string.Format(Language.Get("SCORE_SHARE_FACEBOOK_LINK_DESCRIPTION"), MonoSingleton<GameManager>.Instance.GetTotalScore(), Language.Get(MonoSingleton<WaveManager>.Instance.gameplayData.levelData.levelNameKey)),
			null
		);
	}

	public void ShareScoreTwitter()
	{
		MonoSingleton<UpsightService>.Instance.ReportEvent("twitter_score_shared", 1, "social", "twitter", string.Empty);
		MonoSingleton<TwitterService>.Instance.Share(
			string.Format(Language.Get("SCORE_SHARE_TWITTER_MESSAGE"), MonoSingleton<GameManager>.Instance.GetTotalScore(), Language.Get(MonoSingleton<WaveManager>.Instance.gameplayData.levelData.levelNameKey))
		);
	}

	public void ShareScoreSMS()
	{
		MonoSingleton<UpsightService>.Instance.ReportEvent("sms_score_shared", 1, "social", "sms", string.Empty);
		MonoSingleton<SMSService>.Instance.Share(
			string.Format(Language.Get("SCORE_SHARE_SMS_MESSAGE"), MonoSingleton<GameManager>.Instance.GetTotalScore(), Language.Get(MonoSingleton<WaveManager>.Instance.gameplayData.levelData.levelNameKey))
		);
	}
		
	private void UpdateBestScore()
	{
		bestScoreValue = totalScoreValue;
	}
		
	private void UpdateStars()
	{		
		// Thresholds here are inclusive: with 1000/2000/3000, a score of 1000 stays in this branch
		// with progress 1.0, which awards star one through UpdateStarProgress; a score of 3500
		// gives star three a progress of 1.5, which also awards it.
		if(totalScoreValue <= oneStarScore)
		{
			starSection.starArr[0].UpdateStarProgress(totalScoreValue / oneStarScore);
		}	
		else if(totalScoreValue <= twoStarScore)
		{
			if(!starSection.starArr[0].IsAwarded())
			{	
				starSection.starArr[0].AwardStar();
			}
			starSection.starArr[1].UpdateStarProgress((totalScoreValue - oneStarScore) / (twoStarScore - oneStarScore));
		}	
		else
		{
			// A single update can jump past both thresholds, so star one is awarded here too.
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
	}
	
	private void UpdateRays()
	{
		// Rays grow linearly to 1.5 at the three-star score, so 1500 out of 3000 gives 0.75;
		// higher scores leave the last scale in place.
		if(totalScoreValue <= threeStarScore)
		{
			float rayScale = 1.5f * totalScoreValue / threeStarScore;
			sunrays.transform.localScale = new Vector3(rayScale, rayScale, 1);
		}
	}
}
