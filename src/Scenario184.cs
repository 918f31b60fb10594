/*
 * Runs a 300-second survival fight against a special ship that carries two bullet kinds, plus AI
 * planes that are refilled in pairs. The player wins when the timer reaches zero and loses when
 * the manager's player is gone. NextPlayStep spawns the ship and the first pair and starts
 * Direction, a camera sequence that blocks the joystick and then points Update at Step1. Step1
 * counts down, releases the next enemy after each kill and refills the pair when all are down.
 * With 60 seconds left it arms every listed enemy, changes the joystick setup and switches to
 * Step2, which only runs out the clock.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Scenario184 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;
    /// <summary>
    /// Live enemy count at or below which Step1 releases the next enemy. It is reset to the count
    /// minus one after each spawn or release.
    /// </summary>
    int _enemyNextKillCount;

    DuelX.Fighter _specialShip;

	public Scenario184()
	{
	}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;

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
			PlaneInfo planeInfo = new PlaneInfo(pm.GetPlaneInfo(127));
			// The special ship is given both the rocket missile and the laser cannon bullet kinds.
			DuelX.Fighter enemy1 = pm.CreateAISpecialShip(planeInfo, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y),
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, new string[] { BulletKind.RocketMissile.ToString(), BulletKind.LaserCannonBullet.ToString() });
			enemy1.state = FighterState.Control;
			enemy1.Init();
			enemy1.SetIntervalPreservation(true, _player);
			enemy1.SetTarget(_player);
			// The ship's launcher is on from the moment it spawns. Direction disarms only
			// enemys[0] and never touches the ship's launcher.
			enemy1.EnableLauncher(true);
			enemy1.tag = "Enemy";

			_specialShip = enemy1;

			CreateEnemy();

			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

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

		// Normalizing (0.5, 1, 1), which has length 1.5, gives about (0.33, 0.67, 0.67). This is
		// the offset direction from the ship to the fixed camera.
		Vector3 targetToCamDir = new Vector3(0.5f, 1f, 1f).normalized;

		List<DuelX.Fighter> enemys = _playFighterManager.enemys;

		enemys[0].EnableLauncher(false);
		_player.SetMoveTarget(Vector2.zero);

		cam.SetFiexdCam(_specialShip.transform, targetToCamDir, 35f, Quaternion.LookRotation(-targetToCamDir));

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

		// Step1, and with it the countdown, starts only after waits totalling 5 s, so the camera
		// sequence uses none of the 300 seconds.
		_playStepFunction = Step1;

		Joystick.joystick.EnableJoystick(true);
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

		if (_remainTime < 0f)
		{
			_remainTime = 0f;
		}

		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

		if (_remainTime == 0f)
		{
			_successResult = true;
			SetResultScenario();

			StepFinish(1f);
			return;
		}

		// The release check runs before the 60-second check, so a kill made on the switching frame
		// is still handled.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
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

		// Fires on the first frame with 60 or fewer seconds left. It sets every listed enemy to
		// Continue, arms it and clears SetIntervalPreservation in one pass. Step2 neither releases
		// nor refills enemies, so kills after this point are not replaced.
		if (_remainTime <= 60f)
		{
			List<DuelX.Fighter> enemys = _playFighterManager.enemys;
			if (enemys.Count > 0)
			{
				for (int i = 0; i < enemys.Count; i++)
				{
					enemys[i].EnableLauncher(true);
					enemys[i].state = FighterState.Continue;
					enemys[i].SetIntervalPreservation(false);
				}
			}

			// Changes the joystick setup for the final phase: the first two flags go from true to
			// false.
			Joystick.joystick.SetJoysticCondition(false, false, true, true);

			_playStepFunction = Step2;
			return;
		}
	}

	/// <summary>
	/// Only the timer is left. The scenario ends here at zero, or through the player check in
	/// Update.
	/// </summary>
	private void Step2()
	{
		_remainTime -= Time.deltaTime;

		if (_remainTime < 0f)
		{
			_remainTime = 0f;
		}

		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

		if (_remainTime == 0f)
		{
			_successResult = true;
			SetResultScenario();

			StepFinish(1f);
			return;
		}
	}

	public override void FinishArrange()
	{
		// Requires the "Step1" case of NextPlayStep to have set _specialShip, which is null until
		// then.
		Destroy(_specialShip.gameObject);

		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}

	void CreateEnemy()
	{
		PlaneManager pm = PlaneManager.instance;
		PlaneInfo planeInfo1 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		// x is 25 or -25 and y is plus or minus Content.CenterSquare.y, each sign chosen by its
		// own Random.Range(0, 2).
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
		// The second plane waits in NonControl, disarmed and held by SetIntervalPreservation,
		// until a kill makes Step1 release it.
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
