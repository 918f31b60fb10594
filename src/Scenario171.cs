/*
 * Runs a fight around a special ship that spawns first, followed by single AI planes fed in one at
 * a time, ending with _successResult true once every enemy is down or false if the player is lost.
 * NextPlayStep spawns the ship unarmed and holding its interval from the player, then starts
 * Direction, a camera intro that locks the joystick and installs Step1 only at its end. Step1
 * spawns a new plane each time the living count falls back to the ship alone, five in all via
 * _killCount. It then frees what remains and hands over to Step2, which fires a missile from the
 * ship every three seconds and releases enemies as the count drops.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 多数出すやつ
/// Arenaのチュートリアル4
/// </summary>
public class Scenario171 : Scenario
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
    /// 機体を撃墜する数
    /// </summary>
	private int _killCount = 5;

	/// <summary>
	/// 特殊船
	/// </summary>
	private DuelX.Fighter _specialShip;

	/// <summary>
	/// 攻撃する間隔
	/// </summary>
	private float _attackTime = 3f;

    /// <summary>
    /// シナリオが始まった時の処置
    /// </summary>
    public override void ScenarioStart()
    {
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true,false, true);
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
			    DuelX.CamControl.camControl.camMode = CamMode.Normal;
			    _player.state = FighterState.Control;
			    PlaneManager instance = PlaneManager.instance;
				// The ship uses plane kind 128 and is placed at a random corner of ±CenterSquare
				// at rank 2. It starts NonControl, targeting the player with its launcher off.
				PlaneInfo planeInfo1 = new PlaneInfo(instance.GetPlaneInfo(128));
				DuelX.Fighter normalEnemy;
				normalEnemy = instance.CreateAISpecialShip(planeInfo1, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				normalEnemy.state = FighterState.NonControl;
				normalEnemy.Init();
				normalEnemy.SetIntervalPreservation(true, _player);
				normalEnemy.SetTarget(_player);
				normalEnemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
				_specialShip = normalEnemy;
				// With only the ship alive this is 0; Step1 tests baseCount rather than this
				// value.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				StartCoroutine(Direction());
				break;
	    }
	}

	private IEnumerator Direction()
	{
		// The joystick stays disabled for the whole intro and is re-enabled only after Step1 is
		// installed.
		Joystick.joystick.EnableJoystick(false);

		DuelX.CamControl cam = DuelX.CamControl.camControl;
		Vector3 directionToCamPos = new Vector3(0f, 0.5f, 1f);
		Vector3 targetToCamDir = directionToCamPos.normalized;
		DuelX.Fighter specialShip = _playFighterManager.enemys[0];
		_player.SetMoveTarget(Vector2.zero);
		cam.SetFiexdCam(specialShip.thisTrans, targetToCamDir, 40f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(1f);
		Vector3 fixedPos = new Vector3(0.5f, 0.3f, -1f);
		cam.SetFixedTargetMove(fixedPos.normalized, 35f, 0.8f);
		yield return new WaitForSeconds(1f);
		// The camera halts where it is and keeps facing the ship; the waits add up to five seconds
		// before the player is armed.
		cam.SetStopCam(cam._thisTrans.position, specialShip.transform);
		yield return new WaitForSeconds(2f);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		yield return new WaitForSeconds(1f);
		_player.EnableLauncher(true);
		_player.state = FighterState.Control;
		// Update returns early until this line, so no kill tracking or player-loss check happens
		// during the intro.
		_playStepFunction = new EventCall(Step1);

		Joystick.joystick.EnableJoystick(true);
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
		// Waits until only the ship is alive, or none once it is gone. Then it either spawns the next single enemy or moves
		// on.
		int baseCount = _specialShip != null ? 1 : 0;
		// Trace: the ship alone gives 1 == 1, so _killCount goes from 5 to 4 and a plane spawns.
		// Each kill brings the count back to 1 and spawns again. The sixth time it returns to
		// base, _killCount is 0 and the step changes.
		if (_playFighterManager.lifeEnemyCount == baseCount)
		{
			if (_killCount == 0)
			{
				SetLevelOfDifficultyEnemys(_playFighterManager);
				// If the living count exceeds baseCount after SetLevelOfDifficultyEnemys, the last
				// list entry is freed and armed.
				if (_playFighterManager.lifeEnemyCount > baseCount)
				{
					DuelX.Fighter normalEnemy = _playFighterManager.enemys[_playFighterManager.enemys.Count - 1];
					normalEnemy.SetIntervalPreservation(false, null);
					normalEnemy.EnableLauncher(true);
					normalEnemy._isPlayDataCalculator = true;
				}
				// Mathf.Max keeps the threshold at 0 when nothing is alive. A threshold of 0 with
				// the ship still present means the ship is the only enemy, so it is released into
				// Control.
				_enemyNextKillCount = Mathf.Max(_playFighterManager.lifeEnemyCount - 1, 0);
				if (_enemyNextKillCount == 0 && _specialShip != null)
				{
					_specialShip.SetIntervalPreservation(false, null);
					_specialShip.EnableLauncher(true);
					_specialShip.state = FighterState.Control;
					_specialShip._isPlayDataCalculator = true;
				}
				_playStepFunction = new EventCall(Step2);
			}
			else
			{
				_killCount--;
				CreateEnemy();
			}
		}
	}

	private void Step2()
	{
		// _attackTime starts at 3, so the first missile comes three seconds into Step2 and then
		// one every three seconds while the ship exists.
		_attackTime -= Time.deltaTime;
		if (_attackTime <= 0f && _specialShip != null)
		{
			_specialShip.FireEventMissile("NormalMissile", 1, 0f, SkillType.Induction);
			_attackTime = 3f;
		}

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
				// Step2 frees the last list entry and also sets it to Control.
				DuelX.Fighter normalEnemy = _playFighterManager.enemys[_playFighterManager.enemys.Count - 1];
				normalEnemy.SetIntervalPreservation(false, null);
				normalEnemy.EnableLauncher(true);
				normalEnemy.state = FighterState.Control;
				normalEnemy._isPlayDataCalculator = true;
			}
		}
	}

	private void CreateEnemy()
	{
		PlaneManager instance = PlaneManager.instance;
		PlaneInfo planeInfo = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
		// Each call spawns one plane at x = ±25 and y = ±CenterSquare.y by coin flip, at rank 1
		// depth, armed and in Control from the start.
		DuelX.Fighter normalEnemy = instance.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) != 0 ? 25f : -25f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
		normalEnemy.state = FighterState.Control;
		normalEnemy.Init();
		normalEnemy.EnableLauncher(true);
		_playFighterManager.AddEnemy(normalEnemy, new FighterPlayInfo(normalEnemy, string.Empty, 0));
		normalEnemy._isPlayDataCalculator = true;
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
	}
}
