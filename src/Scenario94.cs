/*
 * Runs a two-phase defence mission: a timed free-flight phase, then a fight against four AI
 * fighters released one at a time. The "Step1" dialogue branch gives the player control with
 * weapons off and installs Step1, which counts down _playTime and then finishes the step. The
 * "Step2" branch spawns the enemies, freezes the player and starts Direction, which plays a short
 * camera sequence, returns control, arms the first enemy and installs Step2. Update runs whichever
 * step is installed and fails the scenario if the player is lost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

/// <summary>
/// シナリオ94
/// 軌道エレベーター防衛
/// </summary>
public class Scenario94 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart; Update, Direction and Step2 read the player, live enemy count and
    /// enemy list through it.
    /// </summary>
    private PlayFighterManager _playFighterManager;

    /// <summary>
    /// Player fighter captured at start; used for spawn offsets, control changes and as the camera
    /// target.
    /// </summary>
    private Fighter _player;

    //敵撃破数
    private int _enemyNextKillCount;

    //ゲームパラメーター
    //プレイ時間
    private float _playTime = 10f;

    /// <summary>
    /// Must run before NextPlayStep, because both dialogue branches use _player.
    /// </summary>
    public override void ScenarioStart()
    {
        //ポーズ状態になるのでチェンジステート
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;

        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    //台詞関数
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    // In the first phase the player can fly but not fire.
                    _player.state = FighterState.Control;
                    _player.EnableLauncher(false);
                    // Update starts the countdown in Step1 from its next run.
                    _playStepFunction = Step1;
                }
                break;

            case "Step2":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    // The player is frozen again for the camera sequence; Direction gives control
                    // back.
                    _player.state = FighterState.NonControl;

                    PlaneManager pm = PlaneManager.instance;

                    PlaneInfo pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    // The four enemies spawn at random corners with z offset from the player by
                    // GetPlaneGapDistance factors -2, -3, -3 and -2; this first one is NonControl
                    // and aimed at the player until Direction arms it.
                    Fighter enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2f)), 
                                    true, null);

                    enemy.state = FighterState.NonControl;
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    enemy.SetTarget(_player);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-3f)), 
                                    true, null);

                    // The second and third get mission-level states, keep their interval to the
                    // player and stay unarmed until Step2 releases them.
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-3f)), 
                                    true, null);

                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2f)), 
                                    true, null);

                    // The fourth is fixed to Control rather than a mission-level state.
                    enemy.state = FighterState.Control;
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    //敵の難易度を変更させる
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    //敵撃破数セット
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // The player stays unarmed until Direction ends.
                    _player.EnableLauncher(false);

                    // Direction is the only place Step2 gets installed.
                    StartCoroutine(Direction());
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing until a step is installed; losing the player ends the scenario as a failure
    /// after 2 seconds.
    /// </summary>
    private void Update()
    {
        //次のステップの処理がないならば帰る
        if (_playStepFunction == null) { return; }

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    /// <summary>
    /// _playTime starts at 10, so at 60 fps this finishes the step after roughly 600 frames; the
    /// step finishes after 1 second.
    /// </summary>
    private void Step1()
    {
        _playTime -= Time.deltaTime;

        if (_playTime <= 0f)
        {
            StepFinish(1f);
        }
    }

    //シナリオ演出
    private IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;

        List<Fighter> enemys = _playFighterManager.enemys;

        // (0, 0.4, 1) normalises to about (0, 0.371, 0.928), so the fixed camera sits 10 units
        // from the player, above and along z, looking back at it.
        Vector3 targetToCamDir = new Vector3(0f, 0.4f, 1f).normalized;

        cam.SetFiexdCam(_player.transform, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));

        // Every enemy boosts during the sequence.
        for (int i = 0; i < enemys.Count; i++)
        {
            enemys[i]._boostbutton = 1f;
        }

        // The sequence lasts 4 + 2 = 6 seconds of scaled time before the player gets control.
        yield return new WaitForSeconds(4f);

        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);

        yield return new WaitForSeconds(2f);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        _player.EnableLauncher(true);

        _player.state = FighterState.Control;

        // Only the first enemy is armed and given a mission-level state here; the rest wait for
        // Step2.
        enemys[0].EnableLauncher(true);

        enemys[0].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);

        // Installing Step2 last keeps the kill checks from running during the sequence.
        _playStepFunction = Step2;
    }

    /// <summary>
    /// With four enemies the target starts at 3; each kill that brings the live count down to the
    /// target sets a new target one below the count and releases and arms enemys[0], and a count of
    /// 0 ends the scenario as a success after 2 seconds.
    /// </summary>
    private void Step2()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            //敵の総数が0かどうか
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                Fighter enemy = _playFighterManager.enemys[0];

                enemy.SetIntervalPreservation(false, null);

                enemy.EnableLauncher(true);
            }
        }
    }
}
