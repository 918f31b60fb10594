/*
 * Maps a player level to a league tier and draws random levels from within the stored tier. The
 * singleton reuses a LeagueSystem already in the scene or creates one. Init or SetLeague stores
 * the tier for a level, and GetCurrentLeagueRandomLevel then draws from that tier's level range.
 */
using UnityEngine;

public class LeagueSystem : MonoBehaviour
{
	static LeagueSystem _instance;
	LeagueKind _currentLeague;

	/// <summary>
	/// Looks for an existing component in the scene before creating a new GameObject, and the
	/// object is not marked DontDestroyOnLoad.
	/// </summary>
	public static LeagueSystem instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LeagueSystem>();

				if(_instance==null)
				{
					_instance = new GameObject("LeagueSystem").AddComponent<LeagueSystem>();
				}

			}

			return _instance;
		}
	}

	/// <summary>
	/// Init and SetLeague do the same thing; one of them has to run before
	/// GetCurrentLeagueRandomLevel can reflect the player's level.
	/// </summary>
	public void Init(int level)
	{
		_currentLeague =GetLeaguekind(level);
	}

	/// <summary>
	/// Tiers by level: Trainee 1–10, Junior 11–15, Airman 16–19, Wingman 20–25, Ace 26–30, Veteran
	/// 31–35, TopGun 36–40, WingCommander 41–45, Hero 46–47, Centurion 48–49, Colonel 50–51,
	/// General 52–53, Governor 54 and up. A level of 0 or below stays Trainee; for example, level
	/// 47 gives Hero.
	/// </summary>
	public LeagueKind GetLeaguekind(int level)
	{
		LeagueKind _nextLeaguekind = LeagueKind.Trainee;

		if(level>=1 && level<11)
		{
			_nextLeaguekind = LeagueKind.Trainee;
		}
		else if(level>=11 && level < 16)
		{
			_nextLeaguekind = LeagueKind.Junior;
		}
		else if(level>=16 && level < 20)
		{
			_nextLeaguekind = LeagueKind.Airman;
		}
		else if(level>=20 && level < 26)
		{
			_nextLeaguekind = LeagueKind.Wingman;
		}
		else if (level>=26 && level < 31)
		{
			_nextLeaguekind = LeagueKind.Ace;
		}
		else if (level>=31 && level < 36)
		{
			_nextLeaguekind = LeagueKind.Veteran;
		}
		else if (level>=36 && level <41)
		{
			_nextLeaguekind = LeagueKind.TopGun;
		}
		else if (level>=41 && level< 46)
		{
			_nextLeaguekind = LeagueKind.WingCommander;
		}
		else if(level>=46 && level < 48)
		{
			_nextLeaguekind = LeagueKind.Hero;
		}
		else if (level>=48 && level < 50)
		{
			_nextLeaguekind = LeagueKind.Centurion;
		}
		else if (level>=50 && level<52)
		{
			_nextLeaguekind = LeagueKind.Colonel;
		}
		else if (level>=52 && level<54)
		{
			_nextLeaguekind = LeagueKind.General;
		}
		else if (level>=54)
		{
			_nextLeaguekind = LeagueKind.Governor;
		}

		return _nextLeaguekind;
	}

	/// <summary>
	/// The int Random.Range excludes its maximum, so Hero yields 46 or 47 and Governor 54 or 55; a
	/// tier with no case here returns 1.
	/// </summary>
	public int GetCurrentLeagueRandomLevel()
	{
		int _level = 1;
		
		switch(_currentLeague)
		{
		case LeagueKind.Trainee :
			_level = UnityEngine.Random.Range (1, 11);
			break;
		case LeagueKind.Junior :
			_level  = UnityEngine.Random.Range (11, 16);
			break;
		case LeagueKind.Airman :
			_level  = UnityEngine.Random.Range (16, 21);
			break;
		case LeagueKind.Wingman :
			_level  = UnityEngine.Random.Range (21, 26);
			break;
		case LeagueKind.Ace :
			_level  = UnityEngine.Random.Range (26, 31);
			break;
		case LeagueKind.Veteran :
			_level  = UnityEngine.Random.Range (31, 36);
			break;
		case LeagueKind.TopGun :
			_level  = UnityEngine.Random.Range (36, 41);
			break;
		case LeagueKind.WingCommander :
			_level  = UnityEngine.Random.Range (41, 46);
			break;
		case LeagueKind.Hero :
			_level  = UnityEngine.Random.Range (46, 48);
			break;
		case LeagueKind.Centurion :
			_level  = UnityEngine.Random.Range (48, 50);
			break;
		case LeagueKind.Colonel :
			_level  = UnityEngine.Random.Range (50, 52);
			break;
		case LeagueKind.General :
			_level  = UnityEngine.Random.Range (52, 54);
			break;
		case LeagueKind.Governor :
			_level  = UnityEngine.Random.Range (54, 56);
			break;
		}

		return _level;
	}

	public void SetLeague(int level)
	{
		_currentLeague = GetLeaguekind(level);
	}

	public LeagueKind currentLeague {
		get { return _currentLeague; }
	}
}
