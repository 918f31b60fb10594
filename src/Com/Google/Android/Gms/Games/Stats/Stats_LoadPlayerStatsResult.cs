/*
 * Result interface that adds access to player stats alongside its status.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		 PlayerStats getPlayerStats ();

	}
}
