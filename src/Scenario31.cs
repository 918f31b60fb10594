/*
 * Runs a three-enemy fight without an intro. NextPlayStep spawns one armed enemy that targets the
 * player and two held at their interval, arms the player and starts Step1 at once. Update calls
 * Step1 each frame while the player exists and records failure otherwise. Step1 frees one held
 * enemy per kill and records success when none are left.
 */
using UnityEngine;
using System;

public class Scenario31 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// Kept one below the live count so each release waits for a kill.
	/// </summary>
	private int _nextAiKillCount;

	public Scenario31()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DuelX.Fighter aIFighter;
		DuelX.Fighter aIFighter2;
		DuelX.Fighter aIFighter3;
		DialogueGUI.instance.CloseDialogue();
		switch (_scenario[_scenarioIndex]._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// Gaps 1, 2 and -1 set each enemy's z offset from the player. x and y are each a
			// random sign of CenterSquare.
			aIFighter = planeManager.CreateAIPlane(planeInfo, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			aIFighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
			aIFighter.Init(false);
			// Only this first enemy starts armed; the other two hold their interval with their
			// launchers off.
			aIFighter.EnableLauncher(true);
			aIFighter.SetTarget(_player);
			_playFighterManager.AddEnemy(aIFighter, new FighterPlayInfo(aIFighter, string.Empty, 0));
			PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			aIFighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			aIFighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
			aIFighter2.SetIntervalPreservation(true, _player);
			aIFighter2.Init(false);
			aIFighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(aIFighter2, new FighterPlayInfo(aIFighter2, string.Empty, 0));
			PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			aIFighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			aIFighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
			aIFighter3.SetIntervalPreservation(true, _player);
			aIFighter3.Init(false);
			aIFighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(aIFighter3, new FighterPlayInfo(aIFighter3, string.Empty, 0));
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// With three live the target is 2, so Step1 returns until the first kill.
			_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			_playStepFunction = Step1;
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
		{
			return;
		}
		// A missing player fails the mission. This check only runs once _playStepFunction is set.
		if (_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
		}
		else
		{
			_playStepFunction();
		}
	}

	private void Step1()
	{
		if (_playFighterManager.lifeEnemyCount > _nextAiKillCount)
		{
			return;
		}
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		// Trace: kills take the count from 3 to 2 to 1, each time lowering the target to one below
		// and freeing enemys[0]. The third kill reaches 0 and success. The freed enemy keeps the
		// state it was given at spawn.
		_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
		DuelX.Fighter fighter = _playFighterManager.enemys[0];
		fighter.SetIntervalPreservation(false, null);
		fighter.EnableLauncher(true);
	}
}
