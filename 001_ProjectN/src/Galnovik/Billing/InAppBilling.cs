/*
 * Wraps the platform store behind static calls. Init stores the platform and connects with the
 * build's bundle id. Initialize registers each product. Buy and CheckPendingProducts turn a store
 * purchase into PurchaseMessage JSON, and Confirm passes data back to AppStore.Consume.
 */
using System;
using System.Collections.Generic;
using ProjectN.Builder;

namespace Galnovik.Billing
{
	/// <summary>
	/// In-app purchases through the platform store. Buy and CheckPendingProducts report each
	/// purchase as PurchaseMessage JSON; Confirm consumes it once the server has granted it.
	/// </summary>
	public class InAppBilling : MonoSingleton<InAppBilling>
	{
		public enum Platforms
		{
			GooglePlay,
			AppStore,
		}

		public Platforms Platform { get; private set; }

		public void Init(Platforms platform)
		{
			this.Platform = platform;
			// The enum member's name is the text given to Connect, so renaming GooglePlay or
			// AppStore changes what the store receives.
			AppStore.Connect(platform.ToString(), MonoSingleton<BuildPrefs>.Instance.bundleIdentifier);
		}

		public static void Initialize(List<PurchaseData> products)
		{
			foreach (PurchaseData product in products)
				AppStore.Register(product.Sku, product.Consumable);
		}

		public static bool IsBillingSupported()
		{
			return AppStore.IsConnected;
		}

		public static string GetPrice(string sku)
		{
			return AppStore.GetPrice(sku);
		}

		public static void Buy(string sku, Action<bool, string> callback)
		{
			AppStore.Buy(sku, (success, purchase) =>
			{
				if (success)
					callback(true, ToContent(purchase));
				else
					callback(false, AppStore.CANCELLED);
			});
		}

		public static void CheckPendingProducts(Action<bool, string> callback)
		{
			// ToArray walks a copy of Pending, so a callback that changes Pending does not disturb
			// the loop. With nothing pending, no callback runs.
			foreach (AppStore.Purchase purchase in AppStore.Pending.ToArray())
				callback(true, ToContent(purchase));
		}

		public static void Confirm(string data)
		{
			AppStore.Consume(data);
		}

		static string ToContent(AppStore.Purchase purchase)
		{
			return LanneRo.Convert.JsonConverter.ToJSON(new PurchaseMessage { data = purchase.Receipt, sign = purchase.Signature });
		}
	}
}
