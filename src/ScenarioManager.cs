using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Owns the scenario and star score tables and the player's progress per scenario. It starts
/// missions and event scenes and keeps track of the one being played.
/// </summary>
public class ScenarioManager : MonoBehaviour
{
	private static ScenarioManager _instance;

	public static ScenarioManager instance
	{
		get
		{
			if(_instance == null)
				_instance = new GameObject("ScenarioManager").AddComponent<ScenarioManager>();
			return _instance;
		}
	}

	private Dictionary<string, ScenarioInfo> _scenarioInfo = new Dictionary<string, ScenarioInfo>();
	private Dictionary<string, ScenarioData> _scenarioData = new Dictionary<string, ScenarioData>();
	// Scenario IDs in table order (by number), so step lists come out in play order.
	private List<string> _scenarioIDs = new List<string>();

	private Scenario _currentMission;
	private ScenarioInfo _currentScenarioInfo;
	private ScenarioData _currentScenarioData;
	private BackgroundKind _backgroundKind = BackgroundKind.Map1;

	// Skill lessons played once before a mission; Play.ContinueNextMissionPlay goes on from each
	// lesson to its mission.
	private static readonly Dictionary<string, string> _lessonBeforeMission = new Dictionary<string, string>
	{
		{ "14", "118" }, { "22", "119" }, { "34", "120" }, { "83", "121" }
	};

	public string currentMissionID { get; set; }
	public string nextMissionID { get; set; }
	/// <summary>The stage label of the chosen node, shown on the ready and result screens.</summary>
	public string _scenarioNumberName { get; set; }
	public int currentChapter { get; set; } = 1;
	public ScenarioStep currentScenarioStep { get; set; }
	/// <summary>
	/// True from the start of a mission or event until the mission's result is recorded (Play's
	/// ExitButton clears it when a mission is left).
	/// </summary>
	public bool isPlay { get; set; }

	public Scenario currentMission { get { return _currentMission; } }
	public ScenarioInfo currentScenarioInfo { get { return _currentScenarioInfo; } }
	public ScenarioData currentScenarioData { get { return _currentScenarioData; } }
	public BackgroundKind backgroundKind { get { return _backgroundKind; } }
	public Dictionary<string, ScenarioData> scenarioData { get { return _scenarioData; } }
	public Dictionary<string, ScenarioInfo> scenarioInfo { get { return _scenarioInfo; } }

	/// <summary>
	/// Reads D_Scenario and D_StarScore. Each sheet sits under its one top-level key, with rows
	/// keyed by scenario ID and string cells.
	/// </summary>
	public void InitScenarioTable(Dictionary<string, object> scenarioJson, Dictionary<string, object> starScoreJson)
	{
		Dictionary<string, object> rows = scenarioJson[Content.SCENARIO_TABLE_KEY] as Dictionary<string, object>;
		Dictionary<string, object> starRows = starScoreJson[Content.SCENARIO_STAR_SCORE_TABLE_KEY] as Dictionary<string, object>;

		_scenarioInfo.Clear();
		_scenarioIDs = new List<string>(rows.Keys);
		_scenarioIDs.Sort((a, b) => int.Parse(a).CompareTo(int.Parse(b)));

		foreach(string id in _scenarioIDs)
		{
			Dictionary<string, object> row = rows[id] as Dictionary<string, object>;

			ScenarioInfo info = new ScenarioInfo(
				(string)row[Content.BACKGROUND_KEY],
				(string)row[Content.SCENARIO_NEED_LEVEL],
				(string)row[Content.NEED_CLEAR_SCENARIO1],
				(string)row[Content.NEED_CLEAR_SCENARIO2],
				id,
				Calculator.EnumPars<ScenarioStep>((string)row[Content.SCENARIO_STEP_KIND]),
				int.Parse((string)row[Content.SCORETYPE_KEY]),
				(string)row[Content.ENEMYS_UID],
				(string)row[Content.LEVEL_OF_DEFFICULTY_KEY] == "1",
				int.Parse((string)row[Content.AI_COUNT_KEY]),
				int.Parse((string)row[Content.MISSILE_DODGE_PERCENT]));

			// Star1..Star3: the thresholds for 3, 2 and 1 stars.
			if(starRows.ContainsKey(id))
			{
				Dictionary<string, object> starRow = starRows[id] as Dictionary<string, object>;
				int[] starScore = new int[3];
				for(int i = 0; i < starScore.Length; i++)
				{
					starScore[i] = int.Parse((string)starRow[Content.StarScorePrefix + (i + 1)]);
				}
				info.SetStarScore(starScore);
			}

			_scenarioInfo.Add(id, info);
		}
	}

	/// <summary>
	/// Progress from the server: the same shape as the profile copy, under the same key, and kept
	/// on the device as well.
	/// </summary>
	public void InitScenarioPlayerData(Dictionary<string, object> json)
	{
		object value = null;
		json.TryGetValue(Content.SCENARIO_DATA_KEY, out value);

		Dictionary<string, object> scenarios = value as Dictionary<string, object>;
		if(scenarios == null && value is string)
			scenarios = Brasavel.MsJson.Deserialize((string)value) as Dictionary<string, object>;

		SetPlayerData(scenarios);

		Dictionary<string, object> profileDict = new Dictionary<string, object>();
		profileDict.Add(Content.SCENARIO_DATA_KEY, scenarios);
		Brasavel.Profile.instance.ScenarioDatas = Brasavel.MsJson.Serialize(profileDict);
	}

	/// <summary>
	/// Progress from the profile: {"SceanrioData": null | {id: {StarScr, RwdCplt, ScsCnt, FlCnt, SnroScr}}}.
	/// </summary>
	public void InitScenarioPlayerLocalAndCloudData(Dictionary<string, object> json)
	{
		object value = null;
		if(json != null)
			json.TryGetValue(Content.SCENARIO_DATA_KEY, out value);

		SetPlayerData(value as Dictionary<string, object>);
	}

	/// <summary>
	/// Every scenario of the table gets an entry; the ones never played start empty.
	/// </summary>
	void SetPlayerData(Dictionary<string, object> scenarios)
	{
		_scenarioData.Clear();

		foreach(string id in _scenarioIDs)
		{
			Dictionary<string, object> saved = null;
			if(scenarios != null && scenarios.ContainsKey(id))
				saved = scenarios[id] as Dictionary<string, object>;

			// Star scores are kept boxed as long, keyed by MissionLevel name, for every level.
			Dictionary<string, object> starScores = new Dictionary<string, object>();
			Dictionary<string, object> savedStars = saved != null ? saved[Content.STAR_SCORES] as Dictionary<string, object> : null;
			foreach(MissionLevel level in Enum.GetValues(typeof(MissionLevel)))
			{
				string key = level.ToString();
				long star = 0;
				if(savedStars != null && savedStars.ContainsKey(key))
					star = Convert.ToInt64(savedStars[key]);
				starScores[key] = star;
			}

			if(saved == null)
			{
				_scenarioData.Add(id, new ScenarioData(0, starScores, false, 0, 0));
			}
			else
			{
				_scenarioData.Add(id, new ScenarioData(
					Convert.ToInt32(saved[Content.SCENARIO_SCORE_KEY]),
					starScores,
					saved[Content.REWARD_COMPLETION].ToString() == "1",
					Convert.ToInt32(saved[Content.SUCCESS_COUNT]),
					Convert.ToInt32(saved[Content.FAIL_COUNT])));
			}
		}

		if(currentMissionID != null && _scenarioData.ContainsKey(currentMissionID))
			_currentScenarioData = _scenarioData[currentMissionID];
	}

	/// <summary>
	/// A mission counts as complete once it has been won and its first-clear reward given.
	/// </summary>
	public bool CheckMissionCompleteState(string id)
	{
		ScenarioData data;
		if(!_scenarioData.TryGetValue(id, out data)) return false;
		return data._rewardCompletion;
	}

	/// <summary>
	/// Open when the player has the level the table asks for and the parent scenarios ("0" for
	/// none) are complete.
	/// </summary>
	public bool CheckScenarioOpenState(string id)
	{
		ScenarioInfo info;
		if(!_scenarioInfo.TryGetValue(id, out info)) return false;

		if(PlayerLevelExpData.instance.level < int.Parse(info.needLevel)) return false;

		return IsParentCleared(info.needClearScenario1) && IsParentCleared(info.needClearScenario2);
	}

	bool IsParentCleared(string parentID)
	{
		return string.IsNullOrEmpty(parentID) || parentID == "0" || CheckMissionCompleteState(parentID);
	}

	/// <summary>True when an event scene (EventScenario&lt;id&gt;) follows this mission, just won.</summary>
	public bool CheckPlayEventScenario(string id)
	{
		return _currentMission != null && _currentMission.successResult && FindScenarioType("EventScenario" + id) != null;
	}

	/// <summary>The best star count (0-3) won at this level.</summary>
	public int GetStarScore(string id, MissionLevel level)
	{
		ScenarioData data;
		if(!_scenarioData.TryGetValue(id, out data)) return 0;

		object star;
		if(data._starScores == null || !data._starScores.TryGetValue(level.ToString(), out star)) return 0;
		return Convert.ToInt32(star);
	}

	public List<string> GetCurrentStepScenarioIDList(ScenarioStep step)
	{
		List<string> ids = new List<string>();
		foreach(string id in _scenarioIDs)
		{
			if(_scenarioInfo[id].scenarioStep == step)
				ids.Add(id);
		}
		return ids;
	}

	/// <summary>
	/// The next mission is the one this mission unlocks. Tutorials and the last mission unlock
	/// none, so nextMissionID stays as it was (mission 122 relies on that).
	/// </summary>
	public void SetNextMissionID(string id)
	{
		foreach(string nextID in _scenarioIDs)
		{
			ScenarioInfo info = _scenarioInfo[nextID];
			if(info.needClearScenario1 == id || info.needClearScenario2 == id)
			{
				nextMissionID = nextID;
				return;
			}
		}
	}

	/// <summary>
	/// Plays mission id: 113-124 are tutorials, 127 is PVP, the rest are missions. The scenario
	/// switches to the state it needs itself. A mission with a skill lesson not yet completed
	/// plays the lesson instead. The player takes the items chosen on the ready screen.
	/// </summary>
	public void PlayMission(string id)
	{
		string lessonID;
		if(_lessonBeforeMission.TryGetValue(id, out lessonID) && !CheckMissionCompleteState(lessonID))
			id = lessonID;

		string className = id == "127" ? "ScenarioPVP" : "Scenario" + id;
		Type type = FindScenarioType(className);
		if(type == null || !_scenarioInfo.ContainsKey(id))
		{
			Debug.Log("No scenario " + className);
			return;
		}

		int number = int.Parse(id);
		ScenarioKind kind = ScenarioKind.Mission;
		if(id == "127")
			kind = ScenarioKind.PVP;
		else if(number >= 113 && number <= 124)
			kind = ScenarioKind.Tutorial;

		currentMissionID = id;
		_currentScenarioInfo = _scenarioInfo[id];
		_scenarioData.TryGetValue(id, out _currentScenarioData);
		_backgroundKind = Calculator.EnumPars<BackgroundKind>(_currentScenarioInfo.backgroundName);
		isPlay = true;

		// The items chosen on the ready screen fly with the player and are used up (tutorials fly
		// without them and keep them for the mission).
		PlayFighterManager.instance.playerPlayInfo.SetSelectItem(kind == ScenarioKind.Tutorial ? new List<NewItemKind>() : ItemManager.instance.selectItems);
		ItemManager.instance.ConsumePlayReadyItems();

		StartScenario(type, id, kind);
	}

	/// <summary>Plays the event scene that follows mission id.</summary>
	public void PlayEvent(string id)
	{
		Type type = FindScenarioType("EventScenario" + id);
		if(type == null)
		{
			Debug.Log("No event scenario " + id);
			return;
		}

		currentMissionID = id;
		isPlay = true;
		StartScenario(type, id, ScenarioKind.Event);
	}

	/// <summary>
	/// The previous scenario object goes; the new one is current before Init runs, since Init
	/// starts it at once and the states it enters read it.
	/// </summary>
	void StartScenario(Type type, string id, ScenarioKind kind)
	{
		if(_currentMission != null)
			Destroy(_currentMission.gameObject);

		GameObject scenarioObj = new GameObject(type.Name);
		_currentMission = (Scenario)scenarioObj.AddComponent(type);
		_currentMission.Init(id, kind);
	}

	/// <summary>Scenario classes live in the global namespace or in DuelX.</summary>
	static Type FindScenarioType(string className)
	{
		System.Reflection.Assembly assembly = typeof(Scenario).Assembly;
		Type type = assembly.GetType(className);
		if(type == null)
			type = assembly.GetType("DuelX." + className);
		if(type == null || !typeof(Scenario).IsAssignableFrom(type) || type.IsAbstract)
			return null;
		return type;
	}

	/// <summary>
	/// Records the result of the current mission: the level's star count kept at its best, the best
	/// score, the success or fail count, and the first clear. The profile keeps a copy, and a new
	/// best of a story mission is sent to the ranking board.
	/// </summary>
	public void SetCurrentScenarioSuccessResult(bool success, int missionScore, int starScore, MissionLevel level)
	{
		isPlay = false;

		ScenarioData data = _currentScenarioData;
		if(data == null) return;
		int oldBest = data._score;

		string levelKey = level.ToString();
		long bestStar = starScore;
		if(data._starScores.ContainsKey(levelKey))
			bestStar = Math.Max(Convert.ToInt64(data._starScores[levelKey]), bestStar);
		data._starScores[levelKey] = bestStar;

		if(missionScore > data._score)
			data._score = missionScore;

		if(success)
		{
			data._successCount += 1;
			data._rewardCompletion = true;
		}
		else
		{
			data._failCount += 1;
		}

		Brasavel.Profile.instance.SetScenarioData(currentMissionID, level, data._score, bestStar, data._rewardCompletion, data._successCount, data._failCount);

		// The story board ranks the sum of the story missions' best scores (not the lessons' nor
		// PVP's). It keeps the score last sent, as the PVP board does, so the sum goes whenever a
		// story mission's best rises.
		if(data._score > oldBest && _currentMission.scenarioKind == ScenarioKind.Mission)
		{
			int total = 0;
			foreach(KeyValuePair<string, ScenarioData> each in _scenarioData)
				if(int.Parse(each.Key) < 113 || int.Parse(each.Key) > 127)
					total += each.Value._score;
			RankingSystem.instance.UpdateScenarioScore(total);
		}
	}
}
