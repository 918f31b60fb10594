// Stand-ins for Google Play services' PlayerStats and Stats_LoadPlayerStatsResultObject: named only by src's Com files.
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
