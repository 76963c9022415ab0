// Stand-in for Unibill billing: the real-money items come from the catalogue in Resources/unibillInventory.json, but no store
// is here, so every purchase fails (unpaid); the virtual currency ledger works (PlayerPrefs).
#pragma warning disable CS0067 // events the real service raises; this stand-in never does
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PurchasableItem
{
	public string Id { get; private set; }
	public string localizedTitle { get; private set; }
	public string localizedDescription { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }
	public string localizedPriceString { get; private set; }
	public string isoCurrencySymbol { get; private set; }

	public PurchasableItem(string id, string title, string description, decimal price, string priceString, string currencySymbol)
	{
		Id = id;
		localizedTitle = title;
		localizedDescription = description;
		priceInLocalCurrency = price;
		localizedPriceString = priceString;
		isoCurrencySymbol = currencySymbol;
	}
}

namespace Unibill
{
	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public string Receipt { get; private set; }

		public PurchaseEvent(PurchasableItem item, string receipt)
		{
			PurchasedItem = item;
			Receipt = receipt;
		}
	}

	public static class Unibiller
	{
		private const string BalanceKeyPrefix = "Unibill.Balance.";

		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchasableItem> onPurchaseCancelled;
		public static event Action<PurchasableItem> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<string, int> onDownloadProgressedEvent;
		public static event Action<string, string> onDownloadFailedEvent;

		public static bool Initialised { get; private set; }

		/// <summary>
		/// The packs of the catalogue; each also names the amount of a virtual currency it credits.
		/// </summary>
		public static PurchasableItem[] AllPurchasableItems
		{
			get { return Catalogue().Select(Item).ToArray(); }
		}

		public static void Initialise(object runtimeProducts)
		{
			Initialised = true;
		}

		public static PurchasableItem GetPurchasableItemById(string id)
		{
			return Catalogue().Where(pack => (string)pack["id"] == id).Select(Item).FirstOrDefault();
		}

		static JArray Catalogue()
		{
			return JArray.Parse(((TextAsset)Resources.Load("unibillInventory")).text);
		}

		static PurchasableItem Item(JToken pack)
		{
			return new PurchasableItem((string)pack["id"], (string)pack["title"], (string)pack["description"], (decimal)pack["price"], (string)pack["priceString"], (string)pack["isoCurrencySymbol"]);
		}

		/// <summary>
		/// Billing is unavailable, so the purchase fails at once (unpaid).
		/// </summary>
		public static void initiatePurchase(string id, string developerPayload)
		{
			if (onPurchaseFailed != null)
			{
				onPurchaseFailed(GetPurchasableItemById(id));
			}
		}

		public static decimal GetCurrencyBalance(string currencyId)
		{
			decimal balance;
			if (decimal.TryParse(PlayerPrefs.GetString(BalanceKeyPrefix + currencyId), NumberStyles.Number, CultureInfo.InvariantCulture, out balance))
			{
				return balance;
			}
			return 0m;
		}

		public static void CreditBalance(string currencyId, decimal amount)
		{
			SetBalance(currencyId, GetCurrencyBalance(currencyId) + amount);
		}

		/// <summary>
		/// Refuses (false, balance unchanged) a debit larger than the balance.
		/// </summary>
		public static bool DebitBalance(string currencyId, decimal amount)
		{
			decimal balance = GetCurrencyBalance(currencyId);
			if (amount > balance)
			{
				return false;
			}
			SetBalance(currencyId, balance - amount);
			return true;
		}

		/// <summary>
		/// TEST ONLY: as the service after a paid purchase, credits the pack's Candy to the ledger, then raises
		/// onPurchaseCompleteEvent with a store receipt. The game never calls it. Listeners on objects destroyed by an
		/// earlier EngineHost.Reset are skipped, since these static events outlive it.
		/// </summary>
		public static void CompletePurchaseForTest(string id)
		{
			JToken pack = Catalogue().First(p => (string)p["id"] == id);
			PurchasableItem item = Item(pack);
			CreditBalance("Candy", (decimal)pack["Candy"]);
			string receipt = new JObject { { "json", new JObject { { "orderId", "TEST." + id } }.ToString() } }.ToString();
			if (onPurchaseCompleteEvent == null)
			{
				return;
			}
			foreach (Action<PurchaseEvent> listener in onPurchaseCompleteEvent.GetInvocationList())
			{
				UnityEngine.Object owner = listener.Target as UnityEngine.Object;
				if (!ReferenceEquals(owner, null) && owner == null)
				{
					continue;
				}
				listener(new PurchaseEvent(item, receipt));
			}
		}

		private static void SetBalance(string currencyId, decimal balance)
		{
			PlayerPrefs.SetString(BalanceKeyPrefix + currencyId, balance.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
	}
}
