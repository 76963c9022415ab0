/*
 * Fills the level info screen. SetLevelInfo gathers the title key, energy cost, progress,
 * butterfly total and betting mode, prepares BetManager's bet values and reports an analytics
 * event. It must run before UpdatePanelInfo, which writes those values to the labels, stars,
 * sunrays and bet stats. The same refresh loads the buff of the day into an item display and a
 * purchase button. The purchase button leads to a confirmation dialogue, and the play button leads
 * to betting or straight to the level.
 */
using UnityEngine;

public class LevelInfoPanel : GUIPanelBase 
{
	public UILabel levelTitle;
	public UILabel energyCostLabel;
	public UILabel bestScoreLabel;
	public UILabel ghostLabel;
	public UILabel betLabel;
	public StarSection starSection;
	public GameObject sunrays;
	public CurrencyButton playButton;
	public BetStats betstats;
    public LargeItemDisplay itemDisplay;
    public CurrencyButton buffPurchaseButton;
    public GameObject activatedButton;
    public PurchaseConfirmationDialoguePanel purchaseConfirmationPanel;

	string levelTitleKey;
	int energyCost;
	int totalGhosts;
	int totalStars;
	
	LevelProgress levelProgress;
	bool skipBetting;
    SnakeStore.StoreProduct buffOfTheDay;

	public void SetLevelInfo(GameplayData gameplayData)
	{
		levelTitleKey = gameplayData.levelData.levelNameKey;
	    energyCost = MonoSingleton<EnergyManager>.Instance.GetCostToPlay(gameplayData.levelData.levelNumber);
		levelProgress = MonoSingleton<UserDataManager>.Instance.GetLevelProgress(gameplayData.levelData.levelNumber);
		
		skipBetting = gameplayData.levelData.skipBetting;
		
		totalGhosts = gameplayData.GetTotalButterflyCount();
		
		totalStars = MonoSingleton<UserDataManager>.Instance.GetLevelProgress(gameplayData.levelData.levelNumber).starsCollected;

		// The first argument is the level number minus two, with a floor of one: levels 1 to 3
		// give 1, and level 6 gives 4.
		MonoSingleton<BetManager>.Instance.GenerateBetValues(Mathf.Max(1, gameplayData.levelData.levelNumber - 2), gameplayData.levelData.maxBetPalCount);

		MonoSingleton<BetManager>.Instance.betSkipped = gameplayData.levelData.skipBetting;

		// UPSIGHT EVENT
		string levelInfoEvent = string.Format("level_{0}_info_opened", gameplayData.levelData.levelNumber);
		MonoSingleton<UpsightService>.Instance.ReportEvent(levelInfoEvent, 1, "user_actions", "ui_flow", string.Empty);
	}
	
	protected override void UpdatePanelInfo()
	{
        levelTitle.text = Language.Get(levelTitleKey);
		energyCostLabel.text = energyCost.ToString();

		levelProgress.starsCollected = totalStars;

		// Sunrays show only when at least one star is collected; the star loop below sets the same
		// state again.
		sunrays.SetActive(levelProgress.starsCollected > 0);

		playButton.SetZzzLimit(energyCost);
		
		for (int i = 0; i < starSection.starArr.Length; i++) 
		{
			// Stars below the collected count are lit: with 2 collected, stars 0 and 1 are on and
			// the rest are off.
			if(i < levelProgress.starsCollected )
			{
				starSection.starArr[i].SetStarStatus(true);
				sunrays.SetActive(true);
			}
			else
			{
				starSection.starArr[i].SetStarStatus(false);
			}
		}
		
		bestScoreLabel.text = levelProgress.highScore.ToString();

		ghostLabel.text = string.Format("{0}/{1}", levelProgress.ghostsCollected, totalGhosts);

		if(!skipBetting)
		{
			betstats.gameObject.SetActive(true);
			betstats.SetBetInfo(levelProgress.bestBet);
		}
		else
		{
			betstats.gameObject.SetActive(false);
		}

        buffOfTheDay = MonoSingleton<StoreService>.Instance.GetBuffOfTheDay();

        Debug.Log(buffOfTheDay);
        Debug.Log(itemDisplay);

        // The price is truncated to a whole candy count, so 9.99 becomes 9.
        buffPurchaseButton.SetCandyLimit((int)buffOfTheDay.GetPriceFloat());
        itemDisplay.SetData(0, buffOfTheDay);

        UpdatePurchaseButton();
    }

	protected override void OnActivate ()
	{
		EventManager.Broadcast("SNAKE.LEVEL_INFO_PANEL_OPENED", MessengerMode.DONT_REQUIRE_LISTENER);
	}

    public void ShowPurchaseConfirmation()
    {
        purchaseConfirmationPanel.SetStringKeys("PURCHASE_CONFIRMATION_TITLE", "PURCHASE_CONFIRMATION_MESSAGE", 
                                                "PURCHASE_CONFIRMATION_ACCEPT", "PURCHASE_CONFIRMATION_REJECT", 
                                                buffOfTheDay);
        // The dialogue opens with no delay, after its keys and product have been set.
        purchaseConfirmationPanel.Activate(0f);
    }

    public void BuyBuff()
    {
        MonoSingleton<StoreService>.Instance.MakeVirtualCurrencyPurchase(buffOfTheDay, true);
        itemDisplay.SetData(0, buffOfTheDay);
            
        UpdatePurchaseButton();
    }
    
    public void UpdatePurchaseButton()
    {
        // An active buff swaps the purchase button for the activated marker; otherwise the
        // purchase button is shown and its candy limit is set again.
        if (MonoSingleton<BuffManager>.Instance.IsBuffActive(buffOfTheDay.id))
        {
            activatedButton.SetActive(true);
            buffPurchaseButton.gameObject.SetActive(false);
        }
        else
        {
            activatedButton.SetActive(false);
            buffPurchaseButton.gameObject.SetActive(true);
            buffPurchaseButton.SetCandyLimit((int)buffOfTheDay.GetPriceFloat());
        }
    }

	public void ShowBetOrContinue()
	{
		// Levels that skip betting start at once with no bet; the others open the bet screen.
		if(skipBetting)
		{
			MonoSingleton<BetManager>.Instance.SetMinimumBet();
			MonoSingleton<GUIManager>.Instance.levelSelectPanel.StartLevel();
		}
		else
		{
        	MonoSingleton<GUIManager>.Instance.ShowBetScreen();	
		}
	}
}
