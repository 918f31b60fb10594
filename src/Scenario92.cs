/*
 * Runs a kill-all mission against five AI fighters while a height warning and a ground attacker
 * punish the player for staying in a danger band. ScenarioStart caches the manager, player, height
 * GUI, missile prefab name and a hidden explosion effect. The "Step1" dialogue branch spawns the
 * enemies, installs Step1 as the per-frame step and starts Direction. Update then runs Step1 every
 * frame until the player is lost or no enemies remain. Step1 releases one formation-holding enemy
 * after each kill and fires missiles while the player is in the danger band; FinishArrange tears
 * down the GUI, attacker and effect.
 */
using UnityEngine;
using System.Collections;
using DuelX;

/// <summary>
/// シナリオ92
/// スペースフレーム爆破
/// </summary>
public class Scenario92 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart; Update polls its player to detect a lost player and Step1 reads its
    /// live enemy count and enemy list.
    /// </summary>
    private PlayFighterManager _playFighterManager;

    /// <summary>
    /// Player fighter captured at start; enemy spawn positions, the danger-height check and the
    /// explosion effect's position are all taken from its transform.
    /// </summary>
    private Fighter _player;

    //敵撃破数
    private int _enemyNextKillCount;

    //ミサイルのプレハブ名
    private string _missilePrefabName;

    //危険空域のみミサイルを打ってくる
    private GroundAttaker _groundEnemy;

    //GUI
    private HeightGUI _heightGUI;
    //危険空域高さ
    private float _dangerSpaceHeight;
    /// <summary>
    /// Holds the value returned by SetDangerHeightGUI in CurrentScenario.
    /// </summary>
    private float _dangerHeightPercentage;
    //危険空域にいる時間
    private float _currentDangerTime;

    //危険空域爆発エフェクト
    private Transform _explosionEffect;

    //ミサイル射出間隔計測
    private float _currentMissileDelay;

    //ゲームパラメーター
    //危険空域高さ
    private float _dangerHeight = 5000f;
    //危険を知らせる経過時間
    private float _dangerHeightBreakAwayTime = 5f;
    //遅延時間
    private float _missileDelay = 0.3f;

    /// <summary>
    /// Must run before NextPlayStep, because the "Step1" branch reads _player and
    /// _playFighterManager, which are set here.
    /// </summary>
    public override void ScenarioStart()
    {
        //ポーズ状態になるのでチェンジステート
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;

        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);

        // The missile prefab is named by the enum member's text, and that name is passed to every
        // MissileFire call.
        _missilePrefabName = BulletKind.NormalMissile.ToString();

        _heightGUI = PlayGUI.playGUI._heightGUI;

        // The effect is created once here and deactivated straight away, so it stays hidden until
        // Direction switches it on; FinishArrange destroys it.
        GameObject particle = Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarExplosionEffect"));

        _explosionEffect = particle.transform;

        particle.SetActive(false);
    }

    //台詞関数
    public override void NextPlayStep()
    {
        // The open dialogue is closed before acting on the current entry.
        DialogueGUI.instance.CloseDialogue();

        // Only entries whose dialogue is "Step1" do anything here; any other entry just closes the
        // dialogue.
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    // The ground attacker is bound to the player and is the missile source for
                    // both CurrentScenario's opening salvo and Step1's danger-band volleys.
                    _groundEnemy = GroundAttaker.Create(_player, 20f);

                    PlaneManager pm = PlaneManager.instance;

                    //シナリオに出すプレイヤー以外の情報を取得
                    PlaneInfo pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    // Each axis picks the positive or negative CenterSquare component with a 50%
                    // chance, so an enemy starts at one of four corners; z is offset from the
                    // player by GetPlaneGapDistance with factors 1, -1, 2, -2 and 2 for the five
                    // enemies.
                    Fighter enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1f)), 
                                    true, null);

                    // Only this first enemy is aimed at the player and armed from the start, and
                    // it is not told to hold an interval to the player.
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init(false);
                    enemy.EnableLauncher(true);
                    enemy.SetTarget(_player);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));


                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1f)), 
                                    true, null);

                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    // The other four keep their interval to the player with launchers off until
                    // Step1 releases them one per kill.
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));

                    enemy = pm.CreateAIPlane(
                        pi,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2f)), 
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
                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2f)), 
                                    true, null);

                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    //敵の難易度を変更させる
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    //敵撃破数セット
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // The player's launcher is enabled here, at the same moment Step1 is
                    // installed.
                    _player.EnableLauncher(true);

                    // Update starts calling Step1 from its next run; the danger timer and missile
                    // logic in Step1 depend on the height GUI being shown.
                    _playStepFunction = Step1;

                    // Direction runs alongside Step1 and only moves the explosion effect.
                    StartCoroutine(Direction());
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing until a step function is installed; losing the player ends the scenario as a
    /// failure after 2 seconds, and the early return keeps the step from running without a player.
    /// </summary>
    private void Update()
    {
        //次のステップの処理がないならば帰る
        if (_playStepFunction == null) { return; }

        // Unity's overloaded equality makes a destroyed player compare equal to null as well.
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
    /// With five enemies the target starts at 4; each kill that brings the live count down to the
    /// target sets the target to one below the new count and releases enemys[0], so enemies join
    /// the fight one at a time.
    /// </summary>
    private void Step1()
    {
        // Using <= rather than == still catches the case where several enemies die in the same
        // frame.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            //奇数ならば危険を知らせる
            if (_playFighterManager.lifeEnemyCount % 2 == 1)
            {
                // With five enemies this fires when the count drops to 3 and to 1; zero is even,
                // so the winning kill shows no warning.
                DangerDialogue();
            }

            //敵の総数が0かどうか
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Success is judged only by the live enemy count reaching zero.
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Example: after the count drops to 3, the target becomes 2, so the next kill
                // triggers the next release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // The first entry in the manager's enemy list is the one released from formation
                // and armed.
                Fighter enemy = _playFighterManager.enemys[0];

                enemy.SetIntervalPreservation(false, null);

                enemy.EnableLauncher(true);
            }
        }

        //危険を知らせるGUIが表示されているかどうか
        if (_heightGUI.gameObject.activeSelf)
        {
            // While DangerDialogue holds timeScale at 0, Time.deltaTime is 0, so paused time adds
            // nothing to this timer.
            _currentDangerTime += Time.deltaTime;

            //_dangerHeightBreakAwayTime秒経過しているかどうか
            if (_currentDangerTime >= _dangerHeightBreakAwayTime)
            {
                //経過しているのでGUIを消す
                _currentDangerTime = 0f;

                // After 5 seconds the GUI is hidden and the timer reset; with it hidden, this
                // block and its missiles stay off.
                _heightGUI.gameObject.SetActive(false);
            }
            else
            {
                // SetDangerHeightGUI with the player's height returns true while the player is
                // inside the danger band.
                if (_heightGUI.SetDangerHeightGUI(_player.thisTrans.position.y))
                {
                    //危険空域内
                    _currentMissileDelay += Time.deltaTime;
                    // At 60 fps (about 0.0167 s a frame) the 0.3 s interval is about 18 frames, so
                    // two missiles per volley comes to roughly 6.7 missiles a second; leaving the
                    // band resets the timer, so a volley always waits a full interval after
                    // re-entry.
                    if (_currentMissileDelay >= _missileDelay)
                    {
                        _currentMissileDelay = 0f;
                        _groundEnemy.MissileFire(2, _missilePrefabName, 0f);
                    }
                }
                else
                {
                    //危険空域外
                    _currentMissileDelay = 0f;
                }
            }
        }
    }

    //危険を知らせる台詞
    private void DangerDialogue()
    {
        //時間を止める
        Time.timeScale = 0f;

        // The speaker and dialogue key are passed straight through; the dialogue is shown while
        // time is frozen by the line above.
        DialogueGUI.instance.SetDialogueBox("Jina", "snro92-e1", _scenarioKind, string.Empty, false);
    }

    //開始演出
    public override void CurrentScenario()
    {
        // After the base behaviour it shows the height GUI, which also starts Step1's 5-second
        // danger window, then sets a downward danger band and fires a four-missile salvo from the
        // ground attacker.
        base.CurrentScenario();

        _heightGUI.gameObject.SetActive(true);

        _dangerHeightPercentage = _heightGUI.SetDangerHeightGUI(_dangerHeight, _dangerSpaceHeight, DangerHeightAear.Down);

        // This uses _groundEnemy, so it needs the "Step1" branch to have created the attacker
        // first.
        _groundEnemy.MissileFire(4, _missilePrefabName, 0f);
    }

    //シナリオ演出
    private IEnumerator Direction()
    {
        //演出時間
        float time = _dangerHeightBreakAwayTime;

        // The effect is activated here and then repositioned every 0.1 seconds until FinishArrange
        // destroys it, which makes the loop below see null and end.
        _explosionEffect.gameObject.SetActive(true);

        //エフェクトが破棄されるまでプレイヤーに追従させる
        while (_explosionEffect != null)
        {
            // The player may already be destroyed, in which case the effect stays where it was
            // last placed.
            if (_player != null)
            {
                // The effect keeps the player's x, sits at a fixed height of -70 and stays 60
                // units ahead of the player in z.
                _explosionEffect.position = new Vector3(_player.thisTrans.position.x, -70f, _player.thisTrans.position.z + 60f);
            }

            time -= 0.2f;
            // WaitForSeconds uses scaled time, so the effect also stops following while timeScale
            // is 0.
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Hides the time UI and height GUI, then destroys the ground attacker, which exists only once
    /// the "Step1" branch has run, and the explosion effect.
    /// </summary>
    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);

        _heightGUI.gameObject.SetActive(false);

        //危険空域にいるとき、攻撃を当ててくるだけの便利オブジェクト
        if (_groundEnemy != null)
        {
            Destroy(_groundEnemy.gameObject);
        }

        // Destroying the effect is what ends Direction's follow loop.
        Destroy(_explosionEffect.gameObject);
    }
}
