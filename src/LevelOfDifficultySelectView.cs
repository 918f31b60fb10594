// The game's own difficulty picker of the mission info panel (ScenarioInfoGUI): Trainee, Ace or Hero for the chosen mission.
using UnityEngine;

/// <summary>
/// Shows the stars won at each level of the mission and marks the chosen level. A level button
/// makes its level the current mission level (MissionLevelSystem), and the panel's fuel need
/// and rewards follow it.
/// </summary>
public class LevelOfDifficultySelectView : MonoBehaviour
{
	public GameObject _trainee;
	public GameObject _ace;
	public GameObject _hero;
	public UILabel _traineeStar;
	public UILabel _aceStar;
	public UILabel _heroStar;
	/// <summary>The mark over the chosen level's button.</summary>
	public Transform _choice;

	public static LevelOfDifficultySelectView InstantiateGUI(Transform parent)
	{
		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/GUI/LevelOfDifficultySelectView"));
		Transform trans = obj.transform;
		trans.parent = parent;
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;
		trans.localRotation = Quaternion.identity;
		return obj.GetComponent<LevelOfDifficultySelectView>();
	}

	public void SetLevelData(string missionID)
	{
		ScenarioManager scenarioManager = ScenarioManager.instance;
		_traineeStar.text = scenarioManager.GetStarScore(missionID, MissionLevel.Trainee).ToString();
		_aceStar.text = scenarioManager.GetStarScore(missionID, MissionLevel.Ace).ToString();
		_heroStar.text = scenarioManager.GetStarScore(missionID, MissionLevel.Hero).ToString();

		MarkLevel(MissionLevelSystem.instance.currentMissionLevel);
	}

	public void TraineeButton()
	{
		SelectLevel(MissionLevel.Trainee);
	}

	public void AceButton()
	{
		SelectLevel(MissionLevel.Ace);
	}

	public void HeroButton()
	{
		SelectLevel(MissionLevel.Hero);
	}

	void SelectLevel(MissionLevel level)
	{
		SoundManager.instance.PlayButtonSound();
		MissionLevelSystem.instance.currentMissionLevel = level;
		MarkLevel(level);

		ScenarioInfoGUI infoGUI = transform.parent.GetComponent<ScenarioInfoGUI>();
		if (infoGUI != null)
		{
			infoGUI.SetNeedFuel();
			// A repeat's rewards follow the level; a first clear's don't (and may hold a plane model).
			if (ScenarioManager.instance.CheckMissionCompleteState(ScenarioManager.instance.currentMissionID))
			{
				infoGUI.SetRewardInfo(ScenarioManager.instance.currentMissionID);
			}
		}
	}

	void MarkLevel(MissionLevel level)
	{
		GameObject button = _trainee;
		if (level == MissionLevel.Ace)
		{
			button = _ace;
		}
		else if (level == MissionLevel.Hero)
		{
			button = _hero;
		}
		_choice.position = button.transform.position;
	}
}
