/*
 * Runs a play scenario in which the player fights four AI fighters: one attacks from the start and
 * one more is released after each kill. ScenarioStart switches the game to play and caches the
 * fighter manager and the player. When the current dialogue entry is "Step1", NextPlayStep spawns
 * the enemies, arms the player and installs Step1 as the per-frame step. Update runs that step
 * each frame and ends the scenario as a failure once the manager has no player. Step1 compares the
 * live enemy count with _enemyNextKillCount and ends as a success when no enemies remain.
 */
using UnityEngine;


public class Scenario64 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart. Update reads its player property rather than the cached _player to
    /// detect the player's loss.
    /// </summary>
    private PlayFighterManager _playFighterManager;

    private DuelX.Fighter _player = null;      // 自機
    /// <summary>
    /// Enemy count at which the next enemy is released; it starts one below the spawned count and
    /// is reset to one below the live count after each release.
    /// </summary>
    private int _enemyNextKillCount = 0;

    /// <summary>
    /// NextPlayStep dereferences the _player and _playFighterManager values set here.
    /// </summary>
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue(); // 会話ウィンドウを閉じる
        // Only the "Step1" entry does anything beyond closing the dialogue; any other entry leaves
        // the step function unchanged.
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
                // Random.Range(0, 2) yields 0 or 1, so x and y each take a random sign and the
                // enemy starts at one of four corners. With CenterSquare (a, b), the result is one
                // of (±a, ±b). Depth is the player's z plus GetPlaneGapDistance(1).
                Vector3 pos1 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1) );
                DuelX.Fighter enemy1 = planeManager.CreateAIPlane( pInfo1, pos1 );
                // The three candidate states go to the mission-level system, which returns the
                // state this enemy starts in.
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy1.Init();
                // This first enemy is the only one given a launcher and an explicit target at
                // spawn, so it attacks from the start.
                enemy1.EnableLauncher(true);
                enemy1.SetTarget(_player);
                _playFighterManager.AddEnemy( enemy1, new FighterPlayInfo( enemy1, string.Empty, 0 ) );

                PlaneInfo pInfo2 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                Vector3 pos2 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2) );
                DuelX.Fighter enemy2 = planeManager.CreateAIPlane( pInfo2, pos2 );
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                // Enemies 2 to 4 are held against the player with their launchers off until Step1
                // releases them one at a time.
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init();
                enemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy2, new FighterPlayInfo( enemy2, string.Empty, 0 ) );

                PlaneInfo pInfo3 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                Vector3 pos3 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2) );
                DuelX.Fighter enemy3 = planeManager.CreateAIPlane( pInfo3, pos3 );
                enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init();
                enemy3.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy3, new FighterPlayInfo( enemy3, string.Empty, 0 ) );

                PlaneInfo pInfo4 = new PlaneInfo( planeManager.GetPlaneInfo(GetPlaneKind()) );
                Vector3 pos4 = new Vector3( (Random.Range(0,2) != 0)? Content.CenterSquare.x: -Content.CenterSquare.x,
                                            (Random.Range(0,2) != 0)? Content.CenterSquare.y: -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1) );
                // This enemy's depth uses GetPlaneGapDistance(-1), while enemies 1 to 3 use
                // positive arguments.
                DuelX.Fighter enemy4 = planeManager.CreateAIPlane( pInfo4, pos4 );
                enemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState( FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control );
                enemy4.SetIntervalPreservation(true, _player);
                enemy4.Init();
                enemy4.EnableLauncher(false);
                _playFighterManager.AddEnemy( enemy4, new FighterPlayInfo( enemy4, string.Empty, 0 ) );

                // 難易度関数
                SetLevelOfDifficultyEnemys( _playFighterManager, false, FighterState.Control );

                // The threshold is read from the live count after the difficulty call rather than
                // fixed at four, so it matches whatever is live at this point; four live enemies
                // give 3.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);

                // Until this is assigned, Update returns at its first check, so no win or loss
                // check runs during dialogue.
                _playStepFunction = new EventCall(Step1);
            }
            break;
        }
    }
    void Update()
    {
        if (_playStepFunction == null) return;

        // _successResult is set before SetResultScenario, which is called next, and StepFinish
        // follows it.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish();
            return;
        }
        _playStepFunction();
    }
    
    // 目的
    private void Step1()
    {
        // The step acts once when the live count falls to or below the threshold; a zero count
        // means every enemy is down.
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
                // Worked example: with a threshold of 3, a kill drops the count to 3, the
                // threshold becomes 2 and one enemy is released. The next kill repeats this, and
                // when the last enemy falls the count reaches 0, so the success branch runs
                // instead.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Index 0 is whichever fighter the manager lists first. Clearing its interval
                // preservation ends its hold on the player, and enabling the launcher lets it
                // fire.
                DuelX.Fighter enemy1 = _playFighterManager.enemys[0];    // 自機に引き寄せる
                enemy1.SetIntervalPreservation(false, null);
                enemy1.EnableLauncher(true);
            }
        }
    }
}
