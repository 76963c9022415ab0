/*
 * Keeps the top bar current: currency count, energy count, timer and progress bar, and the leader
 * portrait. Values refresh on activation and on broadcast events for energy updates, leader
 * changes, currency purchases and item purchases. Listeners are added in OnEnable and removed in
 * OnDisable. Update rewrites the energy timer text every frame.
 */
using UnityEngine;

/// <summary>
/// Player bar panel. Manages the information that is displayed at the top of the screen.
/// </summary>
public class PlayerBarPanel : GUIPanelBase
{
	public UILabel candyCounter;
	public UILabel energyCounter;
	public UILabel energyTimer;
	public GameObject energyButton;
	public UIProgressBar energyProgressBar;
	public UITexture leaderPortrait;

	protected override void OnActivate()
	{
		UpdateCurrency();
		UpdateEnergy();
	}

	public override void Init()
	{
		// The portrait is set before base.Init runs.
		leaderPortrait.mainTexture = MonoSingleton<HeroManager>.Instance.GetCurrentLeaderPortrait();
		base.Init();
	}

   /// <summary>
   /// Re-reads the leader portrait whenever the base panel updates its info.
   /// </summary>
   protected override void UpdatePanelInfo() {
      base.UpdatePanelInfo();
      
      this.leaderPortrait.mainTexture = MonoSingleton<HeroManager>.Instance.GetCurrentLeaderPortrait();
   }

	private void OnEnable()
	{
		EventManager.AddListener("SNAKE.ENERGY_UPDATED",			  this.OnEnergyUpdated);
		EventManager<string>.AddListener("SNAKE.LEADER_CHANGED",      this.OnLeaderChanged);
		EventManager.AddListener("SNAKE.STORE_CURRENCY_PUCRCHASED",   this.OnCurrencyPurchased);
		EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.STORE_ITEM_PURCHASED", this.OnItemPurchased);
	}
	
	private void OnDisable()
	{
		EventManager.RemoveListener("SNAKE.ENERGY_UPDATED", 	     	  this.OnEnergyUpdated);
		EventManager<string>.RemoveListener("SNAKE.LEADER_CHANGED",    this.OnLeaderChanged);
		EventManager.RemoveListener("SNAKE.STORE_CURRENCY_PUCRCHASED", this.OnCurrencyPurchased);
		EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.STORE_ITEM_PURCHASED", this.OnItemPurchased);
	}

	void Update()
	{
		// Runs every frame, including while the timer label is hidden.
		energyTimer.text = EnergyManager.Instance.GetRemainingTimeToPlayString();
   }
	
   private void UpdateCurrency()
   {
		candyCounter.text = StoreService.Instance.GetTotalCurrencyStr();		
   }
	
   private void UpdateEnergy()
   {
		energyCounter.text = EnergyManager.Instance.GetString();		
		
			// With enough energy the timer is hidden and the counter sits at x = -40; otherwise
			// the timer is shown and the counter moves to x = -80.
			if (EnergyManager.Instance.HasEnoughToPlay())
			{
				energyTimer.gameObject.SetActive(false);
				energyCounter.transform.localPosition = new Vector3(-40,energyCounter.transform.localPosition.y,0);
			}
			else
			{
				energyTimer.gameObject.SetActive(true);
				energyTimer.text = EnergyManager.Instance.GetRemainingTimeToPlayString();
				energyCounter.transform.localPosition = new Vector3(-80,energyCounter.transform.localPosition.y,0);
			}
				
		energyProgressBar.value = EnergyManager.Instance.GetFillPercentage();
   }
	
	public void ShowAchievements()
	{
		MonoSingleton<GameSocialService>.Instance.ShowAchievements();
	}
	
	public void ShowLeaderboards()
	{
		MonoSingleton<GameSocialService>.Instance.ShowLeaderboards();
	}
	
	public void SendStoreOpenMessage()
	{
		// Opens the store on the CANDY section.
		EventManager<StorePanel.EStoreSection>.Broadcast("SNAKE.STORE_OPEN", StorePanel.EStoreSection.CANDY);
	}
	
	public void SendStoreOpenInViewMessage(StorePanel.EStoreSection storeSection)
	{
		EventManager<StorePanel.EStoreSection>.Broadcast("SNAKE.STORE_OPEN", storeSection);
	}

	private void OnEnergyUpdated()
	{
		this.UpdateEnergy();
		
		int amountOfEnergy = EnergyManager.Instance.currentEnergy;
		int maxEnergy = EnergyManager.Instance.GetMaxEnergy();
		
		// The energy button is hidden at full energy and shown otherwise; SetActive(true) is
		// called only when the button is not already active in the hierarchy.
		if (amountOfEnergy == maxEnergy)
		{
			energyButton.SetActive(false);	
		}
		else if (energyButton.activeInHierarchy == false)
		{
			energyButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// The new id is not used; the portrait is read again from HeroManager.
	/// </summary>
	private void OnLeaderChanged(string newLeaderID)
	{
		this.leaderPortrait.mainTexture = MonoSingleton<HeroManager>.Instance.GetCurrentLeaderPortrait();
	}
	
	public void OnCurrencyPurchased()
	{
		this.UpdateCurrency();
	}
	
	public void OnItemPurchased(SnakeStore.StoreProduct product)
	{
		this.UpdateCurrency();		
	}
}
