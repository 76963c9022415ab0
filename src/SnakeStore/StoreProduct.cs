/*
 * Models store items and the inventory that holds them. A product is either priced in soft
 * currency, with regular and sale prices, or built from a platform purchasable item and priced in
 * real currency through a localized string. Extra per-product values are kept as strings in
 * argsDict and parsed only when a stat getter asks for them. Bundles list member product ids and
 * look each one up through the StoreService singleton to sum stats or work out their purchased
 * flag. Fields marked JsonIgnore hold runtime-only state, so only catalogue data round-trips
 * through JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace SnakeStore
{
	[Serializable]
	public class StoreProduct {
		public string id = string.Empty;
		public string defName = string.Empty;
		public string defDesc = string.Empty;
		public string nameLocKey = string.Empty;
		public string descKey = string.Empty;
		public string category = string.Empty;
		public bool isSale;
		public float regPrice;
        public float salePrice;

		[JsonIgnore]
		public string realCurrencyPriceStr = "0";
		public Dictionary<string, string> argsDict;
		[JsonIgnore]
		public Texture2D productTexture;
		[JsonIgnore]
		public GameObject productObject;
		[JsonIgnore]
		public GameObject productDrop;
		[JsonIgnore]
		public bool purchased = false;

		[JsonIgnore]
		public bool realCurrency;
		
		/// <summary>
		/// Parameterless constructor used when deserializing and by bundles; argsDict starts empty
		/// so stat lookups have a dictionary to search.
		/// </summary>
		public StoreProduct(){
			argsDict = new Dictionary<string, string>();
		}

		public StoreProduct(PurchasableItem purchasableItem, string inCategory, string inImageURL){
			id = purchasableItem.Id;
			realCurrency = true;
			// Removes a fixed suffix from the store title and lowercases the rest, which becomes
			// the fallback display name.
			defName = purchasableItem.localizedTitle.Replace("(Dream Heroes)", string.Empty);
			defName = defName.ToLower();
			defDesc = purchasableItem.localizedDescription;
			category = inCategory;
			isSale = false;

			// The decimal price passes through double to float and may lose precision. For
			// real-currency products it is not what GetPriceFloat returns.
			regPrice = (float) decimal.ToDouble(purchasableItem.priceInLocalCurrency);
			realCurrencyPriceStr = purchasableItem.localizedPriceString;
			
			purchased = false;
			
			argsDict = new Dictionary<string, string>();
		}

		/// <summary>
		/// Copies field by field. argsDict is assigned by reference, so both instances share one
		/// dictionary and an edit through either is seen by both.
		/// </summary>
		public StoreProduct(StoreProduct other){
			id = other.id;
			realCurrency = other.realCurrency;
			defName = other.defName;
			defDesc = other.defDesc;
			nameLocKey = other.nameLocKey;
			descKey = other.descKey;
			category = other.category;
			isSale = other.isSale;
			regPrice = other.regPrice;
            realCurrencyPriceStr = other.realCurrencyPriceStr;
            purchased = other.purchased;
			argsDict = other.argsDict;
		}

		/// <summary>
		/// Real-currency products show the localized store string unchanged. Otherwise the sale
		/// price wins over the regular price when isSale is set, and it is formatted with
		/// float.ToString under the current culture.
		/// </summary>
		public string GetPriceStr(){
			if(realCurrency){
				return realCurrencyPriceStr;
			}
			if(isSale){
				return salePrice.ToString();
			}
			return regPrice.ToString();
		}

		/// <summary>
		/// Real-currency products return 0 because their cost is not in game currency. For example,
		/// isSale true with salePrice 80 and regPrice 100 gives 80.
		/// </summary>
		public float GetPriceFloat(){
			if(realCurrency){
				return 0f;
			}
			if(isSale){
				return salePrice;
			}
			return regPrice;
		}

		/// <summary>
		/// float.Parse uses the current culture and throws on a malformed value; a missing key
		/// yields 0.
		/// </summary>
		public virtual float GetFloatStatValue(string statName){
			if(argsDict.ContainsKey(statName)){
				return float.Parse(argsDict[statName]);
			}
			return 0f;
		}

		public virtual int GetIntStatValue(string statName){
			if(argsDict.ContainsKey(statName)){
				return int.Parse(argsDict[statName]);
			}
			return 0;
		}

		public virtual string GetStringStatValue(string statName){
			if(argsDict.ContainsKey(statName)){
				return argsDict[statName];
			}
			return string.Empty;
		}

		public virtual bool HasStat(string statName){
			return argsDict.ContainsKey(statName);
		}

		/// <summary>
		/// Without nameLocKey the raw defName is shown. Categories containing "Level" fill the
		/// localized STORE_LEVEL template with the palLevel arg, which is null if absent. Other
		/// keyed products use their localized name.
		/// </summary>
		public string GetProductName(){
			if(string.IsNullOrEmpty(nameLocKey))
				return defName;
			else if(category.Contains("Level")){
				string palLevel = string.Empty;
				argsDict.TryGetValue("palLevel", out palLevel);
				return string.Format(Language.Get("STORE_LEVEL"), palLevel);
			}
			return Language.Get(nameLocKey);
		}

		public string GetProductDescription(){
			if(string.IsNullOrEmpty(descKey))
				return defDesc;
			return Language.Get(descKey);
		}

		/// <summary>
		/// Only the id is lowercased; for example, category "Skins" and id "Hat01" give
		/// "Skins_hat01".
		/// </summary>
		public string GetIdWithCategory(){
			return string.Format("{0}_{1}", category, id.ToLower());
		}
	}

	[Serializable]
	public class StoreBundle : StoreProduct {
		public List<string> productIdList = new List<string>();
		public StoreBundle (){
			
		}
		
		/// <summary>
		/// Sums the stat over member products that define it, ignoring the bundle's own argsDict.
		/// For example, members with speed 1.5 and 2 give 3.5.
		/// </summary>
		public override float GetFloatStatValue (string statName)
		{
			float val = 0f;
			foreach (string itemId in productIdList) {
				StoreProduct item = MonoSingleton<StoreService>.Instance.GetStoreProductById(itemId);
				if(item.argsDict.ContainsKey(statName)){
					val += item.GetFloatStatValue(statName);
				}
			}
			return val;
		}

		/// <summary>
		/// A bundle counts as purchased only when every member is purchased; an empty member list
		/// leaves it true.
		/// </summary>
		public void CheckPurchasedStatus(){
			purchased = true;
			foreach (string itemId in productIdList) {
				StoreProduct item = MonoSingleton<StoreService>.Instance.GetStoreProductById(itemId);
				if(item.purchased == false){
					purchased = false;
					break;
				}
			}
		}

	}

	[Serializable]
	public class StoreInventory{
		public List<StoreProduct> prodList;
		public List<StoreBundle> bundList;
		
		public StoreInventory (){
			prodList = new List<StoreProduct>();
			bundList = new List<StoreBundle>();
		}
	}
}
