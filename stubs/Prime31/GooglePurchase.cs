// Stand-in for Prime31's GooglePurchase: a purchase made through the GoogleIAB stand-in.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; private set; }
		public string orderId { get; private set; }

		internal GooglePurchase(string productId, string orderId)
		{
			this.productId = productId;
			this.orderId = orderId;
		}
	}
}
