// Stand-in for the Facebook SDK's AccessToken: named by src's login result interfaces.
namespace Facebook.Unity
{
	public class AccessToken
	{
	}
}
