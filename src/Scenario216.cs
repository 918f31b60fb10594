/*
 * Runs a two-wave fight. When the "Step1" dialogue entry is reached, NextPlayStep spawns four AI
 * fighters near the player and sets Step1 as the handler that Update calls. Failure is reported as
 * soon as the manager's player is null. Only the lead enemy attacks at first; the rest keep
 * interval preservation against the player until a kill, seen as lifeEnemyCount falling to the
 * threshold, releases the enemy at index 0. A cleared first wave leads to a five-plane second wave
 * under Step2, and clearing it is the success.
 */
using UnityEngine;
using DuelX;

public class Scenario216 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private DuelX.Fighter		_player;

	/// <summary>
	/// Set one below the live-enemy count, so any drop marks a kill and triggers the next
	/// activation.
	/// </summary>
	private int					_enemyNextKillCount;

	public Scenario216()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager	= PlayFighterManager.instance;
		_player				= _playFighterManager.player;

		//	ジョイスティック操作可能
		Joystick.joystick.SetJoysticCondition (true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		// The current dialogue entry's _dialogue string picks the action, and only "Step1" has
		// one; other entries just close the dialogue.
		DialogueInfo info = _scenario[_scenarioIndex];
		switch (info._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;

			PlaneManager planeManager = PlaneManager.instance;

			// The signs of x and y are picked on their own from CenterSquare by Random.Range(0,
			// 2), which yields 0 or 1. z is set ahead of or behind the player by
			// GetPlaneGapDistance.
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
			// Lead enemy: its launcher is on and it has no interval preservation, so it attacks
			// right away.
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
			// The second to fourth enemies wait with launchers off, holding interval preservation
			// against the player.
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

			// Difficulty is set once all four enemies are registered.
			SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);

			// With exactly these four enemies the threshold is 3, and the first kill sets it to 2.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher (true);
			_playStepFunction = new EventCall (Step1);
			break;
		}
	}

	private void Update()
	{
		// Stays idle until a handler is installed; setting it to null halts the checks.
		if (_playStepFunction == null) return;

		//	プレイヤー撃墜されたらそこで終了
		if (_playFighterManager.player == null)
		{
			// A lost player means failure after a 2-second StepFinish, and it is checked before
			// any step logic runs in that call.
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
				// The handler is cleared while the new wave is spawned and becomes Step2 at the
				// end of the block.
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

				// The count was 0 before spawning, so five new enemies give Step2 a threshold of
				// 4.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = new EventCall (Step2);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// The enemy released is whatever sits at index 0 of the manager's enemys list when
				// this runs.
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
				// Clearing the second wave is the only path to success here.
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				Fighter enemy01 = _playFighterManager.enemys[0];
				enemy01.SetIntervalPreservation(false, null);
				enemy01.EnableLauncher(true);
				enemy01._isPlayDataCalculator = true;
			}
		}
	}
}
