/*
 * App request result exposing a request ID and an enumerable of To strings.
 */
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
        string RequestID
        {
            get;
        }

        IEnumerable<string> To
        {
            get;
        }
    }
}
