using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games sign-in, achievements and leaderboards. Init makes Play Games the active
/// social platform (Social.Active) and signs in; loginCallback hears the result of a sign-in once.
/// </summary>
public class GamecenterMgr : MonoBehaviour
{
	private static GamecenterMgr _instance;

	public EventBoolResult loginCallback;

	public static GamecenterMgr Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("GamecenterMgr").AddComponent<GamecenterMgr>();
			}
			return _instance;
		}
	}

	public void Init()
	{
		PlayGamesPlatform.Activate();
		Login();
	}

	public void Login()
	{
		PlayGamesPlatform.Instance.Authenticate(LoginResult);
	}

	/// <summary>
	/// The callback is cleared before it runs, so a later sign-in does not reach an old caller.
	/// </summary>
	void LoginResult(bool success)
	{
		EventBoolResult callback = loginCallback;
		loginCallback = null;
		if(callback != null)
			callback(success);
	}

	public void LogOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	/// <summary>
	/// Signs in first when needed, then shows the screen.
	/// </summary>
	public void ShowAchievement()
	{
		if(PlayGamesPlatform.Instance.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
			return;
		}

		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if(success)
				PlayGamesPlatform.Instance.ShowAchievementsUI();
		});
	}

	public void ShowLeaderboard()
	{
		if(PlayGamesPlatform.Instance.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
			return;
		}

		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if(success)
				PlayGamesPlatform.Instance.ShowLeaderboardUI();
		});
	}
}
