// Stand-in for the Facebook SDK's FB: no player is logged in to Facebook here.
namespace Facebook.Unity
{
	public sealed class FB
	{
		public static bool IsLoggedIn { get; private set; }
	}
}
