/*
 * Runs the in-game store screen. It pulls product lists per section from StoreService and shows
 * each section in one of two grid views. It also keeps one row of action buttons matched to the
 * selected product. Init must run before activation, since it builds storeTabDict and the default
 * section that OnActivate uses. Selection, purchase, hero and energy events come in through
 * EventManager listeners, which are registered only while the component is enabled. Two fields are
 * shared by every handler: selectedProduct, which purchase and equip calls act on, and
 * currentSection, which is redrawn after purchases and equip changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

public class StorePanel : GUIPanelBase
{
	/// <summary>
	/// These values are the keys of storeTabDict and the cases in the section switches; SALE is 0
	/// and the rest count up in declared order.
	/// </summary>
	public enum EStoreSection : int
	{
		SALE= 0,
		BUNDLE,
		CUSTOMIZE,
		COSTUMES,
		GEAR,
		BUFFS,
		ENERGY,
		CANDY,
		INVENTORY,
	}
	
	public enum EStoreSubsection
	{
		COSTUMES=0,
		HATS,
		CLOTHES,
		SHOES,
		GEAR,
		RECENT
	}

	public CharacterItemView characterItemView;	
	public LargeItemView largeItemStatsView;

	public GameObject storeTabs;
	/// <summary>
	/// Stays null until Init fills it with one StoreTab per section, so OnActivate indexing it
	/// before Init would throw.
	/// </summary>
	public Dictionary<EStoreSection, StoreTab> storeTabDict = null;
	public UILabel totalCandyLabel;
	public UILabel storeSectionLabel;	
	public UILabel currentCharacterNameLabel;	
	public UILabel energyCounter;
	public UIProgressBar energyProgressBar;

	public GameObject purchaseButton;
	public GameObject equipButton;
	public GameObject equippedButton;
	public GameObject activatedButton;
	public GameObject purchasedButton;
	
	public GameObject customizableCharacterHolder;
	
	public PurchaseConfirmationDialoguePanel purchaseConfirmationDialogue;
	
	public AlertPanel leaderChangeUnavailableAlert;
	public AlertPanel energyFullPanel;
	public AlertPanel palInformationPanel;

	/// <summary>
	/// UpdateProductLists replaces each list wholesale with whatever StoreService returns; lists
	/// are never edited in place here.
	/// </summary>
	private List<SnakeStore.StoreProduct> salesList;
	private List<SnakeStore.StoreProduct> bundlesList;
	private Dictionary<string,List<SnakeStore.StoreProduct>> palDictionary;
	private List<SnakeStore.StoreProduct> gearList;
	private List<SnakeStore.StoreProduct> buffsList;
	private List<SnakeStore.StoreProduct> energyList;
	private List<SnakeStore.StoreProduct> candyList;
	private List<SnakeStore.StoreProduct> inventoryList;

	/// <summary>
	/// Set only by UpdateStoreButton, so it is null until a product is selected or a purchase event
	/// arrives; ShowPurchaseConfirmation checks for null, while the equip, purchase and
	/// gear-refresh paths use it directly.
	/// </summary>
	private SnakeStore.StoreProduct selectedProduct = null;
	
	/// <summary>
	/// The section whose tab is switched on at activation; ActivateInView overrides it, and
	/// OnDeactivate resets it to CANDY so a plain reopen starts on Candy.
	/// </summary>
	private EStoreSection defaultStoreSection;
	/// <summary>
	/// Holds the last section passed to ShowView; before any ShowView it has the enum default,
	/// SALE.
	/// </summary>
	private EStoreSection currentSection;

	
	public override void Init()
	{		
		//Keep track of available product lists
		this.salesList = new List<SnakeStore.StoreProduct>();
		this.bundlesList = new List<SnakeStore.StoreProduct>();
		this.gearList = new List<SnakeStore.StoreProduct>();
		this.buffsList = new List<SnakeStore.StoreProduct>();
		this.energyList = new List<SnakeStore.StoreProduct>();
		this.candyList = new List<SnakeStore.StoreProduct>();
		this.inventoryList = new List<SnakeStore.StoreProduct>();
		this.palDictionary = new Dictionary<string, List<SnakeStore.StoreProduct> >();

		//Create the store tabs
		this.storeTabDict = new Dictionary<EStoreSection, StoreTab>();
		StoreTab storeTab = null;
		// Every child of storeTabs needs a StoreTab component, or reading storeSection throws; if
		// two tabs share a section, the first one wins and later ones are skipped.
		foreach (Transform child in this.storeTabs.transform)
		{
			storeTab = child.GetComponent<StoreTab>();
			if (!this.storeTabDict.ContainsKey(storeTab.storeSection))
			{
				this.storeTabDict.Add(storeTab.storeSection, storeTab);
			}
		}
		
		//Initialize the default section and the store buttons
		this.defaultStoreSection = EStoreSection.CANDY;
		// Only Purchase shows until a product is selected and UpdateStoreButton picks the matching
		// button.
		this.purchaseButton.SetActive(true);
		this.purchasedButton.SetActive(false);
		this.equipButton.SetActive(false);
		this.equippedButton.SetActive(false);
		this.activatedButton.SetActive(false);
		
	}

	protected override void OnActivate()
	{
		// All lists are refetched before the default tab's UIToggle is switched on, and the lookup
		// throws if no tab exists for defaultStoreSection.
		this.UpdateProductLists();
		this.storeTabDict[this.defaultStoreSection].GetComponent<UIToggle>().value = true;
		this.UpdateCandyCurrency();
		EventManager.Broadcast("SNAKE.STORE_OPENED", MessengerMode.DONT_REQUIRE_LISTENER);
		
		// send upsight status events
		MonoSingleton<UpsightService>.Instance.SendContentRequest(UpsightService.EPlacementLocation.STORE_OPENED);
		MonoSingleton<UpsightService>.Instance.ReportEvent("store_opened", (int)OpenKitCategoryID.UI_ACTIONS_EVT_ID, "user_actions", "ui_flow", string.Empty);
	}
	
	protected override void OnDeactivate()
	{
		this.defaultStoreSection = EStoreSection.CANDY;
	}

	protected override void UpdatePanelInfo()
	{
		this.UpdateCurrentCharacterInfo();
		leaderChangeUnavailableAlert.SetStringKeys("STORE_LEADER_CHANGE_UNAVAILABLE_TITLE", "STORE_LEADER_CHANGE_UNAVAILABLE_BODY", "MISC_BUTTON_SELECTION_OK");
		energyFullPanel.SetStringKeys("STORE_ENERGY_FULL_TITLE", "STORE_ENERGY_FULL_BODY", "STORE_ENERGY_FULL_OK");
	}
	
	private void OnEnable()
	{
		// Each listener here has a matching RemoveListener in OnDisable, so event names and
		// handlers must be changed in both places together.
		EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.STORE_ITEM_SELECTED", this.OnProductSelected);	
		EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.STORE_ITEM_PURCHASED", this.OnProductPurchased);
		EventManager.AddListener("SNAKE.STORE_CURRENCY_PUCRCHASED", this.OnCurrencyPurchased);
		EventManager.AddListener("SNAKE.HERO_CHANGED", this.OnHeroChanged);
		EventManager.AddListener("SNAKE.ENERGY_UPDATED", this.OnEnergyUpdated);
	}
	
	private void OnDisable()
	{
		EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.STORE_ITEM_SELECTED", this.OnProductSelected);
		EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.STORE_ITEM_PURCHASED", this.OnProductPurchased);
		EventManager.RemoveListener("SNAKE.STORE_CURRENCY_PUCRCHASED", this.OnCurrencyPurchased);
		EventManager.RemoveListener("SNAKE.HERO_CHANGED", this.OnHeroChanged);
		EventManager.RemoveListener("SNAKE.ENERGY_UPDATED", this.OnEnergyUpdated);
	}



	/// <summary>
	/// Setting defaultStoreSection before Activate makes OnActivate switch on this section's tab
	/// instead of Candy.
	/// </summary>
	public void ActivateInView(EStoreSection storeSection)
	{
		Debug.Log("Activating in view: " + storeSection.ToString());
		this.defaultStoreSection = storeSection;
		this.Activate(0f);
	}
	
	/// <summary>
	/// Refetches only this section's list, then rebuilds its grid. CUSTOMIZE and GEAR use
	/// characterItemView, and every other handled section uses largeItemStatsView. COSTUMES falls
	/// to default, which leaves the views and the label unchanged.
	/// </summary>
	public void ShowView(EStoreSection storeSection)
	{
		Debug.Log("Should show: " + storeSection.ToString() + " section");
		currentSection = storeSection;
		this.UpdateProductLists(storeSection);
		switch (storeSection)
		{
			case EStoreSection.SALE:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayGrid(this.salesList);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_SALES");
				break;
			case EStoreSection.BUNDLE:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayGrid(this.bundlesList);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_BUNDLES");
				break;
			case EStoreSection.CUSTOMIZE:
				this.ActivateCharacterItemView();
				this.characterItemView.UpdateDisplayGrid(this.palDictionary);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_CUSTOMIZE");
				break;
			case EStoreSection.GEAR:
				this.ActivateCharacterItemView();
				this.characterItemView.UpdateDisplayGrid(this.gearList, true);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_GEAR");
				// While the STORE_02_TABS tutorial step is not recorded as done, opening Gear
				// broadcasts the next tutorial event.
				if(!MonoSingleton<UserDataManager>.Instance.IsFTUEDone(FTUE_EVENTS.STORE_02_TABS.ToString()))
				{
					EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.STORE_03_FIND_PARTY_POOPERS_GUN, MessengerMode.DONT_REQUIRE_LISTENER);
				}
				break;
			case EStoreSection.BUFFS:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayGrid(this.buffsList);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_BUFFS");
				break;
			case EStoreSection.ENERGY:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayGrid(this.energyList);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_ENERGY");
				break;
			case EStoreSection.CANDY:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayGrid(this.candyList);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_CANDY");
				break;
			case EStoreSection.INVENTORY:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayGrid(this.inventoryList);
				this.storeSectionLabel.text = Language.Get("STORE_SECTION_INVENTORY");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unlike ShowView, this calls UpdateDisplayInfo on the lists already held rather than
	/// rebuilding grids; only CUSTOMIZE refetches its data first. Sections without a case leave the
	/// views as they are.
	/// </summary>
	public void UpdateView(EStoreSection storeSection)
	{
		switch (storeSection)
		{
			case EStoreSection.SALE:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayInfo(this.salesList);
				break;
			case EStoreSection.BUNDLE:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayInfo(this.bundlesList);
				break;
			case EStoreSection.CUSTOMIZE:
				this.palDictionary = MonoSingleton<StoreService>.Instance.GetPalDictionary();
				this.ActivateCharacterItemView();
				characterItemView.UpdateDisplayInfo(this.palDictionary);
				break;
			case EStoreSection.GEAR:
				this.ActivateCharacterItemView();
				characterItemView.UpdateDisplayInfo(this.gearList);
				break;
			case EStoreSection.BUFFS:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayInfo(this.buffsList);
				break;
			case EStoreSection.ENERGY:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayInfo(this.energyList);
				break;
			case EStoreSection.CANDY:
				this.ActivateLargeItemStatsView();
				largeItemStatsView.UpdateDisplayInfo(this.candyList);
				break;
			default:
			break;
		}
	}

	/// <summary>
	/// Each section maps to a StoreService category string, for example BUFFS to "Buff" and SALE to
	/// "Sales". This mapping must stay the same as in the parameterless overload below.
	/// </summary>
	private void UpdateProductLists(EStoreSection storeSection)
	{
		switch (storeSection)
		{
		case EStoreSection.SALE:
			this.salesList = MonoSingleton<StoreService>.Instance.GetProductList("Sales");
			break;
		case EStoreSection.BUNDLE:
			this.bundlesList = MonoSingleton<StoreService>.Instance.GetProductList("Bundle");
			break;
		case EStoreSection.CUSTOMIZE:
			this.palDictionary = MonoSingleton<StoreService>.Instance.GetPalDictionary();
			break;
		case EStoreSection.GEAR:
			this.gearList = MonoSingleton<StoreService>.Instance.GetProductList("Gear");
			break;
		case EStoreSection.BUFFS:
			this.buffsList = MonoSingleton<StoreService>.Instance.GetProductList("Buff");
			break;
		case EStoreSection.ENERGY:
			this.energyList = MonoSingleton<StoreService>.Instance.GetProductList("Energy");
			break;
		case EStoreSection.CANDY:
			this.candyList = MonoSingleton<StoreService>.Instance.GetProductList("Candy");
			break;
		case EStoreSection.INVENTORY:
			this.inventoryList = MonoSingleton<StoreService>.Instance.GetProductList("Inventory");
			break;
		default:
			break;
		}
	}
	
	private void UpdateProductLists()
	{
		this.salesList = MonoSingleton<StoreService>.Instance.GetProductList("Sales");
		this.bundlesList = MonoSingleton<StoreService>.Instance.GetProductList("Bundle");
		this.gearList = MonoSingleton<StoreService>.Instance.GetProductList("Gear");
		this.buffsList = MonoSingleton<StoreService>.Instance.GetProductList("Buff");
		this.energyList = MonoSingleton<StoreService>.Instance.GetProductList("Energy");
		this.candyList = MonoSingleton<StoreService>.Instance.GetProductList("Candy");
		this.inventoryList = MonoSingleton<StoreService>.Instance.GetProductList("Inventory");
		this.palDictionary = MonoSingleton<StoreService>.Instance.GetPalDictionary();
	}

	/// <summary>
	/// The two item views are exclusive: each helper activates one and deactivates the other.
	/// </summary>
	private void ActivateLargeItemStatsView()
	{
		this.largeItemStatsView.Activate(0f);
		this.characterItemView.Deactivate(0f);
	}
	
	private void ActivateCharacterItemView()
	{
		this.largeItemStatsView.Deactivate(0f);
		this.characterItemView.Activate(0f);
	}

	/// <summary>
	/// An Energy product at full energy opens energyFullPanel instead of the dialogue. For example,
	/// 5 of max 5 shows the alert, while 4 of 5 opens the confirmation with selectedProduct.
	/// </summary>
	public void ShowPurchaseConfirmation()
	{
		if(selectedProduct != null)
		{
			if(selectedProduct.category == "Energy" && EnergyManager.Instance.currentEnergy == EnergyManager.Instance.GetMaxEnergy())
			{
			 	energyFullPanel.Activate(0f);
				// send upsight status events
				MonoSingleton<UpsightService>.Instance.ReportEvent("energy_full_shown", (int)OpenKitCategoryID.UI_ACTIONS_EVT_ID, "user_actions", "ui_flow", "alerts");
			}
			else
			{
				purchaseConfirmationDialogue.SetStringKeys("PURCHASE_CONFIRMATION_TITLE", "PURCHASE_CONFIRMATION_MESSAGE", "PURCHASE_CONFIRMATION_ACCEPT", "PURCHASE_CONFIRMATION_REJECT", selectedProduct);
				purchaseConfirmationDialogue.Activate(0f);
			}
		}
	}
	
	public void InitiateProductPurchase()
	{
		this.InitiatePurchase(this.selectedProduct);			
	}
	
	/// <summary>
	/// The current hero is equipped first, so the later UpdateStoreButton sees HasEquipped true and
	/// shows Equipped. The leader preview is then equipped, and the spawned pal is updated only
	/// outside the main menu.
	/// </summary>
	public void EquipProduct()
	{
		Hero currentSpawnedPal = HeroManager.Instance.GetCurrentHero();
		currentSpawnedPal.equipmentManager.EquipItem(this.selectedProduct, false);
		UpdateView(currentSection);
		UpdateCurrentCharacterInfo();
		UpdateStoreButton(this.selectedProduct);
		
		// Equip the leader preview in the store
		HeroManager.Instance.GetCurrentLeader().equipmentManager.EquipItem(this.selectedProduct, false);
		Debug.Log("Equipped " + selectedProduct.id);
		
		// Update current character on the field (in a level; the menu has no field)
		if(!SnakeTools.IsCurrentlyInMainMenu())
			MonoSingleton<WaveManager>.Instance.UpdateSpawnedPalEquipment(currentSpawnedPal.heroID, selectedProduct, true);
	}
	
	/// <summary>
	/// Mirrors EquipProduct; the current hero, the leader preview and the spawned pal have the item removed.
	/// </summary>
	public void UnequipProduct()
	{
		Hero currentSpawnedPal = HeroManager.Instance.GetCurrentHero();
		currentSpawnedPal.equipmentManager.UnequipItem(this.selectedProduct);
		UpdateView(currentSection);
		UpdateCurrentCharacterInfo();
		UpdateStoreButton(this.selectedProduct);
		
		// Remove equipped preview on the leader
		HeroManager.Instance.GetCurrentLeader().equipmentManager.UnequipItem(this.selectedProduct);
		
		// Update current character on the field (in a level)
		if(!SnakeTools.IsCurrentlyInMainMenu())
			MonoSingleton<WaveManager>.Instance.UpdateSpawnedPalEquipment(currentSpawnedPal.heroID, selectedProduct, false);
	}

	public EStoreSection GetCurrentStoreSection()
	{
		return currentSection;
	}
	/// <summary>
	/// Candy is bought with real currency and every other category through the virtual-currency
	/// path. The branch tests selectedProduct, which is the same object as product when called from
	/// InitiateProductPurchase.
	/// </summary>
	private void InitiatePurchase(SnakeStore.StoreProduct product)
	{
		if(selectedProduct.category == "Candy")
		{
			MonoSingleton<StoreService>.Instance.MakeRealCurrencyPurchase(product);
		}
		else 
		{
			MonoSingleton<StoreService>.Instance.MakeVirtualCurrencyPurchase(product, true);
		}
	}
	
	private void UpdateCandyCurrency()
	{
		this.totalCandyLabel.text = MonoSingleton<StoreService>.Instance.GetTotalCurrencyStr();
	}
	
	private void OnProductSelected(SnakeStore.StoreProduct storeProduct)
	{
		Debug.Log("On Product selected: " + storeProduct.id);
		UpdateStoreButton(storeProduct);
	}
	
	/// <summary>
	/// A "Pal" purchase refreshes hero equipment. Any category containing "Level" raises the hero
	/// level and opens an upgrade summary. All purchases then redraw the current section, the candy
	/// total and the buttons.
	/// </summary>
	private void OnProductPurchased(SnakeStore.StoreProduct storeProduct)
	{
		if(storeProduct.category == "Pal") 
		{
			HeroManager.Instance.UpdateCurrentHeroEquipment();
		}
		else if(storeProduct.category.Contains("Level")) 
		{		
			HeroManager.Instance.UpdateCurrentHeroLevel();
			Hero currentHero = HeroManager.Instance.GetCurrentHero();

			// Build pal informational string
			string multiplierString = string.Empty;
			string specialString = string.Empty;
			// The summary starts with the localized upgrade message, formatted with the hero's
			// name and followed by a blank line.
			string infoStr = string.Format(Language.Get("STORE_PAL_UPGRADE_MESSAGE") + " \n\n", currentHero.heroName);
			if(currentHero.classHeroStats.characterClass == Hero.ClassHeroStats.EHeroClass.Scorer)
			{
				// classLevelValues is indexed by heroLevel - 1, so level 1 reads index 0. A Scorer
				// value of 0.25 prints "+1.25x", with at most two decimals.
				multiplierString = string.Format("+{0}x {1}",(1 + currentHero.classHeroStats.classLevelValues[currentHero.heroLevel-1]).ToString("0.##"), Language.Get("STORE_SCORE_MULTIPLIER"));
				infoStr += multiplierString;
			}
			else
			{
				// Non-Scorers show a fixed "+1x" line plus a class bonus line. Attacker and
				// Defender values are truncated to int, and Collector is shown as a percent, so
				// 0.2 becomes "+20%". Any other class leaves the second line empty.
				multiplierString = string.Format("+{0}x {1}",(1).ToString("0"), Language.Get("STORE_SCORE_MULTIPLIER"));
				switch(currentHero.classHeroStats.characterClass)
				{
					case Hero.ClassHeroStats.EHeroClass.Attacker :
						specialString = string.Format("+{0} {1}", (int)(currentHero.classHeroStats.classLevelValues[currentHero.heroLevel-1]), Language.Get("STORE_LEADER_ATTACK_DAMAGE"));
						break;
					case Hero.ClassHeroStats.EHeroClass.Defender :
						specialString = string.Format("+{0} {1}", (int)(currentHero.classHeroStats.classLevelValues[currentHero.heroLevel-1]), Language.Get("STORE_LEADER_DEFENSE"));
						break;
					case Hero.ClassHeroStats.EHeroClass.Collector :
						specialString = string.Format("+{0}% {1}", (int)(currentHero.classHeroStats.classLevelValues[currentHero.heroLevel-1] * 100.0f), Language.Get("STORE_EXTRA_CANDY"));
						break;
				}
				infoStr += string.Format("{0}\n{1}", multiplierString, specialString);
			}
			
			this.palInformationPanel.SetStringTexts(string.Format(Language.Get("STORE_UPGRADED"), currentHero.heroName), infoStr, "OK");
			this.palInformationPanel.Activate(0);
		}
		ShowView(currentSection);
		this.UpdateCandyCurrency();
		UpdateStoreButton(storeProduct);
	}
	
	private void OnHeroChanged()
	{
		this.UpdateCurrentCharacterInfo();
	}
	
	/// <summary>
	/// Refetches every list and redraws the gear grid. It then sets the candy limit from
	/// selectedProduct, which must already be set.
	/// </summary>
	public void OnStoreUpdateGear()
	{
		this.UpdateProductLists();
		this.characterItemView.UpdateDisplayGrid(this.gearList, false);
		this.UpdatePurchaseCurrencyButton(this.selectedProduct);	
	}
	
	private void UpdateCurrentCharacterInfo()
	{
		this.currentCharacterNameLabel.text = HeroManager.Instance.GetCurrentHero().heroName;
	}

	private void UpdatePurchaseCurrencyButton(SnakeStore.StoreProduct storeProduct)
	{
		// The price is truncated to an int, so 149.9 sets a limit of 149.
		purchaseButton.gameObject.GetComponent<CurrencyButton>().SetCandyLimit((int)storeProduct.GetPriceFloat());
	}
	
	/// <summary>
	/// Stores the product as the selection and leaves exactly one of the five buttons active.
	/// During a level, a Buff counts as purchased only while BuffManager reports it active.
	/// Purchased items are tested in order: Bundle, Buff, category containing "Level", Pal, then
	/// everything else chooses between Equip and Equipped from the current hero.
	/// </summary>
	private void UpdateStoreButton(SnakeStore.StoreProduct storeProduct)
	{
		this.selectedProduct = storeProduct;
		bool isPurchased = storeProduct.purchased;
		if(storeProduct.category == "Buff" && !SnakeTools.IsCurrentlyInMainMenu())
		{
			isPurchased = BuffManager.Instance.IsBuffActive(storeProduct.id);
		}
		
		if (isPurchased == true)
		{
			purchaseButton.SetActive(false);			
			if(storeProduct.category == "Bundle")
			{
				purchasedButton.SetActive(true);
				activatedButton.SetActive(false);
				equipButton.SetActive(false);
				equippedButton.SetActive(false);
			}
			else if(storeProduct.category == "Buff")
			{
				activatedButton.SetActive(true);
				purchasedButton.SetActive(false);
				equipButton.SetActive(false);
				equippedButton.SetActive(false);
			}
			else if(storeProduct.category.Contains("Level"))
			{
				activatedButton.SetActive(true);
				purchasedButton.SetActive(false);
				equipButton.SetActive(false);
				equippedButton.SetActive(false);
			}
			else if(storeProduct.category == "Pal") 
			{
				activatedButton.SetActive(false);
				purchasedButton.SetActive(false);
				equipButton.SetActive(false);
				equippedButton.SetActive(true);
			}
			else
			{
				//Only show Equip or Equipped if item is purchased
				if(HeroManager.Instance.GetCurrentHero().equipmentManager.HasEquipped(storeProduct))
				{
					equipButton.SetActive(false);
					equippedButton.SetActive(true);
				}
				else
				{
					equipButton.SetActive(true);
					equippedButton.SetActive(false);
				}
				purchasedButton.SetActive(false);	
				activatedButton.SetActive(false);
			}			
		}
		else
		{			
			purchaseButton.SetActive(true);
			purchasedButton.SetActive(false);
			equipButton.SetActive(false);
			equippedButton.SetActive(false);
			activatedButton.SetActive(false);
			this.UpdatePurchaseCurrencyButton(storeProduct);		
		}
	}

	/// <summary>
	/// Both the counter text and the progress bar come from EnergyManager on each ENERGY_UPDATED
	/// event.
	/// </summary>
	private void UpdateEnergy()
	{
		energyCounter.text = EnergyManager.Instance.GetString();
		energyProgressBar.value = EnergyManager.Instance.GetFillPercentage();
	}

	private void OnEnergyUpdated()
	{
		UpdateEnergy();
	}
	
	public void SendStoreClosedMessage()
	{
		EventManager.Broadcast("SNAKE.STORE_CLOSE");
	}
	
	public void OnCurrencyPurchased()
	{
		this.UpdateCandyCurrency();	
	}


}
