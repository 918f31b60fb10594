/*
 * Graph result exposing a list of objects and a Texture2D alongside the IResult members.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
        IList<object> ResultList
        {
            get;
        }

        Texture2D Texture
        {
            get;
        }
    }
}
