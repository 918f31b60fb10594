// Stand-in for the Facebook SDK's result objects: what FB's login, Graph API and app request calls
// hand to their callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	internal class Result : IResult
	{
		public Result(string error, IDictionary<string, object> resultDictionary)
		{
			Error = error;
			ResultDictionary = resultDictionary ?? new Dictionary<string, object>();
			RawResult = string.Empty;
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		/// <summary>
		/// Cancelled is always false and RawResult empty here, unlike the SDK, which reports a
		/// user's cancel and keeps the raw response text.
		/// </summary>
		public bool Cancelled { get { return false; } }
	}

	internal class LoginResult : Result, ILoginResult
	{
		public LoginResult(string error, AccessToken accessToken) : base(error, null)
		{
			AccessToken = accessToken;
		}

		public AccessToken AccessToken { get; private set; }
	}

	internal class GraphResult : Result, IGraphResult
	{
		public GraphResult(string error, IDictionary<string, object> resultDictionary) : base(error, resultDictionary)
		{
			ResultList = new List<object>();
		}

		public IList<object> ResultList { get; private set; }
		public Texture2D Texture { get { return null; } }
	}

	internal class AppRequestResult : Result, IAppRequestResult
	{
		public AppRequestResult(string error, string requestId, IEnumerable<string> to) : base(error, null)
		{
			RequestID = requestId;
			To = to ?? new List<string>();
		}

		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }
	}
}
