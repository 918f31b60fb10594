/*
 * Runs a single-phase scenario in which the player, keeping its current plane, fights four AI
 * fighters. NextPlayStep spawns them on the "Step1" dialogue, disarms the player and starts
 * Direction. Direction is a camera intro that re-arms the player and the first enemy before
 * assigning Step1. Update then calls Step1 every frame and fails the scenario if the player
 * fighter is gone. Step1 arms the next enemy after each kill and records success when none remain.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;

public class Scenario88 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;

    private int _enemyNextKillCount = 0;

    public Scenario88()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        //プレイフィイターマネージャーの取得
        _playFighterManager = PlayFighterManager.instance;
        // The player's plane is not replaced here; only the joystick condition is set.
        _player = _playFighterManager.player;

        //ゲームパットの初期化
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    //敵兵フィイターの生成
                    PlaneManager planeManager = PlaneManager.instance;
                    // x and y are each plus or minus CenterSquare (Random.Range(0, 2) returns 0 or
                    // 1); the z offsets use gap arguments 1, -1, 2 and -2 in spawn order.
                    PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // ContinueAttack is the first of the three candidate states here, where the
                    // neighbouring scenarios pass NoControlAttack; MissionLevelSystem picks among
                    // them.
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init(false);

                    // Only this first enemy is targeted at the player; the other three get
                    // SetIntervalPreservation(true, _player) before Init.
                    enemy.SetTarget(_player);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy,string.Empty,0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    // With four live enemies the threshold starts at 3.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    // The player cannot fire during the intro; Direction re-enables the launcher.
                    _player.EnableLauncher(false);
                    //ステップ終了
                    StartCoroutine(Direction());
                }
                break;
        }
    }

    void Update()
    {
        // _playStepFunction is null until Direction completes, so the intro runs without the
        // player check.
        if (_playStepFunction == null) { return; }
        //プレイヤーフィイターの生存確認
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }
        //プレイステップを実行していく
        _playStepFunction();
    }

    /// <summary>
    /// ステップ１は標準移動
    /// </summary>
    private IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // The camera is held for 4 seconds at an offset of (5, 5, 100) from the player while aimed
        // at it, then follows the player for 1 second before control resumes.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 5f, 100f), _player.thisTrans);
        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        yield return new WaitForSeconds(1f);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Only index 0 is armed now; the others wait for Step1.
        _playFighterManager.enemys[0].EnableLauncher(true);
        _playStepFunction = Step1;
    }

    private void Step1()
    {
        // Example: count 4, threshold 3. A kill brings the count to 3, the threshold becomes 2,
        // and the enemy now at index 0 loses interval preservation and gets its launcher.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Success is recorded only when the live count reaches zero.
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter nextKillEnemy = _playFighterManager.enemys[0];
                nextKillEnemy.SetIntervalPreservation(false, null);
                nextKillEnemy.EnableLauncher(true);
            }
        }
    }
}
