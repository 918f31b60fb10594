/*
 * Stages a scripted opening, then a fight against three guard planes and a special ship, ending
 * with _successResult true once all are down or false if the player is lost. NextPlayStep spawns
 * the four enemies unarmed, sends each toward a move target and starts the Direction coroutine.
 * Direction holds the player and films the enemies until all four report MoveTargetFinish. It then
 * returns control and arms the player and the first enemy. Step1, run each frame through Update,
 * frees the first listed enemy whenever the living count falls to _enemyNextKillCount.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// MA COM(Guard)4機 Tutorial Special
/// 機体の全滅
/// </summary>
public class Scenario17 : Scenario
{
	private PlayFighterManager _playFighterManager;

	/// <summary>
	/// Fighterのキャッシュ
	/// </summary>
	private DuelX.Fighter _player;

	/// <summary>
	/// 迄に追加する敵の数
	/// </summary>
	private int _enemyNextKillCount;

	/// <summary>
	/// 特殊船
	/// </summary>
	private DuelX.Fighter _specialShip;

	/// <summary>
	/// シナリオが始まった時の処置
	/// </summary>
	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(true, true,true, true);
		_player = _playFighterManager.player;
	}

	/// <summary>
	/// ダイアログの次へ進む合図が送られた時に呼ばれる
	/// </summary>
	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue(); //ダイアログを閉じる

		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];

		switch (dialogueInfo._dialogue)
		{
		case "Step1":
			_player.EnableLauncher(false);
			PlaneManager instance = PlaneManager.instance;
			PlaneInfo planeInfo1 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// The rank-2 guard starts at the origin and targets Vector2.zero. The two rank-3
			// guards start at (-25, 20) and (25, 20) and head for (-11, 0) and (11, 0).
			DuelX.AIFighter aiFighter1 = instance.CreateAIPlane(planeInfo1, new Vector3(0.0f, 0.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			aiFighter1.SetMoveTarget(Vector2.zero);
			aiFighter1.Init();
			aiFighter1.EnableLauncher(false);
			_playFighterManager.AddEnemy(aiFighter1, new FighterPlayInfo(aiFighter1, TextLanguage.GetText("GuardingPlane"), 0));
			PlaneInfo planeInfo2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.AIFighter aiFighter2 = instance.CreateAIPlane(planeInfo2, new Vector3(-25f, 20f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
			aiFighter2.SetMoveTarget(Vector2.left * 11f);
			aiFighter2.SetIntervalPreservation(true, _player);
			aiFighter2.Init();
			aiFighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(aiFighter2, new FighterPlayInfo(aiFighter2, TextLanguage.GetText("GuardingPlane"), 0));
			PlaneInfo planeInfo3 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.AIFighter aiFighter3 = instance.CreateAIPlane(planeInfo3, new Vector3(25f, 20f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
			aiFighter3.SetMoveTarget(Vector2.right * 11f);
			aiFighter3.SetIntervalPreservation(true, _player);
			aiFighter3.Init();
			aiFighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(aiFighter3, new FighterPlayInfo(aiFighter3, TextLanguage.GetText("GuardingPlane"), 0));
			PlaneInfo planeInfo4 = new PlaneInfo(instance.GetPlaneInfo(123));
			DuelX.AIFighter specialShip = instance.CreateAISpecialShip(planeInfo4, new Vector3(0.0f, 0.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
			specialShip.verticalMaxDistance = 70f;
			specialShip.horizontalMaxDistance = 100f;
			// Starting the ship in MoveTargetFinish means it already counts toward the four that
			// Direction waits for.
			specialShip.state = FighterState.MoveTargetFinish;
			specialShip.SetIntervalPreservation(true, _player);
			specialShip.Init();
			specialShip.EnableLauncher(false);
			_specialShip = specialShip;
			_playFighterManager.AddEnemy(specialShip, new FighterPlayInfo(specialShip, string.Empty, 0));
			// Step1 is installed before the cutscene, so Update already runs it while Direction
			// plays, and Direction installs it again at its end.
			_playStepFunction = new EventCall(Step1);
			SetLevelOfDifficultyEnemys(_playFighterManager);
			// This threshold uses enemys.Count after SetLevelOfDifficultyEnemys rather than
			// lifeEnemyCount; with only the four planes added here it is 3.
			_enemyNextKillCount = _playFighterManager.enemys.Count - 1;
			StartCoroutine(Direction());
			break;
		}
	}

	/// <summary>
	/// 毎フレームの処理
	/// </summary>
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
		else // プレイヤーは健在
		{
			_playStepFunction();
		}
	}

	private IEnumerator Direction()
	{
		_player.state = FighterState.NonControl;
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		var enemys = _playFighterManager.enemys;
		Vector3 toCamDir = new Vector3(0f, 0.6f, 1f);
		// The camera is fixed on the fourth enemy in the list, offset along (0, 0.6, 1) and
		// rotated to look back along that direction.
		cam.SetFiexdCam(enemys[3].transform, toCamDir, 30f, Quaternion.LookRotation(-toCamDir));
		int count = 0;
		// Polls once a second until exactly four enemies report MoveTargetFinish; the count
		// restarts at zero on each pass, so it reflects one snapshot.
		while (count != 4)
		{
			count = 0;
			for (int i = 0; i < enemys.Count; i++)
			{
				if (enemys[i].state == FighterState.MoveTargetFinish)
				{
					count++;
				}
			}
			yield return new WaitForSeconds(1f);
		}
		enemys[0]._breakbutton = 1f;
		enemys[1]._breakbutton = 1f;
		enemys[3]._boostbutton = 1f;
		// One state, picked by MissionLevelSystem among NonControl, NoControlAttack and Control,
		// is given to all four enemies at once.
		var state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
		enemys[0].state = state;
		enemys[1].state = state;
		enemys[2].state = state;
		enemys[3].state = state;
		yield return new WaitForSeconds(1f);
		// The camera stops 50 units along world forward from where it is and keeps watching the
		// fourth enemy; four more seconds pass before the player regains control.
		cam.SetStopCam(cam._thisTrans.position + Vector3.forward * 50f, enemys[3].thisTrans);
		yield return new WaitForSeconds(4f);
		_player.state = FighterState.Control;
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		// Only the player and the first listed enemy get launchers here; the others stay unarmed
		// until Step1 frees them.
		_player.EnableLauncher(true);
		enemys[0].EnableLauncher(true);
		_playStepFunction = new EventCall(Step1);
		_specialShip.SetMoveTarget(Vector3.right * 5f);
	}

	/// <summary>
	/// STEP1
	/// </summary>
	private void Step1()
	{
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// No enemy is left alive, the special ship included.
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter normalEnemy = _playFighterManager.enemys[0];
				normalEnemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
				normalEnemy.SetIntervalPreservation(false, null);
				// When a single enemy remains, it is given a state and freed from the hold, but
				// its launcher stays off.
				if (_playFighterManager.lifeEnemyCount != 1)
				{
					normalEnemy.EnableLauncher(true);
				}
			}
		}
	}
}
