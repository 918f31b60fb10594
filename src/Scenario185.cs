/*
 * Runs a two-wave fight that the player wins by downing every enemy and loses once the manager has
 * no player. On the "Step1" dialogue, NextPlayStep spawns four AI planes with only the first one
 * armed and hands Update the Step1 delegate. Each step compares the live enemy count with
 * _enemyNextKillCount. After a kill it arms the first listed enemy and lowers the threshold. When
 * the first wave is empty, Step1 spawns three more planes and moves on to Step2, and Step2 reports
 * success when those are gone.
 */
using UnityEngine;

public class Scenario185 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;
	/// <summary>
	/// Reset to the live count minus one after each spawn or release. It is shared by Step1 and
	/// Step2.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario185()
	{

	}

	/// <summary>
	/// Caches the manager and player that NextPlayStep and Update use later. No enemies are created
	/// here.
	/// </summary>
	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;

		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo dialogue = _scenario[_scenarioIndex];
		// Only the "Step1" dialogue name is handled. Other names leave _playStepFunction
		// unchanged.
		switch (dialogue._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;

			_player.state = FighterState.Control;

			PlaneManager pm = PlaneManager.instance;

			PlaneInfo planeInfo = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			// Each Random.Range(0, 2) call returns 0 or 1, choosing the sign of x and of y on its
			// own, so the spawn point is one of the four Content.CenterSquare corners. Depth is
			// the player's z plus a gap taken from Calculator.
			DuelX.Fighter enemy1 = pm.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
			enemy1.state = FighterState.Control;
			enemy1.Init();
			enemy1.EnableLauncher(true);
			_playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty));

			PlaneInfo planeInfo1 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter enemy2 = pm.CreateAIPlane(planeInfo1, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			enemy2.state = FighterState.Control;
			// Enemies 2 to 4 spawn disarmed and held by SetIntervalPreservation against the player
			// until a step releases them.
			enemy2.SetIntervalPreservation(true, _player);
			enemy2.Init();
			enemy2.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty));

			PlaneInfo planeInfo2 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter enemy3 = pm.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			enemy3.state = FighterState.Control;
			enemy3.SetIntervalPreservation(true, _player);
			enemy3.Init();
			enemy3.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty));

			PlaneInfo planeInfo3 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter enemy4 = pm.CreateAIPlane(planeInfo3, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
			enemy4.state = FighterState.Control;
			enemy4.SetIntervalPreservation(true, _player);
			enemy4.Init();
			enemy4.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, string.Empty));

			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

			// Four live gives 3; a kill that lowers the count to this value or below releases the next enemy.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

			_player.EnableLauncher(true);

			// Until this point Update returns early, because _playStepFunction is still null.
			_playStepFunction = Step1;
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
			return;

		// Checked before the step runs, so a lost player ends the scenario as a failure in that
		// frame.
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
		// Uses less-or-equal: if two enemies die in one frame, the count can drop below the
		// threshold and the release still fires.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_playStepFunction = null;

				PlaneManager pm = PlaneManager.instance;
				PlaneInfo planeInfo = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
				// The second wave's y is fixed at 25 or -25 rather than taken from
				// Content.CenterSquare.y.
				DuelX.Fighter enemy1 = pm.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? 25f : -25f),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
				enemy1.state = FighterState.Control;
				enemy1.Init();
				enemy1.EnableLauncher(true);
				enemy1._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty));

				PlaneInfo planeInfo1 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter enemy2 = pm.CreateAIPlane(planeInfo1, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? 25f : -25f),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				enemy2.state = FighterState.Control;
				enemy2.SetIntervalPreservation(true, _player);
				enemy2.Init();
				enemy2.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty));

				PlaneInfo planeInfo2 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter enemy3 = pm.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? 25f : -25f),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				enemy3.state = FighterState.Control;
				enemy3.SetIntervalPreservation(true, _player);
				enemy3.Init();
				enemy3.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty));

				// Three new planes give 2, so Step2 starts with the same one-kill release rule.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				_playStepFunction = Step2;
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// The enemy at index 0 of the manager's list is released: SetIntervalPreservation
				// is cleared, its launcher is armed and _isPlayDataCalculator is set.
				DuelX.Fighter enePlane = _playFighterManager.enemys[0];
				enePlane.SetIntervalPreservation(false);
				enePlane.EnableLauncher(true);
				enePlane._isPlayDataCalculator = true;
			}
		}
	}

	private void Step2()
	{
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// Reached when the second wave's live count reaches 0, which is the win condition.
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				DuelX.Fighter enePlane = _playFighterManager.enemys[0];
				enePlane.SetIntervalPreservation(false);
				enePlane.EnableLauncher(true);
				enePlane._isPlayDataCalculator = true;
			}
		}
	}
}
