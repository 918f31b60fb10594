// Stand-in for the Facebook SDK's FB: one local player signs in at once; the Graph API answers for
// that player, the friends a test adds, and app requests. Callbacks run before the call returns.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public sealed class FB
	{
		const string LocalUserId = "100000000000001";
		const string LocalUserFirstName = "Pilot";

		static readonly List<Dictionary<string, object>> _friends = new List<Dictionary<string, object>>();
		static readonly List<Dictionary<string, object>> _invitableFriends = new List<Dictionary<string, object>>();
		static int _requestCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			// The permissions argument is ignored and no login dialog opens, unlike the Facebook
			// SDK, which asks the user for them; login succeeds whenever Init has run.
			LoginResult result = IsInitialized ? new LoginResult(null, new AccessToken()) : new LoginResult("FB.Init has not been called", null);
			IsLoggedIn = IsInitialized;
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>Answers "me" (id, first_name), "me/friends" and "me/invitable_friends" ({"data": [{id, first_name}...]}).</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			string path = query.TrimStart('/');
			int q = path.IndexOf('?');
			if (q >= 0)
				path = path.Substring(0, q);

			GraphResult result;
			if (!IsLoggedIn)
				result = new GraphResult("Not logged in", null);
			else if (path == "me")
				result = new GraphResult(null, Person(LocalUserId, LocalUserFirstName));
			else if (path == "me/friends")
				result = new GraphResult(null, Data(_friends));
			else if (path == "me/invitable_friends")
				result = new GraphResult(null, Data(_invitableFriends));
			else
				result = new GraphResult("Unsupported query: " + query, null);

			if (callback != null)
				callback(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// Unlike the SDK, no request dialog opens and message, filters, excludeIds,
			// maxRecipients, data and title are ignored; the request id is a running count.
			AppRequestResult result = IsLoggedIn
				? new AppRequestResult(null, (++_requestCount).ToString(), to != null ? new List<string>(to) : new List<string>())
				: new AppRequestResult("Not logged in", null, null);
			if (callback != null)
				callback(result);
		}

		/// <summary>Test hook: a friend of the local player; an invitable one has not installed the game yet.</summary>
		public static void AddTestFriend(string id, string name, bool invitable)
		{
			(invitable ? _invitableFriends : _friends).Add(Person(id, name));
		}

		static Dictionary<string, object> Person(string id, string firstName)
		{
			return new Dictionary<string, object> { { "id", id }, { "first_name", firstName } };
		}

		static Dictionary<string, object> Data(List<Dictionary<string, object>> people)
		{
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> person in people)
				list.Add(new Dictionary<string, object>(person));
			return new Dictionary<string, object> { { "data", list } };
		}
	}
}
