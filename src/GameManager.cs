/*
 * Boots the app: it pauses any running state on Awake, checks the version on Start, and then loads
 * the design data tables across several frames. After that it shows a loading box and starts Game
 * Center login; the login callback, whatever its result, initializes the profile and either
 * resumes the paused state or opens the Account state before playing the title intro. It also
 * exposes helpers for clearing a mission, maxing gear workmanship, adding fuel and wiping the
 * profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brasavel;
using DuelX;

public class GameManager : MonoBehaviour
{
	private static GameManager _gameManager;
	public static GameManager gameManager
	{
		get { return _gameManager;}
	}

	void Awake()
	{
		if (StateBase.currentState != null)
		{
			StateBase.currentState.Pause();
		}

		// Only the first instance becomes the static reference; a later instance still pauses the
		// current state but does not replace it.
		if (_gameManager == null)
			_gameManager = this.GetComponent<GameManager>();
	}

	// Use this for initialization
	void Start()
	{
		VersionManager.instance.CheckVersion(StartApp);
		DuelX.Option.Init();
	}

	void StartApp()
	{
		StartCoroutine(GameDataInit());
	}

	/// <summary>
	/// The yields split table loading across frames; all tables load before login starts, so
	/// StartIntroTitle runs with every table ready.
	/// </summary>
	IEnumerator GameDataInit()
	{
		PlaneManager.instance.Load(	(Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_Gear.json")));
		PlayerLevelExpData.instance.InitEXPTable((Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_Exp.json")));
		yield return null;
		ScenarioManager.instance.InitScenarioTable(
			(Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_Scenario.json")),
			(Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_StarScore.json"))
			);
		yield return null;
		ScenarioReward.instance.Init((Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_ScenarioReward.json")));
		SkillManager.instance.Init((Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_GearSkill.json")));
		MissionLevelSystem.instance.Init(MsJson.Deserialize(Resources.Load<TextAsset>("XML/GameData/DualX_Design_Database - D_LevelOfDifficulty").text) as Dictionary<string, object>);
		ActorPlayerManager.instance.Init((Dictionary<string, object>)MsJson.Deserialize(GetGameData("DualX_Design_Database - D_AceGearAI.json")));
		yield return null;
		MessageBox.instance.PlayLoadingBox(true);

		// The callback must be set before Init so that the login result reaches StartIntroTitle.
		GamecenterMgr.Instance.loginCallback = GameCenterLoginCallback;
		GamecenterMgr.Instance.Init();
	}

	void StartIntroTitle()
	{
		MessageBox.instance.PlayLoadingBox(false);

		Profile.instance.Init();
		
		if (StateBase.currentState != null)
		{
			StateBase.currentState.Resume();
		}
		else
		{
			StateBase.SwitchState(GameState.Account);
		}

		TitleIntro.instance.PlayIntro();
	}

	/// <summary>
	/// The success flag is ignored; the intro starts whether or not login succeeded.
	/// </summary>
	void GameCenterLoginCallback(bool success)
	{
		StartIntroTitle();
	}

	/// <summary>
	/// Resources.Load takes a path without an extension, so text after the last dot is dropped:
	/// "DualX_Design_Database - D_Gear.json" becomes "DualX_Design_Database - D_Gear".
	/// </summary>
	string GetGameData(string fileName)
	{
		if(fileName.Contains("."))
		{
			fileName = fileName.Substring(0, fileName.LastIndexOf("."));				
		}

		return Resources.Load<TextAsset>("XML/GameData/" + fileName).text;
	}

	public void MissionClear()
	{
		// Does nothing unless a mission is being played.
		if(StateBase.gameState == GameState.Play)
			ScenarioManager.instance.currentMission.TestFunctionScenarioSuccessFinish();
	}

	public void SetGearEXPMax()
	{
		PlaneInventory.instance.currentPlaneInfo.AddWorkmanship(1000f);
	}

	public void FuelAdd()
	{
		FuelSystem.instance.AddPlayCount(10);
	}

	/// <summary>
	/// Deletes every profile entry and returns to the Account state.
	/// </summary>
	public void Reset()
	{
		Profile.instance.ProfileAllDelete();
		StateBase.SwitchState(GameState.Account);
	}
}
