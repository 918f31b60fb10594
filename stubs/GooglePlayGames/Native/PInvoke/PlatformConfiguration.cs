// Stand-in for Google Play Games' native PlatformConfiguration: named only by src's IClientImpl.
namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}
