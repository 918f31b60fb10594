using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DuelX;

/// <summary>
/// The difficulty levels Trainee, Ace and Hero, one table row each (keyed by (int)MissionLevel), and
/// the level the player picked for the current mission. The level sets the fuel a play costs, the
/// extra enemies, the enemies' HP, SP, pilot level and speed, the repeat reward bonus, and which of
/// three states a scenario gives its enemies.
/// </summary>
public class MissionLevelSystem : MonoBehaviour
{
	static MissionLevelSystem _instance;

	public static MissionLevelSystem instance {
		get {
			if (_instance == null) _instance = new GameObject("MissionLevelSystem").AddComponent<MissionLevelSystem>();
			return _instance;
		}
	}

	/// <summary>
	/// Each story step above the first makes the AI steer this much faster (step 13 gives +36 %);
	/// steps outside the story (Other) count as the first.
	/// </summary>
	const float StepSpeedRise = 0.03f;

	class LevelRow
	{
		public int needFuel;
		public int enemyAdd;
		public int gold;
		public double exp;
		public int enemyHP;
		public int enemySP;
		public float aiSpeed;
		public int enemyLevel;
	}

	Dictionary<MissionLevel, LevelRow> _levels = new Dictionary<MissionLevel, LevelRow>();
	MissionLevel _currentMissionLevel = MissionLevel.Trainee;

	public MissionLevel currentMissionLevel {
		get { return _currentMissionLevel; }
		set { _currentMissionLevel = value; }
	}

	LevelRow currentRow {
		get { return _levels[_currentMissionLevel]; }
	}

	/// <summary>
	/// Reads the whole D_LevelOfDifficulty JSON; earlier contents are replaced.
	/// </summary>
	public void Init(Dictionary<string, object> json)
	{
		_levels.Clear();

		Dictionary<string, object> sheet = json[Content.LEVEL_OF_DEFFICULTY_TABLE_KEY] as Dictionary<string, object>;
		foreach (KeyValuePair<string, object> entry in sheet)
		{
			Dictionary<string, object> row = entry.Value as Dictionary<string, object>;
			LevelRow level = new LevelRow();
			level.needFuel = int.Parse(row["NeedFuel"].ToString());
			level.enemyAdd = int.Parse(row["EnemyAdd"].ToString());
			level.gold = int.Parse(row["Gold"].ToString());
			level.exp = double.Parse(row["Exp"].ToString(), CultureInfo.InvariantCulture);
			level.enemyHP = int.Parse(row["EnemyHP"].ToString());
			level.enemySP = int.Parse(row["EnemySP"].ToString());
			level.aiSpeed = float.Parse(row["AISpeed"].ToString(), CultureInfo.InvariantCulture);
			level.enemyLevel = int.Parse(row["EnemyLevel"].ToString());
			_levels[(MissionLevel)int.Parse(entry.Key)] = level;
		}
	}

	public FighterState GetMissionLevelFighterState(FighterState trainee, FighterState ace, FighterState hero)
	{
		switch (_currentMissionLevel)
		{
		case MissionLevel.Ace:
			return ace;
		case MissionLevel.Hero:
			return hero;
		default:
			return trainee;
		}
	}

	public int NeedFuel(MissionLevel level)
	{
		return _levels[level].needFuel;
	}

	/// <summary>
	/// How many enemies the current level adds to a mission's count.
	/// </summary>
	public int GetCurrentLevelEnemyAddCount()
	{
		return currentRow.enemyAdd;
	}

	/// <summary>
	/// The repeat-clear bonus: "Gold" a boxed int added to the reward, "Exp" a boxed double ratio of
	/// the base exp (0.5 adds half).
	/// </summary>
	public Dictionary<string, object> GetCurrentLevelReward()
	{
		Dictionary<string, object> reward = new Dictionary<string, object>();
		reward.Add("Gold", currentRow.gold);
		reward.Add("Exp", currentRow.exp);
		return reward;
	}

	/// <summary>
	/// The AI pilot level: the mission's level condition (1 when the mission has no row) plus the
	/// current level's bonus.
	/// </summary>
	public int GetScenarioEnemyFighterLevel(string missionID)
	{
		int level = 1;
		ScenarioInfo info;
		if (missionID != null && ScenarioManager.instance.scenarioInfo.TryGetValue(missionID, out info))
		{
			level = int.Parse(info.needLevel);
		}
		return level + currentRow.enemyLevel;
	}

	/// <summary>
	/// Adds the current level's HP and SP to the given plane info itself, so callers pass a copy
	/// when the template must stay as it is.
	/// </summary>
	public void SetCurrentMissionLevelEnemyPlaneInfo(PlaneInfo planeInfo)
	{
		planeInfo.SetHp(planeInfo.hp + currentRow.enemyHP);
		planeInfo.SetSp(planeInfo.sp + currentRow.enemySP);
	}

	/// <summary>
	/// Scales the fighter's steering speed by the story step and the current level's AISpeed; meant
	/// to be called once per fighter, as it is built.
	/// </summary>
	public void SetAIMoveSpeed(AIFighter fighter, ScenarioStep step)
	{
		int stepIndex = step == ScenarioStep.Other ? 0 : (int)step;
		fighter._speed *= (1f + StepSpeedRise * stepIndex) * currentRow.aiSpeed;
	}
}
