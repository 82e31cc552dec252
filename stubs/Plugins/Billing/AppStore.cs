// Stand-in for the platform app store (Google Play / App Store billing) behind
// Galnovik.Billing.InAppBilling. It answers unpaid: every purchase fails as cancelled by the user,
// unless a test has called PayNextPurchase(), which lets exactly one following purchase be paid.
// A paid purchase stays pending (CheckPendingProducts sees it) until it is consumed.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Galnovik.Billing
{
	public static class AppStore
	{
		public const string CANCELLED = "cancelled";

		public class Purchase
		{
			public string Receipt;
			public string Signature;
		}

		// The store's product table: sku -> shown price.
		public static readonly Dictionary<string, string> ProductTable = new Dictionary<string, string>
		{
			{ "cash_10", "₩1,100" },
			{ "cash_50", "₩5,500" },
			{ "cash_100", "₩11,000" },
			{ "cash_500", "₩55,000" },
			{ "PACKAGE1", "₩3,300" },
			{ "PACKAGE2", "₩5,500" },
			{ "PACKAGE3", "₩11,000" },
			{ "continue_1", "₩1,100" },
			{ "continue_2", "₩2,200" },
			{ "continue_3", "₩3,300" },
		};

		public static readonly List<Purchase> Pending = new List<Purchase>();
		public static string PackageName { get; private set; }
		public static bool IsConnected { get; private set; }

		static int paidPurchases;
		static int orderNumber;

		public static void Connect(string platform, string packageName)
		{
			PackageName = packageName;
			IsConnected = true;
			Debug.Log("[store] connected " + platform);
		}

		// The store knows its products from ProductTable; a registration adds nothing to it.
		public static void Register(string sku, bool consumable)
		{
		}

		/// <summary>
		/// For tests only: the next purchase is paid instead of cancelled.
		/// </summary>
		public static void PayNextPurchase()
		{
			paidPurchases++;
		}

		public static string GetPrice(string sku)
		{
			string price;
			return ProductTable.TryGetValue(sku, out price) ? price : string.Empty;
		}

		public static void Buy(string sku, Action<bool, Purchase> callback)
		{
			if (paidPurchases == 0 || !ProductTable.ContainsKey(sku))
			{
				Debug.Log("[store] purchase of " + sku + " cancelled");
				callback(false, null);
				return;
			}

			paidPurchases--;
			orderNumber++;
			var receipt = JsonConvert.SerializeObject(new
			{
				orderId = "standin." + orderNumber,
				packageName = PackageName,
				productId = sku,
				purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				purchaseState = 0,
				developerPayload = string.Empty,
				purchaseToken = "token." + orderNumber,
			});
			var purchase = new Purchase { Receipt = receipt, Signature = "standin-signature" };
			Pending.Add(purchase);
			Debug.Log("[store] purchase of " + sku + " paid");
			callback(true, purchase);
		}

		public static void Consume(string receipt)
		{
			Pending.RemoveAll(p => p.Receipt == receipt);
		}
	}
}
