/*
 * Runs a play scenario with five AI fighters and a bombing effect that follows the player.
 * ScenarioStart switches to play, caches the manager and player, and instantiates the effect
 * prefab. On the "Step1" entry, NextPlayStep spawns the enemies, arms the player and installs
 * Step1. Each frame, Update fails the scenario if the manager has no player, then either re-caches
 * the player or moves the effect before running Step1. Step1 releases the first listed enemy after
 * each kill and succeeds when none remain, and FinishArrange destroys the effect created in
 * ScenarioStart.
 */
using UnityEngine;


public class Scenario65 : Scenario
{
    private PlayFighterManager _playFighterManager;

    private DuelX.Fighter _player = null;      // 自機
    /// <summary>
    /// Live enemy count at which Step1 next acts. It is kept one below the live count at spawn and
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
        // Instantiate creates a scene copy of the loaded prefab. Its transform is kept so that
        // Update can move it and FinishArrange can destroy its GameObject.
        _explosionEffect = explosionEffectObject.transform;

        // Unlike Scenario64, the third joystick flag is true here.
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
        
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
                // Each axis sign comes from a 0-or-1 Random.Range, placing the enemy at one of the
                // four corners (±x, ±y) of Content.CenterSquare. Depth is the player's z plus
                // GetPlaneGapDistance(1).
                Vector3 pos1 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1) );
                DuelX.Fighter enemy1 = planeManager.CreateAIPlane( pInfo1, pos1 );
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy1.Init();
                // Only this first enemy starts with its launcher on and a target set to the
                // player; the other four start held and unarmed.
                enemy1.EnableLauncher(true);
                enemy1.SetTarget(_player);
                _playFighterManager.AddEnemy( enemy1, new FighterPlayInfo( enemy1, string.Empty, 0 ) );

                PlaneInfo pInfo2 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                Vector3 pos2 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2) );
                DuelX.Fighter enemy2 = planeManager.CreateAIPlane( pInfo2, pos2 );
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                // Holding against the player with the launcher off keeps this enemy from attacking
                // until Step1 releases it.
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init();
                enemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy2, new FighterPlayInfo( enemy2, string.Empty, 0 ) );

                PlaneInfo pInfo3 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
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
                // Enemies 4 and 5 both use GetPlaneGapDistance(-2), so they share a depth. They
                // differ only by their random corners, which coincide one time in four.
                Vector3 pos4 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2) );
                DuelX.Fighter enemy4 = planeManager.CreateAIPlane( pInfo4, pos4 );
                enemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy4.SetIntervalPreservation(true, _player);
                enemy4.Init();
                enemy4.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy4, new FighterPlayInfo( enemy4, string.Empty, 0 ) );

                PlaneInfo pInfo5 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                Vector3 pos5 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2) );
                DuelX.Fighter enemy5 = planeManager.CreateAIPlane( pInfo5, pos5 );
                enemy5.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy5.SetIntervalPreservation(true, _player);
                enemy5.Init();
                enemy5.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy5, new FighterPlayInfo( enemy5, string.Empty, 0 ) );

                // 難易度関数
                SetLevelOfDifficultyEnemys( _playFighterManager, false, FighterState.Control );

                // Computed from the live count after the difficulty call; five live enemies give
                // 4.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);

                // Installing the step arms Update; before this, Update returns at its first check.
                _playStepFunction = new EventCall(Step1);
            }
            break;
        }
    }
    void Update()
    {
        if (_playStepFunction == null) return;

        // The loss check reads the manager's player, so it notices the player being cleared there
        // even though _player is cached.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish();
            return;
        }
        // Re-caches _player from the manager when the cached reference has become null. On that
        // frame the effect is not moved, because the positioning is in the else branch.
        if (_player == null && _playFighterManager.player != null )
        {
            _player = _playFighterManager.player;
            
        }
        else if(_explosionEffect != null && _player != null)
        {
            // Keeps the effect at the player's x, at a fixed height of 70 and 60 further along z.
            // A player at (10, 30, 200) puts it at (10, 70, 260).
            _explosionEffect.position = new Vector3(_player.thisTrans.position.x,70,_player.thisTrans.position.z + 60  );
        }
        _playStepFunction();
    }
    
    // 目的
    private void Step1()
    {
        // With five live enemies and a threshold of 4, the first kill drops the count to 4 and
        // meets the threshold, so the threshold moves to 3 and one enemy is released.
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
                // Releases whichever fighter the manager lists first by clearing its hold and
                // enabling its launcher.
                DuelX.Fighter enemy1 = _playFighterManager.enemys[0];    // 自機に引き寄せる
                enemy1.SetIntervalPreservation(false, null);
                enemy1.EnableLauncher(true);
            }
        }
    }

    /// <summary>
    /// Destroys the effect GameObject, which relies on ScenarioStart having created it.
    /// </summary>
    public override void FinishArrange()
    {
        // シナリオ終了時の後片付け

        
        Destroy(_explosionEffect.gameObject);
    }
}
