/*
 * Builds the in-game store catalog and carries out every purchase made with the soft currency
 * "Candy" or with real money through Unibill. On start it subscribes to Unibill events and waits
 * up to about five seconds for VersioningService. It then loads the catalog JSON either from
 * Resources or from a versioned, cached asset bundle, indexes the products by category and id, and
 * merges the Unibill items in as "Candy" products. Per-product assets load in coroutines, and each
 * one bumps a shared counter until storeInitialized turns true. Purchases change UserDataManager,
 * the Unibill balance, analytics events and broadcasts, so most callers should wait for
 * storeInitialized first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Diagnostics;
using SnakeStore;
using Unibill;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class StoreService : MonoSingleton<StoreService>
{
	public bool useBundledInventory;
	
	private StoreInventory storeInventory;
	/// <summary>
	/// Category name mapped to its products, plus the lists "Sales" (on sale and not owned),
	/// "Inventory" (owned) and "Candy" (Unibill items), which do not come from the JSON categories.
	/// </summary>
	private Dictionary<string, List<StoreProduct>> productDictionary;
	/// <summary>
	/// Product id mapped to the single shared StoreProduct instance, so setting purchased here is
	/// seen by every category list that holds the same object.
	/// </summary>
	private Dictionary<string, StoreProduct> productIdDictionary;
	/// <summary>
	/// Pal id mapped to that pal's generated level-upgrade products, filled from every product
	/// whose category contains "Level".
	/// </summary>
	private Dictionary<string, List<StoreProduct>> palDictionary; 
	
	/// <summary>
	/// Gear owned by the player, used by GetRandomBoughtWeapon; filled at catalog build and on each
	/// Gear purchase.
	/// </summary>
	private List<StoreProduct> purchasedGear;
	
	public bool storeInitialized;
	/// <summary>
	/// Counts finished UpdateProductData runs; IncreaseProductReadyCount compares it with the
	/// number of products plus bundles to decide when initialization is complete.
	/// </summary>
	private int productReadyCount;
	
	/// <summary>
	/// Maps Candy product ids to texture names for GetProductTexture.
	/// </summary>
	private ProductTiers candyTiers;
	
	private StoreProduct buffOfTheDay;
	
	private string storeAssetBundleURL;
	/// <summary>
	/// Non-null only when the catalog came from the asset bundle; UpdateProductData then loads
	/// assets from it, and it is unloaded once every product is ready.
	/// </summary>
	private AssetBundle loadedAssetBundle;

	/// <summary>
	/// Built over the count of Gear products; GetRandomWeapon uses its nextValue as an index into
	/// the Gear list.
	/// </summary>
	private UniqueRandomSequence weaponIndex;

	/// <summary>
	/// All collections are created here before Initialize, because the initialization coroutine and
	/// the Unibill callbacks index them straight away.
	/// </summary>
	void Start()
	{
		productDictionary = new Dictionary<string, List<StoreProduct>>();
		productIdDictionary = new Dictionary<string, StoreProduct>();
		palDictionary = new Dictionary<string, List<StoreProduct>>();
		purchasedGear = new List<StoreProduct>();
		storeInventory = new StoreInventory();
		storeInitialized = false;
		candyTiers = Resources.Load("Store/Candy/candyTiers", typeof(ProductTiers)) as ProductTiers;
		storeAssetBundleURL = "https://storage.example/store-assets/Store/Game_Inventory/Android/StoreAssetBundle.unity3d";
		loadedAssetBundle = null;

		Initialize();
	}
	
	public void Initialize()
	{
		StartCoroutine(InitializeStore());	
	}
	
	/// <summary>
	/// Load order matters: the catalog must exist before GenerateInventoryCategoryLists indexes it,
	/// and MergeUnibillInventory needs the "Candy" list that the category step creates.
	/// </summary>
	private IEnumerator InitializeStore()
	{
		UnityEngine.Debug.Log("Started store initialization");	
		InitializeTransactionService();
		
		float timer = 0.0f;

		// Waits on frame time with a cap of about five seconds, then asks for the version anyway,
		// so a slow versioning service never blocks the store.
		while(!MonoSingleton<VersioningService>.Instance.IsReady() && timer <= 5.0f)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		int versionNumber = MonoSingleton<VersioningService>.Instance.GetVersion(VersioningService.EVersionDocumentID.STORE);
		// When this bundle version is not cached yet, the bundled Resources catalog is used now
		// and the download runs in the background without being awaited, so a later launch can
		// read the catalog from the cache.
		if(!Caching.IsVersionCached(storeAssetBundleURL, versionNumber))
		{
			UnityEngine.Debug.Log("Loading store from resources");
			GenerateInventoryFromLocalFile();
			StartCoroutine(CacheStoreAssetBundle(versionNumber));
		}
		else
		{
			UnityEngine.Debug.Log("Loading store from asset bundle");
			// Awaited so that storeInventory is filled before the category lists are built; that
			// coroutine falls back to the local file if the download fails.
			yield return StartCoroutine(GenerateInventoryFromAssetBundle(versionNumber));
		}

		UnityEngine.Debug.Log("Inventory has been generated");
		GenerateInventoryCategoryLists();
		yield return StartCoroutine(MergeUnibillInventory());
	}
	
	/// <summary>
	/// The purchase handlers are attached before Unibiller.Initialise is called, so they are
	/// already in place when Unibill begins to report transactions.
	/// </summary>
	private void InitializeTransactionService()
	{
		Unibiller.onTransactionsRestored += OnTransactionsRestored;
		Unibiller.onPurchaseCancelled += OnCancelled;
		Unibiller.onPurchaseFailed += OnFailed;
		Unibiller.onPurchaseCompleteEvent += OnPurchased;
		Unibiller.onDownloadProgressedEvent += delegate(string item, int progress)
			{
				UnityEngine.Debug.Log(item.ToString() + " " + progress);
			};
		Unibiller.onDownloadFailedEvent += delegate(string arg1, string arg2)
        {
			UnityEngine.Debug.LogError(arg2);
        };

		Unibiller.Initialise(null);
	}
	
	/// <summary>
	/// Grants the configured first-time Candy gift only while the balance is zero or less, then
	/// sets the flag key anyway, so the gift is decided only once per install. Only the key's
	/// presence is checked, never its value.
	/// </summary>
	private void GetCandyGift()
	{
		if(!SecurePlayerPrefs.HasKey("FirstTimeCandyGift"))
		{
			if(GetTotalCurrency() <= 0)
			{
				AddCurrency(MonoSingleton<ConfigurationManager>.Instance.GetInt("firstTimeCandyGift"));
			}
		        
			SecurePlayerPrefs.SetString("FirstTimeCandyGift", string.Empty, MonoSingleton<ConfigurationManager>.Instance.GetPassword());	
			PlayerPrefs.Save();
		}
	}
	
	private void OnTransactionsRestored(bool success)
	{

	}
	
	private void OnCancelled(PurchasableItem item)
	{
	}
	

	static byte[] GetBytes(string str)
	{
		byte[] bytes = new byte[str.Length * sizeof(char)];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}
	
	/// <summary>
	/// Unibill has already credited the purchased Candy at this point. The difference between
	/// Unibill's balance and the cached balance in UserDataManager is the amount bought. For
	/// example, a cached 50 and a Unibill balance of 550 record 500 as collected before the cache
	/// is synced to 550.
	/// </summary>
	private void OnPurchased(PurchaseEvent e)
    {
		int oldBalance = MonoSingleton<UserDataManager>.Instance.GetCurrency();
		int addedBalance = GetTotalCurrency() - oldBalance;
		
		MonoSingleton<UserDataManager>.Instance.IncrementCandyCollected(addedBalance);
		MonoSingleton<UserDataManager>.Instance.SetCurrency(GetTotalCurrency());
		if(!MonoSingleton<UserDataManager>.Instance.HasDoneFirstPurchase())
		{
			// oldBalance is read before SetCurrency overwrites it, so the first-purchase report
			// buckets the balance the player had before buying.
			RecordFirstPurchase(oldBalance, addedBalance, e);
		}
		string eventName = string.Format("{0}_purchased", e.PurchasedItem.Id);
		// Dots and dashes become underscores, so an id such as "pack.small-1" reports
		// "pack_small_1_purchased".
		eventName = eventName.Replace(".","_");
		eventName = eventName.Replace("-","_");
		MonoSingleton<UpsightService>.Instance.ReportEvent(eventName, 1, "economy", "real_purchases", string.Empty);
		
		AudioManager.PlaySFXAtPoint("U-2_BuyButtonB", Vector3.zero);
		
		StartCoroutine(TrackUpsightInAppPurchase(e));
		EventManager.Broadcast("SNAKE.STORE_CURRENCY_PUCRCHASED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
	
	/// <summary>
	/// The receipt is JSON whose "json" field holds another JSON string; orderId is read from that
	/// inner object. Prices are reported in USD, so other currencies are converted first.
	/// </summary>
	private IEnumerator TrackUpsightInAppPurchase(PurchaseEvent e)
	{
		JObject json = JObject.Parse(e.Receipt);
		UnityEngine.Debug.Log("json: " + json.ToString());
		
		JObject receipt = JObject.Parse((string) json["json"]);
		UnityEngine.Debug.Log("receipt: " + receipt.ToString());
		string currencyISO = e.PurchasedItem.isoCurrencySymbol;
		UnityEngine.Debug.Log("currencyISO: " + currencyISO);
		double localPrice = (double) e.PurchasedItem.priceInLocalCurrency;
		UnityEngine.Debug.Log("localPrice: " + localPrice);
		
		if(e.PurchasedItem.isoCurrencySymbol == "USD")
		{
			Upsight.trackInAppPurchase (e.PurchasedItem.Id, 1, UpsightAndroidPurchaseResolution.UpsightPurchaseResolutionVerified, localPrice, (string) receipt["orderId"], "Google");
		}
		else
		{
			bool error = false;
			string conversionStr = string.Format("{0}_{1}", currencyISO, "USD");
			double conversionRate = 0;
			UnityEngine.Debug.Log("conversionStr: " + conversionStr);
			
			// The response is read under the key "<ISO>_USD" with its "val" field, which holds the
			// factor that turns one local unit into USD.
			string url = string.Format("http://www.freecurrencyconverterapi.com/api/v3/convert?q={0}&compact=y", conversionStr);
			WWW www = new WWW(url);
		    yield return www;
			
		    if (string.IsNullOrEmpty(www.error))
		    {
				JObject conversionRateJson = JObject.Parse(www.text);
				UnityEngine.Debug.Log("conversionRateJSON: " + conversionRateJson);
		
				conversionRate = (double) conversionRateJson[conversionStr]["val"];
				UnityEngine.Debug.Log("conversionRate: " + conversionRate);
				UnityEngine.Debug.Log("Actual price: " + (localPrice * conversionRate).ToString());
		    }
			else
			{
				UnityEngine.Debug.Log("First conversion service failed, using fallback");
				// This fallback quotes rates with USD as the base, so the rate gives local units
				// per dollar and is inverted. For example, a rate of 0.9 gives 1/0.9 ≈ 1.111, and
				// a local price of 9 becomes about 10 USD.
				url = string.Format("http://api.fixer.io/latest?base=USD&symbols={0}", currencyISO);
				
				WWW fallbackService = new WWW(url);
				yield return fallbackService;
				
				if(string.IsNullOrEmpty(fallbackService.error))
				{
					JObject conversionRateJson = JObject.Parse(fallbackService.text);
					UnityEngine.Debug.Log("conversionRateJSON: " + conversionRateJson);
			
					conversionRate = 1/(double) conversionRateJson["rates"][currencyISO];
					UnityEngine.Debug.Log("conversionRate: " + conversionRate);
					UnityEngine.Debug.Log("Actual price: " + (localPrice * conversionRate).ToString());
				}
				else
				{
					UnityEngine.Debug.Log("Conversion rate was not able to be processed");
					error = true;	
				}
			}
		    // When both conversions fail, the purchase is still tracked, but with a fixed price of
		    // 0.99 instead of the converted one.
		    Upsight.trackInAppPurchase (e.PurchasedItem.Id, 1, UpsightAndroidPurchaseResolution.UpsightPurchaseResolutionVerified, !error? localPrice * conversionRate: 0.99f, (string) receipt["orderId"], "Google");
		}
	}
	
	/// <summary>
	/// Buckets the balance held before the first real-money purchase. For example, 7 Candy reports
	/// "1_x_10_candy_left", and 0 or less reports "0_candy_left". SetFirstPurchase then stops
	/// OnPurchased from calling this again.
	/// </summary>
	private void RecordFirstPurchase(int previousBalance, int candyBought, PurchaseEvent e)
	{
		if(previousBalance <= 0)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("0_candy_left", 1, "economy", "first_time_purchase", "balance");
		}
		else if(previousBalance <= 10)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("1_x_10_candy_left", 1, "economy", "first_time_purchase", "balance");	
		}
		else if(previousBalance <= 100)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("11_x_100_candy_left", 1, "economy", "first_time_purchase", "balance");	
		}
		else if(previousBalance <= 1000)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("101_x_1000_candy_left", 1, "economy", "first_time_purchase", "balance");	
		}
		else if(previousBalance <= 5000)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("1001_x_5000_candy_left", 1, "economy", "first_time_purchase", "balance");	
		}
		else if(previousBalance <= 10000)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("5000_x_10000_candy_left", 1, "economy", "first_time_purchase", "balance");	
		}
		else
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("10001_x_candy_left", 1, "economy", "first_time_purchase", "balance");	
		}
		
		string eventName = string.Format("{0}_purchased", e.PurchasedItem.Id);
		eventName = eventName.Replace(".","_");
		eventName = eventName.Replace("-","_");
		MonoSingleton<UpsightService>.Instance.ReportEvent(eventName, 1, "economy", "first_time_purchase", "item_purchased");
		eventName = string.Format("level_{0}", MonoSingleton<UserDataManager>.Instance.GetLastUnlockedLevel());
		MonoSingleton<UpsightService>.Instance.ReportEvent(eventName, 1, "economy", "first_time_purchase", "level_progress");
		MonoSingleton<UserDataManager>.Instance.SetFirstPurchase();
	}
	
	private void OnFailed(PurchasableItem item)
	{
	}
	
	// === Virtual Currency Purchases
	public void MakeVirtualCurrencyPurchase(StoreProduct product, bool useCurrency = true)
	{
		UnityEngine.Debug.Log("Trying to buy: " + product.id);
		
		if(product.purchased)
		{
			UnityEngine.Debug.LogError("Trying to buy already owned item logic missing");
			return;	
		}
			
		// The check compares against the float price, but the debit below truncates it to int. A
		// price of 85.5 needs a balance of 86 or more and then takes 85.
		float price = product.GetPriceFloat();
		
		if(useCurrency && GetTotalCurrency() < price)
		{
			UnityEngine.Debug.LogError("Not enough balance to but this item");
			return;	
		}
		
		if(product.category.Contains("Level"))
		{
			// Buying level N also marks every lower level down to 2 as owned. For example,
			// palLevel 4 walks the ids "<palID>Level4", "<palID>Level3" and "<palID>Level2", and
			// skips any already owned.
			if(product.GetIntStatValue("palLevel") >= 2)
			{
				MonoSingleton<UserDataManager>.Instance.AddOrUpdateCharacterLevel(product.GetStringStatValue("palID"), product.GetIntStatValue("palLevel"));
				for(int currentLevel = product.GetIntStatValue("palLevel"); currentLevel >= 2; currentLevel--)
				{	
					UnityEngine.Debug.Log("Adding extra prduct to store");
					if(!MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(product.GetStringStatValue("palID") + "Level" + currentLevel))
					{
						MonoSingleton<UserDataManager>.Instance.AddPurchasedProduct(product.GetStringStatValue("palID") + "Level" + currentLevel);
						productIdDictionary[product.GetStringStatValue("palID") + "Level" + currentLevel].purchased = true;
					}
					
				}
			}
		}
		else if(product.category == "Energy")
		{
			MonoSingleton<EnergyManager>.Instance.AwardEnergy(product.GetIntStatValue("restored_energy"));
		}
		else if(product.category == "Bundle")
		{
			// Each contained product is granted through a recursive call with useCurrency false,
			// so only the bundle price itself is charged. The bundle id is not added to the
			// purchased list in this branch.
			StoreBundle bundle = product as StoreBundle;
			foreach(string bundleProductId in bundle.productIdList)
			{
				UnityEngine.Debug.Log("Set product : " + bundleProductId + " as bought");
				MakeVirtualCurrencyPurchase(GetStoreProductById(bundleProductId), false);
			}
		}
		else if(product.category == "Gear")
		{
			purchasedGear.Add (product);
			MonoSingleton<UserDataManager>.Instance.AddPurchasedProduct(product.id);
			productIdDictionary[product.id].purchased = true;
		}
		else if(product.category == "Buff" && !SnakeTools.IsCurrentlyInMainMenu())
		{
			MonoSingleton<BuffManager>.Instance.ActivateBuff(GetBuffBaseFromId(product.id));
		}
		else if(product.category == "Pal")
		{
			MonoSingleton<UserDataManager>.Instance.AddPurchasedProduct(product.id);
			productIdDictionary[product.id].purchased = true;
			// Owning a pal also grants its default weapon and equips it.
			UpdateDefaultCharacterEquipment(product);
		}
		else
		{	
			MonoSingleton<UserDataManager>.Instance.AddPurchasedProduct(product.id);
			productIdDictionary[product.id].purchased = true;
		}

		if(product.category == "Buff")
		{
			MonoSingleton<AchievementManager>.Instance.ReportIncrementalProgress(EAchivement.PURCHASE_30_BUFFS, 1);
		}
		
		if(useCurrency)
		{
			SubstractCurrency((int)price);
			MonoSingleton<UserDataManager>.Instance.IncrementCandySpent((int)price);
			string eventName = string.Format("{0}_purchased", product.GetIdWithCategory());
			MonoSingleton<UpsightService>.Instance.ReportEvent(eventName, 1, "economy", "virtual_purchases", string.Empty);
		}
		else
		{
			string eventName = string.Format("{0}_unlocked", product.GetIdWithCategory());
			MonoSingleton<UpsightService>.Instance.ReportEvent(eventName, 1, "user_actions", "game_progress", string.Empty);
		}

		if(useCurrency)
		{
			AudioManager.PlaySFXAtPoint("U-2_BuyButtonB", Vector3.zero);
		}
		
		// Deal with small delay to avoid showcase flickering when trying to show animations too instantly
		StartCoroutine(SendStoreItemPurchasedtDelayed(0.2f, product));
	}
	
    /// <summary>
    /// Uses real time rather than scaled time, so the delay still ends while Time.timeScale is
    /// zero.
    /// </summary>
    IEnumerator SendStoreItemPurchasedtDelayed(float seconds, StoreProduct product)
	{
		float timeSinceStarted = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup-timeSinceStarted < seconds)
        {
            yield return null;            
       	}
		
		EventManager<StoreProduct>.Broadcast("SNAKE.STORE_ITEM_PURCHASED", product);       
	}
	
	/// <summary>
	/// Clears ownership both in memory and in saved user data, and saves at once. The id must exist
	/// in productIdDictionary, or the lookup throws.
	/// </summary>
	public void ConsumeProduct(string productID)
	{
		if(!MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(productID))
		{
			UnityEngine.Debug.LogError("Trying to consume a product that has not been purchased");
			return;	
		}
		productIdDictionary[productID].purchased = false;
		MonoSingleton<UserDataManager>.Instance.RemovePurchasedProduct(productID);
		MonoSingleton<UserDataManager>.Instance.Save();
	}
	
	
	// === Real Money Purchases
	public void MakeRealCurrencyPurchase(StoreProduct product)
	{
		PurchasableItem item = Unibiller.GetPurchasableItemById(product.id);
		
		if(item == null)
		{
			UnityEngine.Debug.LogWarning("Product with id: " + product.id + " is not present in Unibiller inventory");
			return;
		}
		Unibiller.initiatePurchase(product.id, string.Empty);
	}
	
	/// <summary>
	/// Returns the stored list itself, so callers see later changes to it. An unknown category gets
	/// a new empty list.
	/// </summary>
	public List<StoreProduct> GetProductList(string category)
	{
		if(productDictionary.ContainsKey(category))
		{
			return productDictionary[category];
		}
		else
		{
			return new List<StoreProduct>();	
		}
	}
	
	public Dictionary<string, List<StoreProduct>> GetPalDictionary()
	{
		return palDictionary;
	}
	
	/// <summary>
	/// Unibill holds the authoritative balance; UserDataManager keeps a copy that
	/// SubstractCurrency, AddCurrency and OnPurchased refresh after every change.
	/// </summary>
	public int GetTotalCurrency()
	{
		return (int)Unibiller.GetCurrencyBalance("Candy");
	}
	
	public void SubstractCurrency(int amountToSubstract)
	{
		Unibiller.DebitBalance ("Candy", amountToSubstract);
		
		MonoSingleton<UserDataManager>.Instance.SetCurrency(GetTotalCurrency());
		
		// Only positive amounts are reported to analytics, although the debit is always passed to
		// Unibill.
		if(amountToSubstract > 0)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("debited_candy", amountToSubstract, "economy", "candy_balance", string.Empty);
		}
	}
	
	public void AddCurrency(int amountToAdd)
	{
		Unibiller.CreditBalance ("Candy", amountToAdd);
		
		MonoSingleton<UserDataManager>.Instance.SetCurrency(GetTotalCurrency());
		
		if(amountToAdd > 0)
		{
			MonoSingleton<UpsightService>.Instance.ReportEvent("credited_candy", amountToAdd, "economy", "candy_balance", string.Empty);
		}
		
		EventManager.Broadcast("SNAKE.STORE_CURRENCY_PUCRCHASED", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	/// <summary>
	/// A coroutine, so it must be run with StartCoroutine. It holds the credit until every
	/// product's assets are loaded.
	/// </summary>
	public IEnumerator AddCurrencyWhenReady(int amountToAdd)
	{
		while(!storeInitialized)
		{
			yield return null;
		}
		
		AddCurrency (amountToAdd);
	}

	public string GetTotalCurrencyStr()
	{
		return GetTotalCurrency().ToString();
	}
	
	public StoreProduct GetStoreProductById(string productId)
	{
		// Ids with an underscore are looked up by their second segment. For example, "x_Melee1"
		// finds "Melee1", and "a_b_c" finds "b". An unknown id throws KeyNotFoundException.
		if(productId.Contains ("_"))
		{
			return productIdDictionary[productId.Split("_"[0])[1]];
		}
		return productIdDictionary[productId];
	}

	/// <summary>
	/// Loads from Resources under a folder chosen by category. All level products share their pal's
	/// "LevelTexture", found through the palID stat. Candy names come from candyTiers. Other
	/// categories return null.
	/// </summary>
	private Texture2D GetProductTexture(StoreProduct product) 
	{
		Texture2D productTexture;

		switch(product.category)
		{
			case "Gear":
				productTexture = Resources.Load("Store/Gear/" + product.id + "/" + product.id + "Texture", typeof(Texture2D)) as Texture2D;
				return productTexture;
			case "Buff":
				productTexture = Resources.Load("Store/Buffs/" + product.id + "/" + product.id + "Texture", typeof(Texture2D)) as Texture2D;
				return productTexture;
			case "Energy":
				productTexture = Resources.Load("Store/Energy/" + product.id + "Texture", typeof(Texture2D)) as Texture2D;
				return productTexture;
			case "Candy":
				string candyTextureName = candyTiers.GetProductTierTextureName(product.id);
				productTexture = Resources.Load("Store/Candy/" + candyTextureName, typeof(Texture2D)) as Texture2D;
				return productTexture;
			case "Bundle":
				productTexture = Resources.Load("Store/Bundle/" + product.id + "Texture", typeof(Texture2D)) as Texture2D;
				return productTexture;
			case "Pal":
				productTexture = Resources.Load("Store/Pal/" + product.id + "/" + product.id + "LevelTexture", typeof(Texture2D)) as Texture2D;
				return productTexture;
			default:
				if(product.category.Contains("Level"))
				{
					productTexture = Resources.Load("Store/Pal/" + product.GetStringStatValue("palID") + "/" + product.GetStringStatValue("palID") + "LevelTexture", typeof(Texture2D)) as Texture2D;
					return productTexture;
				}
				break;
		}
		
		return null;
	}
	
	public Texture2D GetPalPortraitTexture(string palID)
	{
		Texture2D palTexture;
		palTexture = Resources.Load("Store/Pal/" + palID + "/" + palID + "Portrait", typeof(Texture2D)) as Texture2D;

		return palTexture;
	}
	
	public GameObject GetProductObject(StoreProduct product)
	{
		GameObject productObject;

		switch(product.category)
		{
			case "Gear":
				productObject = Resources.Load("Store/Gear/" + product.id + "/" + product.id + "Object", typeof(GameObject)) as GameObject;
				return productObject;
			case "Buff":
				productObject = Resources.Load("Store/Buffs/" + product.id + "/" + product.id + "Object", typeof(GameObject)) as GameObject;
				return productObject;
			case "Pal":
				productObject = Resources.Load("Store/Pal/" + product.id + "/" + product.id + "Object", typeof(GameObject)) as GameObject;
				return productObject;
			default:
				return null;
		}
	}
	
	public GameObject GetProductDrop(StoreProduct product)
	{
		GameObject productObject;

		switch(product.category)
		{
			case "Buff":
				productObject = Resources.Load("Store/Buffs/" + product.id + "/" + product.id + "Drop", typeof(GameObject)) as GameObject;
				return productObject;
			default:
				return null;
		}
	}
	
	/// <summary>
	/// Runs once per product and bundle. Without a bundle it completes within StartCoroutine, so
	/// the ready count rises at once. With a bundle, three async loads keyed by id plus "Texture",
	/// "Object" and "Drop" come first. Either way, it ends by advancing the ready counter.
	/// </summary>
	public IEnumerator UpdateProductData(StoreProduct product)
	{
		if(loadedAssetBundle == null)
		{
			product.productTexture = MonoSingleton<StoreService>.Instance.GetProductTexture(product);
			product.productObject = MonoSingleton<StoreService>.Instance.GetProductObject(product);
			product.productDrop = MonoSingleton<StoreService>.Instance.GetProductDrop(product);
		}
		else
		{
			AssetBundleRequest newRequest = loadedAssetBundle.LoadAsync(product.id + "Texture", typeof(Texture2D));
			yield return newRequest;
			product.productTexture = newRequest.asset as Texture2D;

			newRequest = loadedAssetBundle.LoadAsync(product.id + "Object", typeof(GameObject));
			yield return newRequest;
			product.productObject = newRequest.asset as GameObject;
		
			newRequest = loadedAssetBundle.LoadAsync(product.id + "Drop", typeof(GameObject));
			yield return newRequest;
			product.productDrop = newRequest.asset as GameObject;
		}
		
		IncreaseProductReadyCount();
	}
	
	public List<string> GetPurchasedBuffIdList()
	{
		// Every saved id must resolve through GetStoreProductById, or the lookup throws.
		List<string> allPurchasedList = MonoSingleton<UserDataManager>.Instance.GetPurchasedProductsList();
		List<string> purchasedBuffList = new List<string>();
		
		foreach(string purchasedProduct in allPurchasedList)
		{
			if(GetStoreProductById(purchasedProduct).category == "Buff")
			{
				purchasedBuffList.Add(purchasedProduct);
			}
		}
		
		return purchasedBuffList;
	}
	
	public Dictionary<string, BuffBase> GetBuffDictionary()
	{
		Dictionary<string, BuffBase> buffDictionary = new Dictionary<string, BuffBase>();
		
		// Needs a "Buff" category, and the products' objects must be loaded, because
		// GetBuffBaseFromId reads the BuffBase component from productObject.
		foreach(StoreProduct buffProduct in productDictionary["Buff"])
		{
			BuffBase buffBase = GetBuffBaseFromId(buffProduct.id);
			buffDictionary.Add(buffProduct.id, buffBase);
		}
		
		return buffDictionary;
	}
	
	private BuffBase GetBuffBaseFromId(string id)
	{
		GameObject buffObject = GetStoreProductById(id).productObject;
		return buffObject.GetComponent<BuffBase>();
	}
	
	public StoreProduct GetBuffOfTheDay()
	{
		return buffOfTheDay;
	}

	#region Inventory Generation
	/// <summary>
	/// Each Pal yields three extra products for levels 2 to 4. For example, pal "P" gives id
	/// "PLevel2" in category "PLevel", priced from the stats "level2Price" and "level2SalePrice".
	/// The generated products are collected first and appended after the loop, because adding to
	/// prodList while enumerating it would throw.
	/// </summary>
	private void GenerateInventoryFromLocalFile()
	{
		UnityEngine.Debug.Log("***GenerateInventoryFromLocalFile()***");
		storeInventory = DeserializeInventory (((TextAsset) Resources.Load("Store/storeInventory.json")).text);

		List<StoreProduct> extraProductsToAdd = new List<StoreProduct>();

		foreach(StoreProduct product in storeInventory.prodList)
		{
			if(product.category == "Pal")
			{
				for(int i = 2; i <= 4; i++)
				{
					StoreProduct levelUpgradeProduct = new StoreProduct(product);
					
					levelUpgradeProduct.id = product.id + "Level" + i;
					levelUpgradeProduct.category = product.id + "Level";
					levelUpgradeProduct.regPrice = product.GetIntStatValue("level" + i.ToString() + "Price");
					levelUpgradeProduct.salePrice = product.GetIntStatValue("level" + i.ToString() + "SalePrice");
				
					levelUpgradeProduct.argsDict = new Dictionary<string, string>();
					levelUpgradeProduct.argsDict.Add("palID", product.id);
					levelUpgradeProduct.argsDict.Add("palLevel", i.ToString());
					
					// A negative sale price such as -1 means no sale; zero or more marks the level
					// as on sale.
					if(levelUpgradeProduct.salePrice >= 0)
					{
						levelUpgradeProduct.isSale = true;
					}
					else 
					{
						levelUpgradeProduct.isSale = false;	
					}
					
					extraProductsToAdd.Add(levelUpgradeProduct);
				}
			}
		}
		
		foreach(StoreProduct newProduct in extraProductsToAdd)
		{
			storeInventory.prodList.Add(newProduct);
		}
	}
	
	/// <summary>
	/// Same level-product expansion as GenerateInventoryFromLocalFile, but the JSON is read from
	/// the downloaded bundle. On a download error it loads the local file instead, and
	/// loadedAssetBundle stays null, so assets come from Resources.
	/// </summary>
	private IEnumerator GenerateInventoryFromAssetBundle(int versionNumber)
	{
		UnityEngine.Debug.Log("***GenerateInventoryFromAssetBundle***");
		
		WWW www = WWW.LoadFromCacheOrDownload(storeAssetBundleURL, versionNumber);
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.Log(www.error);
			GenerateInventoryFromLocalFile();
			yield break;
		}

		// Kept loaded so that UpdateProductData can read per-product assets from it;
		// IncreaseProductReadyCount unloads it afterwards.
		loadedAssetBundle = www.assetBundle;
		storeInventory = DeserializeInventory ((loadedAssetBundle.Load("storeInventory.json", typeof(TextAsset)) as TextAsset).ToString());
		
		List<StoreProduct> extraProductsToAdd = new List<StoreProduct>();
		
		foreach(StoreProduct product in storeInventory.prodList)
		{
			if(product.category == "Pal")
			{
				for(int i = 2; i <= 4; i++)
				{
					StoreProduct levelUpgradeProduct = new StoreProduct(product);
					
					levelUpgradeProduct.id = product.id + "Level" + i;
					levelUpgradeProduct.category = product.id + "Level";
					levelUpgradeProduct.regPrice = product.GetIntStatValue("level" + i.ToString() + "Price");
					levelUpgradeProduct.salePrice = product.GetIntStatValue("level" + i.ToString() + "SalePrice");
				
					levelUpgradeProduct.argsDict = new Dictionary<string, string>();
					levelUpgradeProduct.argsDict.Add("palID", product.id);
					levelUpgradeProduct.argsDict.Add("palLevel", i.ToString());
					
					if(levelUpgradeProduct.salePrice >= 0)
					{
						levelUpgradeProduct.isSale = true;
					}
					else 
					{
						levelUpgradeProduct.isSale = false;	
					}
					
					extraProductsToAdd.Add(levelUpgradeProduct);
				}
			}
		}
		
		foreach(StoreProduct newProduct in extraProductsToAdd)
		{
			storeInventory.prodList.Add(newProduct);
		}
	}
	
	private void GenerateInventoryCategoryLists()
	{
		// After the clears, the ContainsKey checks below always find nothing, so "Sales" and
		// "Inventory" are always created fresh.
		productDictionary.Clear();
		productIdDictionary.Clear();

		// Add the sales category
		if(!productDictionary.ContainsKey("Sales"))
		{
			productDictionary.Add("Sales", new List<StoreProduct>());
		}
		
		if(!productDictionary.ContainsKey("Inventory"))
		{
			productDictionary .Add("Inventory", new List<StoreProduct>());
		}
		
		foreach(StoreProduct storeProduct in storeInventory.prodList)
		{
			// Make the organization by category
			StartCoroutine(UpdateProductData(storeProduct));
			// Adding a duplicate id throws ArgumentException, so product and bundle ids must be
			// unique across the catalog.
			productIdDictionary.Add (storeProduct.id, storeProduct);
		
			if(!productDictionary.ContainsKey(storeProduct.category))
			{
				productDictionary .Add(storeProduct.category, new List<StoreProduct>());	
			}
			
			productDictionary[storeProduct.category].Add(storeProduct);
			if( storeProduct.isSale && !productDictionary["Sales"].Contains(storeProduct) && !MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(storeProduct.id))
			{
				productDictionary["Sales"].Add(storeProduct);
			}
			
			if(storeProduct.category == "Gear" && MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(storeProduct.id))
			{
				purchasedGear.Add(storeProduct);
			}
				
			if(storeProduct.category.Contains("Level"))
			{
				string palID = storeProduct.GetStringStatValue("palID");
				
				if(!palDictionary.ContainsKey(palID))
				{
					palDictionary.Add(palID, new List<StoreProduct>());
				}
				
				palDictionary[palID].Add(storeProduct);
			}
			
			// autoUnlock grants the product for free before the ownership test below, so a Gear,
			// Pal or other recorded product reaches "Inventory" in this same pass.
			if(storeProduct.HasStat("autoUnlock") && !MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(storeProduct.id))
			{
				MakeVirtualCurrencyPurchase(storeProduct, false);
			}
	
			if(MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(storeProduct.id))
			{
				storeProduct.purchased = true;
				productDictionary["Inventory"].Add(storeProduct);
			}
			
		}
		
		if(!productDictionary.ContainsKey("Candy"))
		{
			productDictionary .Add("Candy", new List<StoreProduct>());	
		}
		
		foreach(StoreBundle bundle in storeInventory.bundList)
		{
			StartCoroutine(UpdateProductData(bundle));
			productIdDictionary.Add(bundle.id, bundle);
			
			if(!productDictionary.ContainsKey("Bundle"))
			{
				productDictionary.Add(bundle.category, new List<StoreProduct>());	
			}
			
			if(!productDictionary["Bundle"].Contains(bundle))
			{
				productDictionary["Bundle"].Add(bundle);
			}
			
			if(bundle.isSale && !productDictionary["Sales"].Contains(bundle))
			{
				productDictionary["Sales"].Add(bundle);
			}
			
			// Bundle ownership is derived by the bundle itself rather than read from the purchased
			// list.
			bundle.CheckPurchasedStatus();
		}
		
		UnityEngine.Debug.Log("random seed: " + ((DateTime.Now.Year * 10000)  + (DateTime.Now.Month * 100) + (DateTime.Now.Day)).ToString());
		// The seed is the year×10000 + month×100 + day from the local clock, so every launch on
		// the same day picks the same buff of the day.
		System.Random random = new System.Random((DateTime.Now.Year * 10000)  + (DateTime.Now.Month * 100) + (DateTime.Now.Day));
		// Needs at least one Buff product: the "Buff" key must exist, and an empty list makes
		// index 0 throw.
		int dailyBuffIndex = random.Next(0, productDictionary["Buff"].Count);
		buffOfTheDay = productDictionary["Buff"][dailyBuffIndex];
		
		if(buffOfTheDay.isSale)
		{
			// Takes 10% off the current price. A sale price of 200 becomes 180. A buff not on sale
			// with a regular price of 100 gets a sale price of 90 and joins "Sales".
			buffOfTheDay.salePrice = buffOfTheDay.salePrice - (buffOfTheDay.salePrice * 0.1f);
		}
		else
		{
			buffOfTheDay.salePrice = buffOfTheDay.regPrice - (buffOfTheDay.regPrice * 0.1f);
			buffOfTheDay.isSale = true;
			productDictionary["Sales"].Add(buffOfTheDay);
		}

		weaponIndex = new UniqueRandomSequence (productDictionary["Gear"].Count, false);
	}
	
	/// <summary>
	/// Waits for Unibill, then wraps each of its items as a "Candy" product that is never on sale.
	/// These items are not added to productIdDictionary and do not count toward the ready counter.
	/// </summary>
	private IEnumerator MergeUnibillInventory()
	{
		while(!Unibiller.Initialised)
		{
			yield return null;
		}	
		
		UnityEngine.Debug.Log("Merging unibill inventory");
		PurchasableItem[] allItemsFromUnibill = Unibiller.AllPurchasableItems;
		
		for(int i = 0; i < allItemsFromUnibill.Length; i++)
		{
			StoreProduct newStoreProduct = new StoreProduct(allItemsFromUnibill [i], "Candy", string.Empty);
			newStoreProduct.productTexture = GetProductTexture(newStoreProduct);
			newStoreProduct.isSale = false;
			productDictionary["Candy"].Add(newStoreProduct);
		}
	}
	
	private string SerializeInventory()
	{
		return JsonConvert.SerializeObject(storeInventory);
	}
	
	private StoreInventory DeserializeInventory(string jsonStr)
	{
		return JsonConvert.DeserializeObject<StoreInventory>(jsonStr);
	}
	
	/// <summary>
	/// Adds the default weapon to the owned products if needed, then writes it as the pal's
	/// equipped gear.
	/// </summary>
	private void UpdateDefaultCharacterEquipment(StoreProduct heroStoreProduct)
	{
		UnityEngine.Debug.Log("Updating default weapon equipment for: " + heroStoreProduct.id);
		string defaultWeapon = GetDefaultWeaponForPal(heroStoreProduct.id);
		
		if(!MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(defaultWeapon))
		{
			MonoSingleton<UserDataManager>.Instance.AddPurchasedProduct(defaultWeapon);
			GetStoreProductById(defaultWeapon).purchased = true;
		}
		
		CharacterEquipment equipment = MonoSingleton<UserDataManager>.Instance.GetEquipment(heroStoreProduct.id);
		equipment.gearID = defaultWeapon;
		MonoSingleton<UserDataManager>.Instance.AddOrUpdateCharacterEquipment(equipment);
	}
	
	private string GetDefaultWeaponForPal(string palID)
	{
		return "Melee1";
	}
	
	/// <summary>
	/// Initialization finishes once the count covers every product and bundle. Unload(false) frees
	/// the bundle but keeps the assets already loaded, which products still reference.
	/// </summary>
	private void IncreaseProductReadyCount()
	{
		productReadyCount++;
		
		if(productReadyCount >= (storeInventory.prodList.Count + storeInventory.bundList.Count))
		{
			storeInitialized = true;

			if(loadedAssetBundle != null)
			{
				loadedAssetBundle.Unload(false);
				loadedAssetBundle = null;
			}
			UnityEngine.Debug.Log("Ended store initialization");
		}
	}
	
	/// <summary>
	/// Only fills the cache for this version; the result is not used now, and a later
	/// InitializeStore finds the version cached.
	/// </summary>
	private IEnumerator CacheStoreAssetBundle(int versionNumber)
	{
		WWW www = WWW.LoadFromCacheOrDownload(storeAssetBundleURL, versionNumber);
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.Log(www.error);
			yield break;
		}

		yield return null;
	}
	#endregion

	public StoreProduct GetRandomWeapon()
	{
		// Indexes the Gear list with the sequence's next value, so it requires
		// GenerateInventoryCategoryLists to have run.
		return productDictionary["Gear"][weaponIndex.nextValue];
	}

	public StoreProduct GetRandomBoughtWeapon()
	{
		// The int overload of Range excludes the upper bound, so any owned gear can be returned;
		// an empty list makes the index throw.
		return purchasedGear[UnityEngine.Random.Range(0,purchasedGear.Count)];
	}
}
