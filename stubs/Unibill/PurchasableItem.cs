// Stand-in for Unibill's PurchasableItem (global, as the game names it), PurchaseFailedEvent and
// PurchaseFailureReason. An item without a price has a null price string.
public class PurchasableItem
{
	internal PurchasableItem(string id, string title, decimal price, string priceString)
	{
		Id = id;
		localizedTitle = title;
		localizedPrice = price;
		localizedPriceString = priceString;
	}

	public string Id { get; private set; }

	public string localizedTitle { get; private set; }

	public decimal localizedPrice { get; private set; }

	public string localizedPriceString { get; private set; }
}

namespace Unibill
{
	// ServerFail is the store's own fault, which the game treats as a grant: never reported here.
	public enum PurchaseFailureReason
	{
		ServerFail,
		UserCancelled
	}

	public class PurchaseFailedEvent
	{
		internal PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason)
		{
			PurchasedItem = item;
			Reason = reason;
		}

		public PurchasableItem PurchasedItem { get; private set; }

		public PurchaseFailureReason Reason { get; private set; }
	}
}
