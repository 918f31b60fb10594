/*
 * Result of an access token refresh, exposing the resulting token.
 */
namespace Facebook.Unity
{
    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken
        {
            get;
        }
    }
}
