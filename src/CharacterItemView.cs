/*
 * Drives the store's hero view. It shows the current hero's products in a grid of reusable
 * LargeItemDisplay slots, or, when the hero is not owned, a locked section with its unlock price,
 * plus the hero's level, class icon and leader buttons. Each UpdateDisplayGrid overload grows the
 * grid with CreateStoreButtons, fills the slots through UpdateDisplayInfo, then sets the locked or
 * unlocked state, the leader button and weapon visibility. While the panel is active, Update
 * drives the current hero's idle pose by real time. OnEnable and OnDisable pair the item-selected
 * listener and shader keyword changes with a quality and lighting reset outside MainMenu.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item display. Holds a list of element itens.
/// </summary>

public class CharacterItemView : GUIPanelBase 
{
	/// <summary>
	/// Parent of the slot instances; its child count is the number of slots that exist, shown or
	/// hidden.
	/// </summary>
	public UIGrid storeItemDisplayGrid;
	/// <summary>
	/// Prefab cloned by CreateStoreButtons for each missing slot.
	/// </summary>
	public GameObject storeItemDisplay;
	public StorePanel storePanel;
	/// <summary>
	/// Refreshed from HeroManager by both UpdateDisplayGrid overloads and the dictionary
	/// UpdateDisplayInfo; UpdateLeaderButton compares its id with the leader id, so it must be set
	/// before that call.
	/// </summary>
	public SnakeStore.StoreProduct currentHeroStoreProduct; // char or weapon
	
	public UILabel heroUpgradesLabel;
	
	public UILabel heroLevelLabel;
	
	public UISprite heroClassSprite;
	
	public GameObject lockedHeroSection;
	public UITable lockedSectionTable;
	public UILabel lockedLabel;
	public UILabel completeLevelLabel;
	public UILabel buyWithLabel;
	public UILabel unlockPrice;
	
	public UITexture heroTexture;
	
	// Cache the info.
	public Dictionary<string, List<SnakeStore.StoreProduct>> localPalDictionary;
	/// <summary>
	/// Last list passed to the list overload of UpdateDisplayInfo.
	/// </summary>
	public List<SnakeStore.StoreProduct> localProductList;
	
	public GameObject makeLeaderButton;
	public GameObject isLeaderButton;
	public GameObject cantMakeLeaderButton;
	/// <summary>
	/// Set by OnActivate and cleared by OnDeactivate; Update poses the hero only while it is true.
	/// </summary>
	private bool animateHeroPreview;
	private Hero heroReference;
	/// <summary>
	/// Reference time taken in OnEnable; the idle clip is sampled at the seconds elapsed since
	/// then.
	/// </summary>
	private float startTime;
	
	private void OnEnable()
	{
		EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.STORE_ITEM_SELECTED",this.OnSelectedItem);
		startTime = Time.realtimeSinceStartup;
		// Switches these global shader keywords to their OFF variants while the view is enabled;
		// OnDisable restores quality and lighting only when the loaded level is not MainMenu.
		Shader.DisableKeyword("PROJECTED_LIGHTMAP_ON");
		Shader.EnableKeyword("PROJECTED_LIGHTMAP_OFF");
		Shader.DisableKeyword("REFLECTION_ON");
		Shader.EnableKeyword("REFLECTION_OFF");
	}
	
	private void OnDisable()
	{
		EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.STORE_ITEM_SELECTED",this.OnSelectedItem);
		if (Application.loadedLevelName != "MainMenu")
	    {
    		MonoSingleton<GraphicsQualityManager>.Instance.ResetQuality();
    	  	FindObjectOfType<LightingManager>().ApplySettings();
		}
	}
	
	void Update()
	{
		if(animateHeroPreview)
		{
			// When no hero is cached, it is fetched this frame and posed from the next frame on.
			if(heroReference == null)
			{
				heroReference = MonoSingleton<HeroManager>.Instance.GetCurrentHero();
			}
			else
			{
				// Melee weapons use the IdleMelee clip, all others IdleRanged.
				string animationName = heroReference.weapon.type == EWeaponType.Melee ? "IdleMelee" : "IdleRanged";
				heroReference.cachedAnimation[animationName].enabled = true;
				// Real time keeps advancing regardless of Time.timeScale. Example: enabled at 10.0
				// s and now 12.5 s gives clip time 2.5 s.
				heroReference.cachedAnimation[animationName].time = Time.realtimeSinceStartup-startTime;
				heroReference.cachedAnimation[animationName].weight = 1f;
				
				// Sample applies the pose once; disabling the state right after keeps the clip
				// from playing on its own, so only this loop moves the hero.
				heroReference.cachedAnimation.Sample();
				heroReference.cachedAnimation[animationName].enabled = false;
				
				// Reapplied every frame so the weapon stays at three quarters of its size in the
				// preview.
				heroReference.weapon.transform.localScale = Vector3.one*0.75f;
			
			}
		}
	}
	
	protected override void OnActivate()
	{
		// Caches the hero and stops its playing clips before enabling the preview, so Update's
		// sampled pose is the only animation.
		heroReference = MonoSingleton<HeroManager>.Instance.GetCurrentHero();
		heroReference.cachedAnimation.animatePhysics = true;
		heroReference.cachedAnimation.Stop();
		animateHeroPreview = true;
		base.OnActivate();
	}

	protected override void OnDeactivate()
	{
		// Restores animatePhysics on the Animation of the hero's child named "Hero".
		if(heroReference != null)
			heroReference.transform.FindChild("Hero").GetComponent<Animation>().animatePhysics = false;
		animateHeroPreview = false;
		base.OnDeactivate();
	}
	
	public override void Init()
	{
		base.Init();
		
		// The hero is drawn to a render texture supplied by HeroManager and shown through
		// heroTexture.
		heroTexture.mainTexture = MonoSingleton<HeroManager>.Instance.GetHeroRenderTexture();
		// Clicking the disabled cant-make-leader button opens the store panel's
		// leader-change-unavailable alert.
		this.cantMakeLeaderButton.GetComponent<ButtonBase>().OnDisabledClick = ShowLeaderChangeUnavailable;
	}
	
	public void UpdateDisplayGrid(Dictionary<string, List<SnakeStore.StoreProduct>> palDictionary)
	{
		localPalDictionary = palDictionary;
		currentHeroStoreProduct = MonoSingleton<HeroManager>.Instance.GetCurrentHeroStoreProduct();
		string currentHeroProductId = currentHeroStoreProduct.id;
		// The dictionary maps hero product ids to that hero's products and must contain the
		// current hero's id, or the indexer throws.
		List<SnakeStore.StoreProduct> productDataList = palDictionary[currentHeroProductId];
		
		// Clears other selections; DONT_REQUIRE_LISTENER allows the broadcast when nobody listens.
		EventManager.Broadcast("SNAKE.STORE_CLEAR_SELECTION", MessengerMode.DONT_REQUIRE_LISTENER);
		
		// If we don't have this hero, empty our list.
		if (productDataList == null || !MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(currentHeroProductId))
			productDataList = new List<SnakeStore.StoreProduct>();
		
		// Check if there are enough prefab instances, if not, create as many as needed.
		int amountOfInstances = storeItemDisplayGrid.transform.childCount; // Amount of children inside this list.
		
		// The grid only grows. Example: 3 slots and 5 products create 2 more; with 5 slots and 3
		// products none are made and the extras are hidden by UpdateDisplayInfo.
		if (amountOfInstances < productDataList.Count) CreateStoreButtons(productDataList.Count - amountOfInstances);
		
		UpdateDisplayInfo(productDataList);
		
		heroLevelLabel.text = MonoSingleton<UserDataManager>.Instance.GetHeroLevel(currentHeroProductId).ToString();
		
		UpdateHeroClassIcon(MonoSingleton<StoreService>.Instance.GetStoreProductById(currentHeroProductId).productObject.GetComponent<Hero>().classHeroStats.characterClass);
		
		// An empty list means the hero is unowned or has no products. The locked section is shown,
		// and the hero's own product is broadcast as the selection.
		if (productDataList.Count == 0)
		{
			SetNoItemsAvailable();
			SetCharacterLocked(currentHeroProductId);
			EventManager<SnakeStore.StoreProduct>.Broadcast("SNAKE.STORE_ITEM_SELECTED", MonoSingleton<StoreService>.Instance.GetStoreProductById(currentHeroProductId));
		}
		else
		{
			SelectFirstItem();
			SetCharacterUnlocked();
		}
		
		UpdateLeaderButton();
		
		UpdateWeaponShow();
		
		// Slot visibility changed, so the grid re-lays out and its parent scroll view returns to
		// its start.
		storeItemDisplayGrid.repositionNow = true;
		storeItemDisplayGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition(); 
	}
	
	/// <summary>
	/// Same flow for a flat list such as the Gear products. With autoselectFirst false the current
	/// selection is kept: no clear broadcast and no SelectFirstItem.
	/// </summary>
	public void UpdateDisplayGrid(List<SnakeStore.StoreProduct> productList, bool autoselectFirst = true)
	{
		currentHeroStoreProduct = MonoSingleton<HeroManager>.Instance.GetCurrentHeroStoreProduct();
		string currentProductID = currentHeroStoreProduct.id;
		
		// Check if there are enough prefab instances, if not, create as many as needed.
		int amountOfInstances = storeItemDisplayGrid.transform.childCount; // Amount of children inside this list.
		Debug.Log ("Something is crashing here 1.2");
		if (amountOfInstances < productList.Count) CreateStoreButtons(productList.Count - amountOfInstances);
		
		if (autoselectFirst) EventManager.Broadcast("SNAKE.STORE_CLEAR_SELECTION", MessengerMode.DONT_REQUIRE_LISTENER);

		// If we don't have this hero, empty our list.
		if (productList == null || !MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(currentProductID))
			productList = new List<SnakeStore.StoreProduct>();
		
		UpdateDisplayInfo(productList);
		
		heroLevelLabel.text = MonoSingleton<UserDataManager>.Instance.GetHeroLevel(currentProductID).ToString();
		UpdateHeroClassIcon(MonoSingleton<StoreService>.Instance.GetStoreProductById(currentProductID).productObject.GetComponent<Hero>().classHeroStats.characterClass);
		
		Debug.Log ("Something is crashing here 4");
		if (productList.Count == 0)
		{
			SetNoItemsAvailable();
			SetCharacterLocked(currentProductID);
			EventManager<SnakeStore.StoreProduct>.Broadcast("SNAKE.STORE_ITEM_SELECTED", MonoSingleton<StoreService>.Instance.GetStoreProductById(currentProductID));
		}
		else
		{
			if (autoselectFirst) SelectFirstItem();
			SetCharacterUnlocked();
		}
		
		UpdateLeaderButton();
		
		UpdateWeaponShow();
		
		storeItemDisplayGrid.repositionNow = true;
		storeItemDisplayGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Needs at least one slot in the grid. It sets the first slot's toggle and also calls
	/// OnToggleSelect directly.
	/// </summary>
	public void SelectFirstItem()
	{
		EventManager.Broadcast("SNAKE.STORE_CLEAR_SELECTION", MessengerMode.DONT_REQUIRE_LISTENER);

		storeItemDisplayGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
		storeItemDisplayGrid.transform.GetChild(0).GetComponent<LargeItemDisplay>().OnToggleSelect(true);
	}
	
	public void ClearSelected()
	{
	}

	public void SetNoItemsAvailable()
	{
	}
	
	/// <summary>
	/// palID must be "Pal" followed by an integer, or int.Parse throws. Example: "Pal7" gives 7,
	/// which is 11 or below, so the complete-level line reads "07"; "Pal12" shows only the buy-with
	/// text.
	/// </summary>
	public void SetCharacterLocked(string palID)
	{
		lockedHeroSection.SetActive(true);
		lockedLabel.text = Language.Get("STORE_LOCKED");
		int heroUnlockLevel = int.Parse(palID.Replace("Pal",string.Empty));
		if(heroUnlockLevel <= 11)
		{
			this.completeLevelLabel.gameObject.SetActive(true);
			string levelToComplete = heroUnlockLevel.ToString("00");
			completeLevelLabel.text = string.Format(Language.Get("STORE_COMPLETE_LEVEL"), levelToComplete);
			buyWithLabel.text = Language.Get("STORE_BUY_WITH_LABEL");
		}
		else
		{
			this.completeLevelLabel.gameObject.SetActive(false);
			buyWithLabel.text = Language.Get("STORE_ONLY_BUY_WITH_LABEL");
		}
		unlockPrice.text = StoreService.Instance.GetStoreProductById(palID).GetPriceStr();
		
		// Labels were shown or hidden, so the table re-lays out.
		lockedSectionTable.repositionNow = true;
	}
	
	/// <summary>
	/// Hides the locked section and sets the section header to the customize text.
	/// </summary>
	public void SetCharacterUnlocked()
	{
		this.lockedHeroSection.SetActive(false);			
		heroUpgradesLabel.text = Language.Get("STORE_SECTION_CUSTOMIZE");
	}
	
	public void OnSelectedItem(SnakeStore.StoreProduct selectedStoreProduct)
	{
	}

	/// <summary>
	/// Slot i shows the current hero's product i; every slot is hidden when the hero is not
	/// purchased, and slots past the product count are hidden too.
	/// </summary>
	public void UpdateDisplayInfo(Dictionary<string, List<SnakeStore.StoreProduct>> palDictionary)
	{
		currentHeroStoreProduct = MonoSingleton<HeroManager>.Instance.GetCurrentHeroStoreProduct();
		
		if (MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(currentHeroStoreProduct.id)) SetCharacterUnlocked();

		for (int i = 0; i < storeItemDisplayGrid.transform.childCount; i++)		
		{
			LargeItemDisplay display = storeItemDisplayGrid.transform.GetChild(i).GetComponent<LargeItemDisplay>();
			
			if (!MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(currentHeroStoreProduct.id))
			{
				display.gameObject.SetActive(false);
			}
			else
			{
				if (i < palDictionary[currentHeroStoreProduct.id].Count)
				{
					SnakeStore.StoreProduct itemData = palDictionary[currentHeroStoreProduct.id][i];
					display.gameObject.SetActive(true);
					display.SetData(i,itemData);
				}
				else
				{
					display.gameObject.SetActive(false);
				}
			}
		}			
		
		UpdateWeaponShow();
	}
	/// <summary>
	/// Example: 5 slots and 3 products set slots 0 to 2 with indices 0 to 2 and hide slots 3 and 4.
	/// An unowned hero hides all slots.
	/// </summary>
	public void UpdateDisplayInfo(List<SnakeStore.StoreProduct> productList)
	{
		localProductList = productList;
		string currentHeroStoreProductID = MonoSingleton<HeroManager>.Instance.GetCurrentHeroStoreProduct().id;
		
		for (int i = 0; i < storeItemDisplayGrid.transform.childCount; i++)		
		{
			LargeItemDisplay display = storeItemDisplayGrid.transform.GetChild(i).GetComponent<LargeItemDisplay>();
			
			if (!MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(MonoSingleton<HeroManager>.Instance.GetCurrentHeroStoreProduct().id))
			{
				display.gameObject.SetActive(false);
			}
			else
			{
				if (i < productList.Count)
				{
					SnakeStore.StoreProduct itemData = productList[i];
					display.gameObject.SetActive(true);
					display.SetData(i,itemData);
				}
				else
				{
					display.gameObject.SetActive(false);
				}
			}
		}			
		
		if (MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(currentHeroStoreProductID)) SetCharacterUnlocked();
		
		UpdateWeaponShow();
	}
	
	public void ChangeSelectedHero(bool nextHero)
	{
		// The Customize section shows the hero's own upgrades from the dictionary. Any other
		// section shows the Gear list. The preview moves to the new hero with the animation set-up
		// that OnActivate gave the old one, and the old one gets it back as OnDeactivate would.
		if(heroReference != null)
			heroReference.transform.FindChild("Hero").GetComponent<Animation>().animatePhysics = false;
		// The hero must change before GetCurrentHero so the reference and animation set-up apply
		// to the new hero.
		MonoSingleton<HeroManager>.Instance.ChangeCurrentHero(nextHero);
		heroReference = MonoSingleton<HeroManager>.Instance.GetCurrentHero();
		heroReference.cachedAnimation.animatePhysics = true;
		heroReference.cachedAnimation.Stop();
		
		if (storePanel.GetCurrentStoreSection() == StorePanel.EStoreSection.CUSTOMIZE)
		{
			UpdateDisplayGrid(StoreService.Instance.GetPalDictionary());
		}
		else
		{
			UpdateDisplayGrid(StoreService.Instance.GetProductList("Gear"));
		}
	}

	public void SetCurrentHeroAsLeader()
	{
		// Only broadcasts the current hero's heroID; PlayerBarPanel refreshes its portrait on this
		// event.
		EventManager<string>.Broadcast("SNAKE.LEADER_CHANGED", MonoSingleton<HeroManager>.Instance.GetCurrentHero().heroID, MessengerMode.DONT_REQUIRE_LISTENER);
		this.UpdateLeaderButton();
	}
	
	public void ShowLeaderChangeUnavailable()
	{
		storePanel.leaderChangeUnavailableAlert.Activate();
	}
	
	// Privates
	private void CreateStoreButtons(int amountToCreate)
	{
		for (int i = 0; i < amountToCreate; i++)
		{
			GameObject itemDisplay = (GameObject)Instantiate(storeItemDisplay, Vector3.zero, Quaternion.identity);
			itemDisplay.transform.parent = storeItemDisplayGrid.transform;
			itemDisplay.transform.localPosition = Vector3.zero;
			itemDisplay.transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Shows at most one of the three buttons. An unowned hero gets none; the leader gets
	/// is-leader; otherwise make-leader in the main menu and cant-make-leader elsewhere.
	/// </summary>
	private void UpdateLeaderButton()
	{
		Debug.Log("HasPurchased: "+MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(MonoSingleton<HeroManager>.Instance.GetCurrentHero().heroID));
		if(MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(MonoSingleton<HeroManager>.Instance.GetCurrentHero().heroID))
		{

		    if(MonoSingleton<UserDataManager>.Instance.GetLeaderID() == this.currentHeroStoreProduct.id)
		    {
			    this.makeLeaderButton.SetActive(false);
			    this.isLeaderButton.SetActive(true);
			    this.cantMakeLeaderButton.SetActive(false);
		    }
			else if(SnakeTools.IsCurrentlyInMainMenu())
			{
			    this.makeLeaderButton.SetActive(true);
			    this.isLeaderButton.SetActive(false);
			    this.cantMakeLeaderButton.SetActive(false);
			}
			else
			{
			    this.makeLeaderButton.SetActive(false);
			    this.isLeaderButton.SetActive(false);
			    this.cantMakeLeaderButton.SetActive(true);
			}
		}
		else
		{
			this.makeLeaderButton.SetActive(false);
			this.isLeaderButton.SetActive(false);
			this.cantMakeLeaderButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Classes outside these four cases leave the sprite unchanged.
	/// </summary>
	private void UpdateHeroClassIcon(Hero.ClassHeroStats.EHeroClass heroClass)
	{
		switch (heroClass) 
		{
			case Hero.ClassHeroStats.EHeroClass.Attacker:
				heroClassSprite.spriteName = "attack-ico";
				break;
			case Hero.ClassHeroStats.EHeroClass.Defender:
				heroClassSprite.spriteName = "defense-ico";
				break;
			case Hero.ClassHeroStats.EHeroClass.Collector:
				heroClassSprite.spriteName = "collector-ico";
				break;
			case Hero.ClassHeroStats.EHeroClass.Scorer:
				heroClassSprite.spriteName = "scorer-ico";
			break;
		}
		
	}
	
	/// <summary>
	/// The hero's weapon is shown only in the GEAR store section and hidden in every other one.
	/// </summary>
	private void UpdateWeaponShow()
	{
		Debug.Log("Updating weapon show");
		if(storePanel.GetCurrentStoreSection() == StorePanel.EStoreSection.GEAR)
		{
			Debug.Log("Show weapon true");
			MonoSingleton<HeroManager>.Instance.GetCurrentHero().ShowWeapon(true);
		}
		else
		{
			Debug.Log("Show weapon false");
			MonoSingleton<HeroManager>.Instance.GetCurrentHero().ShowWeapon(false);
		}
	}
}
