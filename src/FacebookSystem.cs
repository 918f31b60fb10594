using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook login over the Facebook SDK: the player's own profile, the friend lists and invites.
/// Results go out through EventFunction: FacebookInitFinish(logged in) after Init,
/// FacebookLoginSuccess(success) after Login, FacebookLogoff after a Logout that ended a session.
/// </summary>
public class FacebookSystem : MonoBehaviour
{
	private static FacebookSystem _instance;

	FacebookProfile _profile;
	List<FacebookProfile> _friends = new List<FacebookProfile>();
	List<FacebookProfile> _invitableFriends = new List<FacebookProfile>();

	public static FacebookSystem facebook
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("FacebookSystem").AddComponent<FacebookSystem>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The signed-in player; null while nobody is logged in.
	/// </summary>
	public FacebookProfile profile
	{
		get { return _profile; }
	}

	/// <summary>
	/// Friends who play the game.
	/// </summary>
	public List<FacebookProfile> friends
	{
		get { return _friends; }
	}

	/// <summary>
	/// Friends who do not play yet and can be invited.
	/// </summary>
	public List<FacebookProfile> invitableFriends
	{
		get { return _invitableFriends; }
	}

	public void Init()
	{
		if(FB.IsInitialized)
			OnInitComplete();
		else
			FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		if(EventFunction.FacebookInitFinish != null)
			EventFunction.FacebookInitFinish(FB.IsLoggedIn);
	}

	/// <summary>
	/// Logs in, then reads the own profile and both friend lists before reporting success.
	/// </summary>
	public void Login()
	{
		FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, OnLogin);
	}

	void OnLogin(ILoginResult result)
	{
		if(!string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn)
		{
			LoginFinish(false);
			return;
		}

		FB.API("/me?fields=id,first_name", HttpMethod.GET, OnProfile);
	}

	void OnProfile(IGraphResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			FB.LogOut();
			LoginFinish(false);
			return;
		}

		_profile = ToProfile(result.ResultDictionary);
		FB.API("/me/friends?fields=id,first_name", HttpMethod.GET, OnFriends);
	}

	void OnFriends(IGraphResult result)
	{
		ReadProfiles(result, _friends);
		FB.API("/me/invitable_friends?fields=id,first_name", HttpMethod.GET, OnInvitableFriends);
	}

	void OnInvitableFriends(IGraphResult result)
	{
		ReadProfiles(result, _invitableFriends);
		LoginFinish(true);
	}

	void LoginFinish(bool success)
	{
		if(EventFunction.FacebookLoginSuccess != null)
			EventFunction.FacebookLoginSuccess(success);
	}

	public void Logout()
	{
		bool wasLoggedIn = FB.IsLoggedIn;

		FB.LogOut();
		_profile = null;
		_friends.Clear();
		_invitableFriends.Clear();

		if(wasLoggedIn && EventFunction.FacebookLogoff != null)
			EventFunction.FacebookLogoff(true);
	}

	/// <summary>
	/// The friend who plays the game with this id, or null.
	/// </summary>
	public FacebookProfile CheckFriend(string id)
	{
		for(int i = 0; i < _friends.Count; ++i)
		{
			if(_friends[i].id == id)
				return _friends[i];
		}
		return null;
	}

	/// <summary>
	/// Sends the friend an app request; once it is sent, InviteManager records the invite.
	/// </summary>
	public void InviteFriends(FacebookProfile friend)
	{
		FB.AppRequest(TextLanguage.GetText("Invite"), new string[] { friend.id }, null, null, null, string.Empty, TextLanguage.GetText("Invite"),
			(IAppRequestResult result) => {
				if(string.IsNullOrEmpty(result.Error) && !result.Cancelled)
					InviteManager.instance.InviteFriend(friend.id, null);
			});
	}

	static void ReadProfiles(IGraphResult result, List<FacebookProfile> list)
	{
		list.Clear();
		if(!string.IsNullOrEmpty(result.Error))
			return;

		object data;
		if(!result.ResultDictionary.TryGetValue("data", out data) || !(data is List<object>))
			return;

		foreach(object person in (List<object>)data)
		{
			Dictionary<string, object> dict = person as Dictionary<string, object>;
			if(dict != null)
				list.Add(ToProfile(dict));
		}
	}

	static FacebookProfile ToProfile(IDictionary<string, object> dict)
	{
		object id, firstName;
		dict.TryGetValue("id", out id);
		dict.TryGetValue("first_name", out firstName);
		return new FacebookProfile(id != null ? id.ToString() : string.Empty, firstName != null ? firstName.ToString() : string.Empty);
	}
}
