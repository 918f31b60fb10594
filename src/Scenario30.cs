/*
 * Runs two fights in sequence. Step1 spawns one armed enemy and one held back at its interval,
 * gives the player weapons and starts polling Step1 at once; each kill releases the next enemy,
 * and the last kill ends the step without a result. Step2 adds a single fighter built from actor
 * player data and shows it in a boosted camera intro in Direction. The Step2 method then records
 * success when no enemy is left.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Scenario30 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// One below the live count; Step1 acts when kills bring the count down to it.
	/// </summary>
	private int _nextAiKillCount;

	public Scenario30()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}

	public override void NextPlayStep()
	{
		DuelX.Fighter aIFighter3;
		PlaneManager planeManager;
		ActorPlayerInfo actorPlayerInfo;
		PlaneInfo planeInfo;
		DuelX.Fighter fighter;
		DialogueGUI.instance.CloseDialogue();
		switch (_scenario[_scenarioIndex]._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager2 = PlaneManager.instance;
			PlaneInfo planeInfo2 = new PlaneInfo(planeManager2.GetPlaneInfo(GetPlaneKind()));
			aIFighter3 = planeManager2.CreateAIPlane(planeInfo2, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			aIFighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
			aIFighter3.Init(false);
			// This enemy starts armed and targeting the player. The second waits at gap -1 with
			// its launcher off.
			aIFighter3.EnableLauncher(true);
			aIFighter3.SetTarget(_player);
			_playFighterManager.AddEnemy(aIFighter3, new FighterPlayInfo(aIFighter3, string.Empty, 0));
			PlaneInfo planeInfo4 = new PlaneInfo(planeManager2.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter2 = planeManager2.CreateAIPlane(planeInfo4, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
			fighter2.SetIntervalPreservation(true, _player);
			fighter2.Init(false);
			fighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// With two live this is 1. The first kill frees enemys[0], and the second brings the
			// count to 0 and ends the step.
			_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			_playStepFunction = Step1;
			break;
		case "Step2":
			planeManager = PlaneManager.instance;
			// Wraps the actor player info for key 8 in a new ActorPlayerInfo and a new PlaneInfo,
			// and sets that PlaneInfo on the wrapper before the plane is created from it.
			actorPlayerInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(8));
			planeInfo = new PlaneInfo(actorPlayerInfo.planeInfo);
			actorPlayerInfo.SetPlaneInfo(planeInfo);
			fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			// MissionLevelSystem picks the state from NoControlAttack, NoControlAttack and
			// Control.
			fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter.Init(false);
			fighter.SetTarget(_player);
			fighter.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
			// Both this fighter and the player stay unarmed until Direction ends.
			_player.EnableLauncher(false);
			StartCoroutine(Direction());
			break;
		default:
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
		{
			return;
		}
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
			// No result is set here; success is only recorded by Step2.
			StepFinish(1f);
			return;
		}
		_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
		DuelX.Fighter fighter = _playFighterManager.enemys[0];
		fighter.SetIntervalPreservation(false, null);
		fighter.EnableLauncher(true);
	}

	private IEnumerator Direction()
	{
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		// Shows enemys[0] 10 units out along (0, 0.3, 1) normalized and presses its boost button
		// as the intro starts.
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
		cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));
		ai._boostbutton = 1f;
		yield return new WaitForSeconds(3f);
		cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
		yield return new WaitForSeconds(3f);
		ai.EnableLauncher(true);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.EnableLauncher(true);
		// Step2 starts polling only after the six-second intro.
		_playStepFunction = Step2;
	}

	private void Step2()
	{
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
		}
	}
}
