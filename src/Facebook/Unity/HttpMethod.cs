/*
 * HTTP verbs for requests: GET is zero, then POST, then DELETE.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
