// Stand-ins for Google Play services' Status, GoogleApiClient and PendingResult: named only by src's Com files.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}
}
