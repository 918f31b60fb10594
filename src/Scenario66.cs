/*
 * Runs a play scenario with four AI fighters, one of them built with a set HP value, and a bombing
 * effect that follows the player. ScenarioStart switches to play, caches the manager and player,
 * and instantiates the effect. On the "Step1" entry, NextPlayStep spawns and arms the fighters and
 * installs Step1. Update fails the scenario once the manager has no player; otherwise it moves the
 * effect and runs Step1. Step1 releases the first listed enemy after each kill and succeeds at
 * zero live enemies, and FinishArrange destroys the effect.
 */
using UnityEngine;

public class Scenario66 : Scenario
{
    private PlayFighterManager _playFighterManager;

    private DuelX.Fighter _player = null;      // 自機
    /// <summary>
    /// Live enemy count at which Step1 next acts. It is set one below the live count at spawn and
    /// after each release.
    /// </summary>
    private int _enemyNextKillCount = 0;
    // 爆撃
    private Transform _explosionEffect;

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        // 爆撃
        GameObject explosionEffectObject = Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection"));
        // The instance belongs to this scenario: Update moves its transform and FinishArrange
        // destroys it.
        _explosionEffect = explosionEffectObject.transform;

        // The joystick flags match Scenario64, with the third flag off, unlike Scenario65.
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue(); // 会話ウィンドウを閉じる
        DialogueInfo diInfo = _scenario[_scenarioIndex];
        switch (diInfo._dialogue)
        {
        case "Step1":
            {
                DuelX.CamControl.camControl.camMode = CamMode.Normal;

                // プレイヤーを制御
                _player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo pInfo1 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                // Random.Range(0, 2) returns 0 or 1, so x and y each take a random sign of the
                // CenterSquare values. Enemies 1 and 2 share GetPlaneGapDistance(1), so they land
                // on the same corner one time in four.
                Vector3 pos1 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1) );
                DuelX.Fighter enemy1 = planeManager.CreateAIPlane( pInfo1, pos1 );
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy1.Init();
                // The first enemy alone starts armed and targeting the player.
                enemy1.EnableLauncher(true);
                enemy1.SetTarget(_player);
                _playFighterManager.AddEnemy( enemy1, new FighterPlayInfo( enemy1, string.Empty, 0 ) );

                PlaneInfo pInfo2 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                Vector3 pos2 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1) );
                DuelX.Fighter enemy2 = planeManager.CreateAIPlane( pInfo2, pos2 );
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                // Held against the player with its launcher off until Step1 releases it.
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init();
                enemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy2, new FighterPlayInfo( enemy2, string.Empty, 0 ) );

                PlaneInfo pInfo3 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                // SetHp(5) is applied to pInfo3 before CreateAIPlane reads it. The other enemies
                // are built from their own PlaneInfo objects.
                pInfo3.SetHp(5);
                Vector3 pos3 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1) );
                DuelX.Fighter enemy3 = planeManager.CreateAIPlane( pInfo3, pos3 );
                enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init();
                enemy3.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy3, new FighterPlayInfo( enemy3, string.Empty, 0 ) );

                PlaneInfo pInfo4 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                // Enemies 3 and 4 both sit at GetPlaneGapDistance(-1), mirroring enemies 1 and 2
                // at +1.
                Vector3 pos4 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1) );
                DuelX.Fighter enemy4 = planeManager.CreateAIPlane( pInfo4, pos4 );
                enemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy4.SetIntervalPreservation(true, _player);
                enemy4.Init();
                enemy4.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy4, new FighterPlayInfo( enemy4, string.Empty, 0 ) );

                // 難易度関数
                SetLevelOfDifficultyEnemys( _playFighterManager, false, FighterState.Control );

                // Derived after the difficulty call; four live enemies give 3.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);

                _playStepFunction = new EventCall(Step1);
            }
            break;
        }
    }
    void Update()
    {
        if (_playStepFunction == null) return;

        // Player loss is tested through the manager. Unlike Scenario65, _player is never re-cached
        // here, so the effect follows the cached reference.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish();
            return;
        }
        else if(_explosionEffect != null && _player != null)
        {
            // Places the effect at the player's x, height 70, and z plus 60.
            _explosionEffect.position = new Vector3(_player.thisTrans.position.x,70,_player.thisTrans.position.z + 60  );
        }
        _playStepFunction();
    }
    
    // 目的
    private void Step1()
    {
        // This branch acts once per drop to the threshold. For example, with 4 live enemies the
        // threshold is 3; a kill gives 3 ≤ 3, the threshold becomes 2 and one enemy is released.
        // If two enemies die in the same frame, the count of 2 still meets threshold 3, but only
        // one enemy is released for both kills.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish();
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Releases the manager's first listed enemy by clearing its hold and enabling its
                // launcher.
                DuelX.Fighter enemy1 = _playFighterManager.enemys[0];    // 自機に引き寄せる
                enemy1.SetIntervalPreservation(false, null);
                enemy1.EnableLauncher(true);
            }
        }
    }

    /// <summary>
    /// Destroys the effect instance created in ScenarioStart.
    /// </summary>
    public override void FinishArrange()
    {
        // シナリオ終了時の後片付け

        
        Destroy(_explosionEffect.gameObject);
    }
}
