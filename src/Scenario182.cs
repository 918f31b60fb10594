/*
 * Runs a two-wave fight that the player wins by downing every enemy and loses once the manager no
 * longer holds a player. On the "Step1" dialogue, NextPlayStep spawns four AI planes, arms only
 * the first, and points the per-frame Update at Step1. Each time the live enemy count drops to
 * _enemyNextKillCount, the current step arms the first listed enemy and lowers the threshold. When
 * the first wave is empty, Step1 spawns a three-plane second wave and hands over to Step2, which
 * reports success once that wave is empty as well.
 */
using UnityEngine;

public class Scenario182 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;
	/// <summary>
	/// Threshold for the live enemy count. After every spawn or release it is reset to the count
	/// minus one, so the next kill reaches it.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario182()
	{
	}

	/// <summary>
	/// Only switches the game state, caches the manager and its player, and sets the joystick. No
	/// enemies exist until NextPlayStep, and both NextPlayStep and Update depend on the references
	/// cached here.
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

		// Only a dialogue named "Step1" does anything. Any other name falls through the switch and
		// leaves _playStepFunction unchanged.
		DialogueInfo dialogue = _scenario[_scenarioIndex];
		switch (dialogue._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;

			_player.state = FighterState.Control;

			PlaneManager pm = PlaneManager.instance;
			PlaneInfo planeInfo = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			// Random.Range(0, 2) returns 0 or 1, so each axis picks a sign independently. The
			// plane starts at one of the four corners of Content.CenterSquare, at a depth offset
			// from the player's z.
			DuelX.Fighter enemy1 = pm.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
			enemy1.state = FighterState.Control;
			enemy1.Init();
			enemy1.EnableLauncher(true);
			_playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty));

			PlaneInfo planeInfo1 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter enemy2 = pm.CreateAIPlane(planeInfo1, new Vector3((Random.Range(0, 2) == 1 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 1 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			enemy2.state = FighterState.Control;
			// Enemies 2 to 4 start with their launchers off and SetIntervalPreservation set
			// against the player. The step methods later clear this and arm them one at a time.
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

			// With four enemies alive this gives 3, so the first kill trips Step1's release.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

			_player.EnableLauncher(true);

			// Update does nothing until this assignment, because it returns while
			// _playStepFunction is null.
			_playStepFunction = Step1;
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
			return;

		// This runs before the step, so losing the player ends the scenario as a failure even in a
		// frame where a wave would also have been cleared.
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
		// Less-or-equal: if two enemies die in one frame the count may skip past the target, and
		// the release still happens.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_playStepFunction = null;

				PlaneManager pm = PlaneManager.instance;
				PlaneInfo planeInfo = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
				// The second wave uses a fixed y of 25 or -25 in place of Content.CenterSquare.y.
				// The x value still comes from the square's corners.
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

				// Three new enemies give 2, which sets up the same release rule for Step2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				_playStepFunction = Step2;
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// Releases whichever enemy is at index 0 of the manager's list: it turns off
				// SetIntervalPreservation, arms the launcher and sets _isPlayDataCalculator.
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
				// Reached only when the second wave's live count hits 0, which counts as a win.
				base._successResult = true;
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
