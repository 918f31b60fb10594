// Stand-in for Prime31's GoogleSkuInfo: store details of a product; the GoogleIAB stand-in reports none.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string price { get; private set; }
	}
}
