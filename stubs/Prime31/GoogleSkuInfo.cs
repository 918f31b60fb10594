// Stand-in for Prime31's GoogleSkuInfo: store details of a product; the GoogleIAB stand-in knows no prices.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string price { get; private set; } = string.Empty;
	}
}
