/*
 * Runs a mission to destroy a special enemy ship escorted by five fighters, with a camera sequence
 * before the player gets control. ScenarioStart caches the manager, player, height GUI and missile
 * prefab name. The "Step1" dialogue branch sets an upper danger band, spawns the escorts and then
 * the ship, and starts Direction. Direction frames the ship, releases the escorts and player,
 * shows the height GUI and only then installs Step1, so Update idles until the sequence ends.
 * Step1 releases one held escort per kill and has the ship fire homing missiles while the player
 * stays in the danger band.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

/// <summary>
/// シナリオ93
/// 敵戦艦破壊
/// </summary>
public class Scenario93 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart; Update, Direction and Step1 read the player, live enemy count and
    /// enemy list through it.
    /// </summary>
    private PlayFighterManager _playFighterManager;

    /// <summary>
    /// Player fighter captured at start; spawn offsets, the danger-height check and the camera
    /// target all use it.
    /// </summary>
    private Fighter _player;
    /// <summary>
    /// The special ship; Step1 checks it for null before firing, and with Unity's equality a
    /// destroyed ship also counts as null, which stops the missiles.
    /// </summary>
    private AIFighter _battelShip;

    //敵撃破数
    private int _enemyNextKillCount;

    //GUI
    private HeightGUI _heightGUI;

    //危険空域高さ
    private float _dangerSpaceHeight;
    /// <summary>
    /// Receives the value returned when the upper danger band is set in the "Step1" branch.
    /// </summary>
    private float _dangerHeightPercentage;

    //ミサイルのプレハブ名
    private string _missilePrefabName;

    //ミサイル射出間隔計測
    private float _currentMissileDelay;

    //ゲームパラメーター
    //危険空域高さ
    private float _dangerHeight = 5000f;
    //遅延時間
    private float _missileDelay = 1.5f;

    /// <summary>
    /// Must run before NextPlayStep, since the "Step1" branch uses _player, _heightGUI and
    /// _playFighterManager.
    /// </summary>
    public override void ScenarioStart()
    {
        //ポーズ状態になるのでチェンジステート
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;

        _player = _playFighterManager.player;

        // Enum text used as the prefab name for the ship's event missiles.
        _missilePrefabName = BulletKind.NormalMissile.ToString();

        Joystick.joystick.SetJoysticCondition(true, true, false, true);

        _heightGUI = PlayGUI.playGUI._heightGUI;
    }

    //台詞関数
    public override void NextPlayStep()
    {
        // The open dialogue is closed before the current entry is handled; only "Step1" has any
        // effect.
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    //危険より上空なので危険空域
                    _dangerHeightPercentage = _heightGUI.SetDangerHeightGUI(
                        _dangerHeight, _dangerSpaceHeight, DangerHeightAear.Up);

                    CamControl.camControl.camMode = CamMode.Normal;
                    // The player is frozen during the camera sequence; Direction gives control
                    // back at its end.
                    _player.state = FighterState.NonControl;

                    PlaneManager pm = PlaneManager.instance;

                    PlaneInfo pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    // The first escort starts at x -25 and is aimed at the player without holding
                    // an interval; the others hold their interval to the player until Step1
                    // releases them.
                    Fighter enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(-25f,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2f)),
                                    true, null);

                    // The move targets are -10 and 10 along x, 5 along y, then -5 and 5 along x,
                    // so the escorts spread in different directions during the sequence.
                    enemy.SetMoveTarget(Vector2.right * (-10f));

                    enemy.Init(false);

                    enemy.SetTarget(_player);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));


                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi, 
                        new Vector3(25f, 
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2f)), 
                                    true, null);

                    enemy.SetMoveTarget(Vector2.right * 10f);

                    enemy.SetIntervalPreservation(true, _player);

                    enemy.Init(false);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    // The third escort starts at a fixed height of 25 and a random left or right
                    // corner.
                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    25f,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2f)), 
                                    true, null);

                    enemy.SetMoveTarget(Vector2.up * 5f);

                    enemy.SetIntervalPreservation(true, _player);

                    enemy.Init(false);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1f)), 
                                    true, null);

                    enemy.SetMoveTarget(Vector2.right * (-5f));

                    enemy.SetIntervalPreservation(true, _player);

                    enemy.Init(false);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1f)), 
                                    true, null);

                    enemy.SetMoveTarget(Vector2.right * 5f);

                    enemy.SetIntervalPreservation(true, _player);

                    enemy.Init(false);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    // The ship's plane info is looked up with a fixed plane kind instead of
                    // GetPlaneKind, and the ship is created through CreateAISpecialShip at x 0, y
                    // 10.
                    pi = new PlaneInfo(pm.GetPlaneInfo(130));

                    _battelShip = pm.CreateAISpecialShip(
                        pi,
                        new Vector3(0f,
                                    10f,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2f)), true, null);

                    // The ship is set to Continue and armed from the start; Direction's state loop
                    // skips it, so it keeps this state.
                    _battelShip.state = FighterState.Continue;

                    _battelShip.SetIntervalPreservation(true, _player);

                    _battelShip.Init(false);

                    _battelShip.EnableLauncher(true);

                    // Added after the five escorts; Direction relies on it being the last entry of
                    // the enemy list.
                    _playFighterManager.AddEnemy(_battelShip, new FighterPlayInfo(_battelShip, string.Empty, 0));
   
                    //敵の難易度を変更させる
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    //敵撃破数セット
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // The player stays unarmed until Direction ends.
                    _player.EnableLauncher(false);

                    StartCoroutine(Direction());
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing until Direction installs Step1; losing the player ends the scenario as a
    /// failure after 2 seconds.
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

    //シナリオ演出
    private IEnumerator Direction()
    {
        // The sequence lasts 1 + 3 + 2 + 3 = 9 seconds of scaled time before the player gets
        // control.
        CamControl cam = CamControl.camControl;

        List<Fighter> enemys = _playFighterManager.enemys;

        // (1, 0.2, 0) normalises to about (0.98, 0.196, 0), so the fixed camera sits 25 units
        // mostly to the side of the ship and slightly above, looking back at it.
        Vector3 targetToCamDir = new Vector3(1f, 0.2f, 0f).normalized;

        cam.SetFiexdCam(enemys[enemys.Count - 1].thisTrans,
            targetToCamDir,
            25f,
            Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(1f);

        // After one second the fixed camera moves to the (0, 0.5, 1) direction, again at distance
        // 25.
        cam.SetFixedTargetMove(new Vector3(0f, 0.5f, 1f).normalized, 25f, 1f);

        yield return new WaitForSeconds(3f);

        // Indices 0, 3 and 4 are the first, fourth and fifth escorts in spawn order; they brake
        // while the ship boosts ahead.
        enemys[0]._breakbutton = 1f;
        enemys[3]._breakbutton = 1f;
        enemys[4]._breakbutton = 1f;

        enemys[enemys.Count - 1]._boostbutton = 1f;

        yield return new WaitForSeconds(2f);

        // The camera stops at its current position and watches the ship as it is sent upward.
        cam.SetStopCam(cam._thisTrans.position, enemys[enemys.Count - 1].thisTrans);
        enemys[enemys.Count - 1].SetMoveTarget(Vector2.up * 30f);

        yield return new WaitForSeconds(3f);

        // The camera goes back to following the player.
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        // Only the first escort is armed here; the rest are armed one at a time by Step1.
        enemys[0].EnableLauncher(true);

        // The loop stops one short of the end so the ship keeps its Continue state.
        for (int i = 0; i < enemys.Count - 1; i++)
        {
            enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
        }

        _player.EnableLauncher(true);

        _player.state = FighterState.Control;

        // Showing the height GUI and installing Step1 last means kill checks and ship missiles
        // begin only after the sequence.
        _heightGUI.gameObject.SetActive(true);

        _playStepFunction = Step1;
    }

    /// <summary>
    /// With six enemies (five escorts and the ship) the target starts at 5; when one enemy is left
    /// the target becomes 0 and that survivor is switched to Control.
    /// </summary>
    private void Step1()
    {
        // Each time kills bring the live count to or below the target, the target is set one below
        // the live count and enemys[0] is released from formation and allowed to fire.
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

                if (_enemyNextKillCount == 0)
                {
                    enemy.state = FighterState.Control;
                }
            }
        }

        // Inside the danger band the ship fires one homing missile every 1.5 seconds; leaving the
        // band resets the timer, so re-entry waits a full interval.
        if (_heightGUI.SetDangerHeightGUI(_player.thisTrans.position.y))
        {
            //危険空域内
            _currentMissileDelay += Time.deltaTime;
            // A destroyed ship stops the volleys even while the player stays in the band.
            if (_currentMissileDelay >= _missileDelay && _battelShip != null)
            {
                _currentMissileDelay = 0f;
                _battelShip.FireEventMissile(_missilePrefabName, 1, 0f, SkillType.Induction);
            }
        }
        else
        {
            //危険空域外
            _currentMissileDelay = 0f;
        }
    }

    /// <summary>
    /// Only the time UI and height GUI are hidden here; this scenario creates no extra objects to
    /// destroy.
    /// </summary>
    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);

        _heightGUI.gameObject.SetActive(false);
    }
}
