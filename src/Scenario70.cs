/*
 * Plays a two-step mission: three AI fighters fly to assigned move targets while the camera
 * watches, then they attack the player one at a time. On "Step1", NextPlayStep spawns the fighters
 * and starts the Direction coroutine. Direction waits until every fighter reports
 * MoveTargetFinish, moves the camera, sets their combat states and calls StepFinish. On "Step2",
 * the first enemy is armed, the player gets control, and Step2 runs each frame through Update,
 * releasing one more enemy per kill until none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scenario70 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// Starts equal to the live count rather than one below it. This means Step2's first frame
	/// already meets the test, lowers the threshold to count minus one, and re-runs the release on
	/// enemys[0].
	/// </summary>
	private int _enemyNextKillCount;

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(isAttack: true, isSkill: false, isBooster: true, isBreak: true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch (dialogueInfo._dialogue)
		{
		case "Step1":
		{
			// The fighters are given move targets of zero, right and left, and each will leave its
			// move state in MoveTargetFinish, which Direction waits for.
			_player.SetMoveTarget(Vector2.zero);
			PlaneManager pMana = PlaneManager.instance;
			PlaneInfo planeInfo = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			// These spawns use negative arguments to GetPlaneGapDistance: -1 for the first fighter
			// and -2 for the other two.
			DuelX.Fighter fighter = pMana.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
			fighter.SetMoveTarget(Vector2.zero);
			fighter.SetIntervalPreservation(true, _player);
			fighter.Init(false);
			fighter.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty));
			PlaneInfo planeInfo2 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter2 = pMana.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true, null);
			fighter2.SetMoveTarget(Vector2.right);
			fighter2.SetIntervalPreservation(true, _player);
			fighter2.Init(false);
			fighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty));
			PlaneInfo planeInfo3 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter3 = pMana.CreateAIPlane(planeInfo3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true, null);
			fighter3.SetMoveTarget(Vector2.left);
			fighter3.SetIntervalPreservation(true, _player);
			fighter3.Init(false);
			fighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty));
			// Passes MoveTargetFinish as the state the difficulty pass applies, which matches the
			// state Direction polls for.
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.MoveTargetFinish);
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount;
			_player.EnableLauncher(false);
			// _playStepFunction stays unset during Step1, so Update does no death or kill checks
			// until Step2.
			StartCoroutine(Direction());
			break;
		}
		case "Step2":
		{
			DuelX.CamControl camControl = DuelX.CamControl.camControl;
			camControl.camMode = CamMode.Normal;
			camControl.SetTarget(_player);
			DuelX.Fighter fighter4 = _playFighterManager.enemys[0];
			fighter4.SetIntervalPreservation(false, null);
			fighter4.EnableLauncher(true);
			_player.state = FighterState.Control;
			_player.EnableLauncher(true);
			_playStepFunction = Step2;
			break;
		}
		}
	}

	private void Update()
	{
		if (_playStepFunction != null)
		{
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
	}

	private IEnumerator Direction()
	{
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		List<DuelX.Fighter> enemys = _playFighterManager.enemys;
		Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
		// Fixes the camera on the first enemy along the normalized (0, 0.5, 1) direction, looking
		// back toward it.
		cam.SetFiexdCam(enemys[0].thisTrans, targetToCamDir, 30f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(2f);
		int finishCount = 0;
		// Polls every half second and recounts from zero on each pass. The loop only exits once
		// every fighter in the list reports MoveTargetFinish.
		while (finishCount != enemys.Count)
		{
			finishCount = 0;
			for (int i = 0; i < enemys.Count; i++)
			{
				if (enemys[i].state == FighterState.MoveTargetFinish)
				{
					finishCount++;
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
		cam.SetFixedTargetMove(targetToCamDir, 10f, 1f);
		yield return new WaitForSeconds(1f);
		for (int j = 0; j < enemys.Count; j++)
		{
			// Combat states are assigned only after the camera move, so no fighter acts before the
			// shot ends.
			enemys[j].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
		}
		StepFinish(2f);
	}

	private void Step2()
	{
		// Each time the live count meets the threshold, it either ends in success at zero or
		// releases the first listed enemy and lowers the threshold to one below the count.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter fighter = _playFighterManager.enemys[0];
				fighter.SetIntervalPreservation(false, null);
				fighter.EnableLauncher(true);
			}
		}
	}
}
