// Stand-in for Google Play Games' PlayGamesPlatform: the social platform behind Social.Active. Sign-in signs in a
// local player at once; the achievement and leaderboard screens show nothing; saved games are kept in files.
using System;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform _instance;

		readonly LocalUser _localUser = new LocalUser();
		readonly ISavedGameClient _savedGame = new SavedGameClient();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
					_instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		/// <summary>Makes this platform Social.Active.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		public ISavedGameClient SavedGame
		{
			get { return _savedGame; }
		}

		public void Authenticate(Action<bool> callback)
		{
			_localUser.authenticated = true;
			if (callback != null)
				callback(true);
		}

		public void SignOut()
		{
			_localUser.authenticated = false;
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
		}
	}
}
