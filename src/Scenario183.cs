/*
 * Runs a 300-second survival fight against a special ship and pairs of AI planes. The player wins
 * when the timer reaches zero and loses if the manager's player is gone. NextPlayStep spawns the
 * ship and the first pair, then starts Direction, which disables the joystick, moves the camera
 * around the ship and back to the player, and only then sets _playStepFunction so that Update
 * begins calling Step1. Step1 counts down the timer, releases the remaining listed enemy after
 * each kill, and spawns a fresh pair whenever all of them are down.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Scenario183 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;
	private int _enemyNextKillCount;

	/// <summary>
	/// Kept so that Direction can aim the camera at the ship and FinishArrange can destroy it.
	/// </summary>
	DuelX.Fighter _specialShip;

	public Scenario183()
	{
	}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;

		// Seconds to survive. Step1 subtracts Time.deltaTime each frame and shows the result
		// through SetTimeLabel.
		_remainTime = 300f;
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);

		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo dialogue = _scenario[_scenarioIndex];
		switch (dialogue._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;

			_player.state = FighterState.Control;

			PlaneManager pm = PlaneManager.instance;
			// The special ship is built from plane kind 127 with the rocket missile bullet kind.
			// Its launcher stays off until the end of Direction.
			PlaneInfo planeInfo = new PlaneInfo(pm.GetPlaneInfo(127));
			DuelX.Fighter enemy1 = pm.CreateAISpecialShip(planeInfo, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y),
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, new string[] { BulletKind.RocketMissile.ToString() });
			enemy1.state = FighterState.Control;
			enemy1.Init();
			enemy1.SetIntervalPreservation(true, _player);
			enemy1.SetTarget(_player);
			enemy1.EnableLauncher(false);
			enemy1.tag = "Enemy";

			_specialShip = enemy1;

			CreateEnemy();

			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

			// Overwrites the value that CreateEnemy just set, after SetLevelOfDifficultyEnemys has
			// run in between.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

			_player.EnableLauncher(true);

			StartCoroutine(Direction());
			break;
		}
	}

	IEnumerator Direction()
	{
		Joystick.joystick.EnableJoystick(false);

		DuelX.CamControl cam = DuelX.CamControl.camControl;

		// Normalizing (0.5, 1, 1), which has length 1.5, gives about (0.33, 0.67, 0.67). The fixed
		// camera is offset from the ship along this direction and rotated to look back along its
		// negation.
		Vector3 targetToCamDir = new Vector3(0.5f, 1f, 1f).normalized;

		List<DuelX.Fighter> enemys = _playFighterManager.enemys;

		// The first listed enemy, which CreateEnemy armed, is disarmed for the camera sequence and
		// rearmed at its end.
		enemys[0].EnableLauncher(false);
		_player.SetMoveTarget(Vector2.zero);

		cam.SetFiexdCam(_specialShip.transform, targetToCamDir, 35f, Quaternion.LookRotation(-targetToCamDir));

		// The waits are 1 s, 1 s, 2 s and 1 s, so Step1 starts about 5 s after NextPlayStep and
		// the ship starts firing 1 s after that.
		yield return new WaitForSeconds(1f);

		cam.SetFixedTargetMove(new Vector3(0.5f, 0.3f, -1f).normalized, 25f, 0.8f);

		yield return new WaitForSeconds(1f);

		cam.SetStopCam(cam._thisTrans.position, _specialShip.transform);

		yield return new WaitForSeconds(2f);

		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;

		yield return new WaitForSeconds(1f);

		_player.EnableLauncher(true);
		_player.state = FighterState.Control;

		enemys[0].EnableLauncher(true);

		// The timer counts down only from here on, so the camera sequence does not use up any of
		// the 300 seconds.
		_playStepFunction = Step1;

		Joystick.joystick.EnableJoystick(true);

		yield return new WaitForSeconds(1f);

		_specialShip.EnableLauncher(true);
	}

	private void Update()
	{
		if (_playStepFunction == null)
			return;

		if(_playFighterManager.player == null)
		{
			base._successResult = false;
			base.SetResultScenario();
			StepFinish(2f);
			return;
		}

		_playStepFunction();
	}

	private void Step1()
	{
		_remainTime -= Time.deltaTime;

		if(_remainTime < 0f)
		{
			_remainTime = 0f;
		}

		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

		// The clamp above snaps any overshoot below zero to exactly 0, so this exact comparison
		// still catches the last frame.
		if(_remainTime == 0f)
		{
			_successResult = true;
			SetResultScenario();

			StepFinish(1f);
			return;
		}

		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// A refill. CreateEnemy also resets _enemyNextKillCount, so the kill check
				// continues against the new pair.
				CreateEnemy();
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				DuelX.Fighter enePlane = _playFighterManager.enemys[0];
				enePlane.state = FighterState.Control;
				enePlane.SetIntervalPreservation(false);
				enePlane.EnableLauncher(true);
				enePlane._isPlayDataCalculator = true;
			}
		}
	}

	public override void FinishArrange()
	{
		// Requires NextPlayStep's "Step1" case to have run first, because _specialShip is null
		// until then.
		Destroy(_specialShip.gameObject);

		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}

	void CreateEnemy()
	{
		PlaneManager pm = PlaneManager.instance;
		PlaneInfo planeInfo1 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		// x is 25 or -25 and y is plus or minus Content.CenterSquare.y. The first plane is armed
		// and in Control. The second starts in NonControl, disarmed and held by
		// SetIntervalPreservation until Step1 releases it.
		DuelX.Fighter enemy1 = pm.CreateAIPlane(planeInfo1, new Vector3((Random.Range(0, 2) == 1 ? 25f : -25f), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y),
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
		enemy1.state = FighterState.Control;
		enemy1.Init();
		enemy1.EnableLauncher(true);
		_playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty));
		enemy1._isPlayDataCalculator = true;

		PlaneInfo planeInfo2 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		DuelX.Fighter enemy2 = pm.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) == 1 ? 25f : -25f), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y),
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
		enemy2.state = FighterState.NonControl;
		enemy2.Init();
		enemy2.EnableLauncher(false);
		enemy2.SetIntervalPreservation(true, _player);
		_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty));
		enemy2._isPlayDataCalculator = true;

		// With two live planes this gives 1, so the first kill releases the second plane.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
	}
}
