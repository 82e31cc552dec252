namespace Galnovik.Billing
{
	/// <summary>
	/// What a purchase hands back as JSON content: the store receipt (data) and its signature
	/// (sign). The server verifies both through the Payment action.
	/// </summary>
	public class PurchaseMessage
	{
		public string data { get; set; }
		public string sign { get; set; }
	}
}
