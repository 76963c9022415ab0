// Stand-in for Unibill billing: no store here, so no real-money items and every purchase fails; the virtual currency ledger works (PlayerPrefs).
#pragma warning disable CS0067 // events the real service raises; this stand-in never does
using System;
using System.Globalization;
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
		/// No store is reachable here: nothing to buy with real money.
		/// </summary>
		public static PurchasableItem[] AllPurchasableItems
		{
			get { return new PurchasableItem[0]; }
		}

		public static void Initialise(object runtimeProducts)
		{
			Initialised = true;
		}

		public static PurchasableItem GetPurchasableItemById(string id)
		{
			return null;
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
		/// TEST ONLY: raises onPurchaseCompleteEvent as a store would after a paid purchase (it credits nothing itself).
		/// The game never calls it. Listeners on objects destroyed by an earlier EngineHost.Reset are skipped, since
		/// these static events outlive it.
		/// </summary>
		public static void CompletePurchaseForTest(PurchasableItem item, string receipt)
		{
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
