// Stand-in for the Tapjoy SDK's Android bindings: there is no native Tapjoy to install.
namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		public static void Install()
		{
		}
	}
}
