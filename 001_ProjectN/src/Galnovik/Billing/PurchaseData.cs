namespace Galnovik.Billing
{
	/// <summary>
	/// A product to register with the store: its sku and whether it is consumed after purchase.
	/// </summary>
	public class PurchaseData
	{
		public string Sku { get; private set; }
		public bool Consumable { get; private set; }

		public static PurchaseData Create(string sku, bool consumable)
		{
			return new PurchaseData { Sku = sku, Consumable = consumable };
		}
	}
}
