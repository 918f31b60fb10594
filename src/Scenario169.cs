/*
 * Runs a two-wave fight against AI planes that ends with _successResult true once the second wave
 * is gone, or false if the player is lost. When the dialogue reaches "Step1", NextPlayStep spawns
 * four planes ahead of the player, arms only the first and makes the rest hold their interval from
 * the player, then installs Step1 as the delegate Update calls each frame. Step1 and Step2 share
 * _enemyNextKillCount, a threshold reset to one below the living count. Each time the count falls
 * to it, the first listed plane is freed and armed. Step1, on reaching zero, spawns a three-plane
 * second wave and hands over to Step2.
 */
using UnityEngine;

/// <summary>
/// 多1機 NormalMA
/// </summary>
public class Scenario169 : Scenario
{
	/// <summary>
	/// PlayFighterManagerのシングルトンキャッシュ
	/// </summary>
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
	/// シナリオが始まった時の処置
	/// </summary>
	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		// _player is cached once and supplies the spawn depth and the interval target, while
		// Update tests the manager's player field to detect a loss.
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true,false, true);
	}

	/// <summary>
	/// 次の処理へ送る
	/// </summary>
	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue(); //ダイアログを閉じる

		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];

		switch (dialogueInfo._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager instance = PlaneManager.instance;
			PlaneInfo planeInfo1 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter normalEnemy;
			// Separate Random.Range(0, 2) flips (0 or 1) pick the signs of x and y, so the plane
			// lands on one of the four corners (±CenterSquare.x, ±CenterSquare.y). Its z is the
			// player's z plus GetPlaneGapDistance(1), and the later planes use ranks 2, 2 and 3.
			normalEnemy = instance.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
			normalEnemy.state = FighterState.Control;
			normalEnemy.Init();
			// Only this first plane starts armed and free; the other three stay unarmed and keep
			// their interval from the player until Step1 releases them.
			normalEnemy.EnableLauncher(true);
			_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
			PlaneInfo planeInfo2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			normalEnemy = instance.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			normalEnemy.state = FighterState.Control;
			normalEnemy.SetIntervalPreservation(true, _player);
			normalEnemy.Init();
			normalEnemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
			PlaneInfo planeInfo3 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			normalEnemy = instance.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			normalEnemy.state = FighterState.Control;
			normalEnemy.SetIntervalPreservation(true, _player);
			normalEnemy.Init();
			normalEnemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
			PlaneInfo planeInfo4 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			normalEnemy = instance.CreateAIPlane(planeInfo4, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
			normalEnemy.state = FighterState.Control;
			normalEnemy.SetIntervalPreservation(true, _player);
			normalEnemy.Init();
			normalEnemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
			// The threshold is read after SetLevelOfDifficultyEnemys, so it uses whatever living
			// count that call leaves. With just the four planes it is 3, and the first kill drops
			// lifeEnemyCount to 3, which fires Step1's release branch.
			SetLevelOfDifficultyEnemys(_playFighterManager);
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			// Until this delegate is set, Update returns early, so neither the steps nor the
			// player-loss check run before the dialogue reaches "Step1".
			_playStepFunction = new EventCall(Step1);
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
		else
		{
			_playStepFunction();
		}
	}

	/// <summary>
	/// STEP1
	/// 機体の暴発
	/// </summary>
	private void Step1()
	{
		// Acts once the living count falls to or below the threshold.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// Zero living planes ends the first wave: the next three spawn with x fixed at ±25
			// instead of ±CenterSquare.x, keeping the random y sign and depth ranks 1, 2 and 2.
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_playStepFunction = null;
				PlaneManager instance = PlaneManager.instance;
				PlaneInfo planeInfo1 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter normalEnemy;
				normalEnemy = instance.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) != 0 ? 25f : -25f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
				normalEnemy.state = FighterState.Control;
				normalEnemy.Init();
				normalEnemy.EnableLauncher(true);
				// _isPlayDataCalculator is set on each plane this file arms in Step1 and Step2,
				// but not on the armed first plane of the opening wave.
				normalEnemy._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
				PlaneInfo planeInfo2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
				normalEnemy = instance.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) != 0 ? 25f : -25f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				normalEnemy.state = FighterState.Control;
				normalEnemy.SetIntervalPreservation(true, _player);
				normalEnemy.Init();
				normalEnemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
				PlaneInfo planeInfo3 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
				normalEnemy = instance.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) != 0 ? 25f : -25f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				normalEnemy.state = FighterState.Control;
				normalEnemy.SetIntervalPreservation(true, _player);
				normalEnemy.Init();
				normalEnemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
				// Three new planes make the threshold 2, and Step2 runs from the next Update.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = new EventCall(Step2);
			}
			else
			{
				// Resets the threshold from the living count and releases the first enemy.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// Whichever plane is first in the manager's list is freed from its interval hold
				// and armed.
				DuelX.Fighter normalEnemy = _playFighterManager.enemys[0];
				normalEnemy.SetIntervalPreservation(false, null);
				normalEnemy.EnableLauncher(true);
				normalEnemy._isPlayDataCalculator = true;
			}
		}
	}

	/// <summary>
	/// STEP2
	/// 機体の全滅
	/// </summary>
	private void Step2()
	{
		// Trace with three alive and threshold 2: the first kill frees a plane and sets 1, the
		// second sets 0, and the third reaches zero and ends with success.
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
				DuelX.Fighter normalEnemy = _playFighterManager.enemys[0];
				normalEnemy.SetIntervalPreservation(false, null);
				normalEnemy.EnableLauncher(true);
				normalEnemy._isPlayDataCalculator = true;
			}
		}
	}
}
