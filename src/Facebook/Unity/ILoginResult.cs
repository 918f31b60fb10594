/*
 * Login result exposing the access token obtained by the login.
 */
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        AccessToken AccessToken
        {
            get;
        }
    }
}
