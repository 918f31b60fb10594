// Stand-in for Prime31's Google Play billing plugin (GoogleIAB): there is no store, so billing answers unpaid.
// A purchase fails as cancelled unless a test has called SetNextPurchaseSucceeds; answers arrive on a later frame
// through GoogleIABManager's events.
using System.Collections.Generic;

namespace Prime31
{
	public class GoogleIAB
	{
		/// <summary>Google Play billing's response code for a purchase the user cancelled.</summary>
		const int UserCancelled = 1;

		static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();
		static bool _nextPurchaseSucceeds;
		static int _orderCount;

		/// <summary>Test hook: the next purchaseProduct succeeds and the product is owned until consumed.</summary>
		public static void SetNextPurchaseSucceeds()
		{
			_nextPurchaseSucceeds = true;
		}

		public static void init(string publicKey)
		{
			GoogleIABManager.PostBillingSupported();
		}

		public static void purchaseProduct(string sku)
		{
			if (!_nextPurchaseSucceeds)
			{
				GoogleIABManager.PostPurchaseFailed("User canceled.", UserCancelled);
				return;
			}
			_nextPurchaseSucceeds = false;
			GooglePurchase purchase = new GooglePurchase(sku, "GPA.LOCAL-" + (++_orderCount).ToString("D5"));
			_owned.Add(purchase);
			GoogleIABManager.PostPurchaseSucceeded(purchase);
		}

		public static void queryInventory(string[] skus)
		{
			// Every queried product is listed; this store has no price list, so each price is blank.
			List<GoogleSkuInfo> details = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
				details.Add(new GoogleSkuInfo());
			GoogleIABManager.PostQueryInventorySucceeded(new List<GooglePurchase>(_owned), details);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = _owned.Find(p => p.productId == sku);
			if (purchase == null)
			{
				GoogleIABManager.PostConsumePurchaseFailed("Item not owned: " + sku);
				return;
			}
			_owned.Remove(purchase);
			GoogleIABManager.PostConsumePurchaseSucceeded(purchase);
		}

		public static void consumeProducts(string[] skus)
		{
			foreach (string sku in skus)
				consumeProduct(sku);
		}
	}
}
