// Stand-in for the Tapjoy SDK's Tapjoy: purchase tracking does nothing here.
namespace TapjoyUnity
{
	public sealed class Tapjoy
	{
		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
		{
		}
	}
}
