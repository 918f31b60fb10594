// Stand-ins for Google Play Games' PlayGamesClientConfiguration, CommonStatusCodes and PlayerStats: named only
// by src's IClientImpl.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
	}

	public enum CommonStatusCodes
	{
		Success
	}

	public class PlayerStats
	{
	}
}
