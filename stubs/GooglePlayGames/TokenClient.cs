// Stand-in for Google Play Games' TokenClient: named only by src's IClientImpl.
namespace GooglePlayGames
{
	public interface TokenClient
	{
	}
}
