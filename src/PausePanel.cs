/*
 * The in-game pause panel. On opening it requests Upsight pause-menu content and reports a pause
 * event. When refreshed it shows the buff of the day with a buy button or an "active" marker, the
 * wave number, companion and energy differences from their targets, and the energy cost of
 * restarting. BuyBuff spends virtual currency and then refreshes the buff display and button.
 */
using UnityEngine;

public class PausePanel : GUIPanelBase
{
	public UILabel waveLabel;
	public UILabel companionCountLabel;
	public UILabel zzzCountLabel;
	
	public CurrencyButton restartButton;
	public CurrencyButton buffPurchaseButton;
	
	public GameObject activatedButton;
	
	public LargeItemDisplay itemDisplay;
	
	public PurchaseConfirmationDialoguePanel purchaseConfirmationPanel;
	
	private SnakeStore.StoreProduct buffOfTheDay;

    protected override void OnActivate()
    {
        base.OnActivate();

        MonoSingleton<UpsightService>.Instance.SendContentRequest(UpsightService.EPlacementLocation.PAUSE_MENU);
        MonoSingleton<UpsightService>.Instance.ReportEvent("pause_opened", 1, "user_actions", "ui_flow", string.Empty);
    }
	
	protected override void UpdatePanelInfo()
	{
		// Fetched on each refresh, but only shown once the store has initialized. Before that, the
		// item display and purchase button are left as they were.
		buffOfTheDay = MonoSingleton<StoreService>.Instance.GetBuffOfTheDay();
		
		if( MonoSingleton<StoreService>.Instance.storeInitialized == true )
		{
			itemDisplay.SetData( 0, buffOfTheDay );
			
			UpdatePurchaseButton();
		}
		
		UpdateRestartButton();
		
		waveLabel.text = string.Format( "{0}: {1}/{2}", Language.Get( "HUD_WAVE" ), GameManager.waveManager.GetCurrentWave(), GameManager.waveManager.GetTotalWaveNumber() );
		
		// COMPANIONS
		int companionDif = GameManager.snake.GetCompanionCount() - MonoSingleton<BetManager>.Instance.GetCompanionTarget();
		// Negative numbers already format with "-", so only zero and gains get a "+": 0 shows "+0"
		// and -2 shows "-2".
		string companionSign = companionDif >= 0 ? "+" : string.Empty;
		
		companionCountLabel.text = string.Format( "{0}{1}", companionSign, companionDif );
		
		//  ENERGY
		int energyDif = MonoSingleton<EnergyManager>.Instance.currentEnergy - MonoSingleton<GameManager>.Instance.startingEnergyValue;
		string energySign = energyDif >= 0 ? "+" : string.Empty;
		
		zzzCountLabel.text = string.Format( "{0}{1}", energySign, energyDif );
	}
	
	public void ShowPurchaseConfirmation()
	{
		purchaseConfirmationPanel.SetStringKeys( "PURCHASE_CONFIRMATION_TITLE", "PURCHASE_CONFIRMATION_MESSAGE", "PURCHASE_CONFIRMATION_ACCEPT", "PURCHASE_CONFIRMATION_REJECT", buffOfTheDay );
		purchaseConfirmationPanel.Activate( 0.0f );
	}
	
	public void BuyBuff()
	{
		MonoSingleton<StoreService>.Instance.MakeVirtualCurrencyPurchase( buffOfTheDay, true );
		
		itemDisplay.SetData( 0, buffOfTheDay );
		
		UpdatePurchaseButton();
	}
	
	public void UpdatePurchaseButton()
	{	
		// A missing buff of the day also shows the activated marker instead of a buy button.
		if( buffOfTheDay == null || MonoSingleton<BuffManager>.Instance.IsBuffActive( buffOfTheDay.id ) == true )
		{
			activatedButton.SetActive( true );
			
			buffPurchaseButton.gameObject.SetActive( false );
		}
		else
		{
			activatedButton.SetActive( false );
			
			buffPurchaseButton.gameObject.SetActive( true );
			// The price is truncated to an int (12.9 shows 12).
			buffPurchaseButton.SetCandyLimit( (int)buffOfTheDay.GetPriceFloat() );
		}
	}
	
	public void UpdateRestartButton()
	{
		float cost = MonoSingleton<EnergyManager>.Instance.GetCostToPlay( GameManager.waveManager.gameplayData.levelData.levelNumber );
		// Scales the level's play cost by wave progress. If progress returns 0.45 on a cost of 10,
		// the limit is 4.5, truncated to 4.
		cost *= GameManager.waveManager.GetWaveProgressPercentage();
		restartButton.SetZzzLimit( (int)cost );	
	}
}
