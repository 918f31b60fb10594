/*
 * Runs a two-wave dogfight. NextPlayStep reacts to the "Step1" dialogue entry by spawning four AI
 * fighters around the player and installing Step1 as the step handler. Update calls that handler
 * until the player is gone, which is a failure, or until the handler is cleared. At first only the
 * first enemy fires; the others keep interval preservation against the player with their launchers
 * off. Each drop in the manager's lifeEnemyCount releases the enemy at index 0 of the enemy list.
 * An emptied first wave is replaced by five planes handled by Step2, and emptying that wave is the
 * success.
 */
using UnityEngine;
using DuelX;

public class Scenario214 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private DuelX.Fighter		_player;

	/// <summary>
	/// Kill threshold, set to lifeEnemyCount minus one each time it is updated; a step handler acts
	/// once the count falls to or below it.
	/// </summary>
	private int					_enemyNextKillCount;

	public Scenario214()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager	= PlayFighterManager.instance;
		_player				= _playFighterManager.player;

		Joystick.joystick.SetJoysticCondition (true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		// The current entry's _dialogue string picks the action; only "Step1" does anything, and
		// any other entry just closes the dialogue.
		DialogueInfo info = _scenario[_scenarioIndex];
		switch (info._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;

			PlaneManager planeManager = PlaneManager.instance;

			// x and y each take the positive or negative CenterSquare component on their own,
			// because the int Random.Range(0, 2) returns 0 or 1; z is the player's current z plus
			// GetPlaneGapDistance(1).
			PlaneInfo enemy1Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter	enemy1 = planeManager.CreateAIPlane
			(
				enemy1Info,
				
				new Vector3
				(
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)
				)
			);
			// Only this enemy starts with its launcher on and no interval preservation, so it is
			// the one that engages first.
			enemy1.state = FighterState.Control;
			enemy1.Init (false);
			enemy1.EnableLauncher (true);
			_playFighterManager.AddEnemy (enemy1, new FighterPlayInfo (enemy1));

			PlaneInfo enemy2Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter	enemy2 = planeManager.CreateAIPlane
			(
				enemy2Info,
				
				new Vector3
				(
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)
				)
			);
			enemy2.state = FighterState.Control;
			// Held enemies keep interval preservation against the player and stay silent until a
			// kill releases them in Step1 or Step2.
			enemy2.SetIntervalPreservation (true, _player);
			enemy2.Init (false);
			enemy2.EnableLauncher (false);
			_playFighterManager.AddEnemy (enemy2, new FighterPlayInfo (enemy2));

			PlaneInfo enemy3Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter	enemy3 = planeManager.CreateAIPlane
			(
				enemy3Info,
				
				new Vector3
				(
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)
				)
			);
			enemy3.state = FighterState.Control;
			enemy3.SetIntervalPreservation (true, _player);
			enemy3.Init (false);
			enemy3.EnableLauncher (false);
			_playFighterManager.AddEnemy (enemy3, new FighterPlayInfo (enemy3));

			PlaneInfo enemy4Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			// This enemy uses gap argument -1, while the second and third share argument 2.
			Fighter	enemy4 = planeManager.CreateAIPlane
			(
				enemy4Info,
				
				new Vector3
				(
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
					(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)
				)
			);
			enemy4.state = FighterState.Control;
			enemy4.SetIntervalPreservation (true, _player);
			enemy4.Init (false);
			enemy4.EnableLauncher (false);
			_playFighterManager.AddEnemy (enemy4, new FighterPlayInfo (enemy4));

			// Difficulty is applied after all four enemies are registered, so it covers the whole
			// first wave.
			SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);

			// If the manager holds just these four, the count is 4 and the threshold 3, so the
			// first kill trips Step1.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher (true);
			_playStepFunction = new EventCall (Step1);
			break;
		}
	}

	private void Update()
	{
		// Nothing runs until NextPlayStep installs a handler, and a null handler stops all step
		// logic.
		if (_playStepFunction == null) return;

		//	プレイヤー撃墜されたらそこで終了
		if (_playFighterManager.player == null)
		{
			// A null player ends the mission as a failure with a 2-second StepFinish, and it is
			// checked before the handler so no step logic follows it in that call.
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}

		_playStepFunction();
	}

	private void Step1()
	{
		//	敵のlifeEnemyCountを確認して一つ減っていたら、次の敵を生成する
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// The handler stays null while the second wave is built and is set to Step2 at the
				// end of this block.
				_playStepFunction = null;

				PlaneManager planeManager = PlaneManager.instance;

				PlaneInfo enemy1Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				Fighter	enemy1 = planeManager.CreateAIPlane
				(
					enemy1Info,
					
					new Vector3
					(
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
						(Random.Range (0, 2) != 0 ? 25 : -25),
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)
					)
				);
				enemy1.state = FighterState.Control;
				enemy1.Init (false);
				enemy1.EnableLauncher (true);
				// In the second wave the leading enemy gets _isPlayDataCalculator up front, the
				// same flag a released enemy gets in the else branch.
				enemy1._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy (enemy1, new FighterPlayInfo (enemy1));

				PlaneInfo enemy2Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				Fighter	enemy2 = planeManager.CreateAIPlane
				(
					enemy2Info,
					
					new Vector3
					(
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
						(Random.Range (0, 2) != 0 ? 25 : -25),
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)
					)
				);
				enemy2.state = FighterState.Control;
				enemy2.SetIntervalPreservation (true, _player);
				enemy2.Init (false);
				enemy2.EnableLauncher (false);
				_playFighterManager.AddEnemy (enemy2, new FighterPlayInfo (enemy2));

				PlaneInfo enemy3Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				Fighter	enemy3 = planeManager.CreateAIPlane
				(
					enemy3Info,
					
					new Vector3
					(
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
						(Random.Range (0, 2) != 0 ? 25 : -25),
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)
					)
				);
				enemy3.state = FighterState.Control;
				enemy3.SetIntervalPreservation (true, _player);
				enemy3.Init (false);
				enemy3.EnableLauncher (false);
				_playFighterManager.AddEnemy (enemy3, new FighterPlayInfo (enemy3));

				PlaneInfo enemy4Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				Fighter	enemy4 = planeManager.CreateAIPlane
				(
					enemy4Info,
					
					new Vector3
					(
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)
					)
				);
				enemy4.state = FighterState.Control;
				enemy4.SetIntervalPreservation (true, _player);
				enemy4.Init (false);
				enemy4.EnableLauncher (false);
				_playFighterManager.AddEnemy (enemy4, new FighterPlayInfo (enemy4));

				PlaneInfo enemy5Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				Fighter	enemy5 = planeManager.CreateAIPlane
				(
					enemy5Info,
					
					new Vector3
					(
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x),
						(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (3)
					)
				);
				enemy5.state = FighterState.Control;
				enemy5.SetIntervalPreservation (true, _player);
				enemy5.Init (false);
				enemy5.EnableLauncher (false);
				_playFighterManager.AddEnemy (enemy5, new FighterPlayInfo (enemy5));

				// Starting from a count of 0, five new enemies give a threshold of 4 for Step2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = new EventCall (Step2);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// The enemy released is whatever the manager's enemys list holds at index 0 at
				// this moment.
				Fighter enemy01 = _playFighterManager.enemys[0];
				enemy01.SetIntervalPreservation(false, null);
				enemy01.EnableLauncher(true);
				enemy01._isPlayDataCalculator = true;
			}
		}
	}

	private void Step2()
	{
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// Emptying the second wave is the only way this scenario sets success.
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// Same release as in Step1: the enemy at index 0 loses interval preservation and
				// gets its launcher on.
				Fighter enemy01 = _playFighterManager.enemys[0];
				enemy01.SetIntervalPreservation(false, null);
				enemy01.EnableLauncher(true);
				enemy01._isPlayDataCalculator = true;
			}
		}
	}
}
