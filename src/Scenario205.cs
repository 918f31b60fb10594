/*
 * Runs a dogfight scenario in two waves, each of four AI fighters. NextPlayStep reacts to the
 * "Step1" dialogue entry by spawning the first wave and pointing _playStepFunction at Step1.
 * Update then calls the current step every frame. Each step compares the manager's live-enemy
 * count against _enemyNextKillCount: a kill frees the next held enemy, and clearing a wave either
 * spawns the next wave (Step1 → Step2) or records success (Step2). Losing the player at any point
 * records failure instead.
 */
using UnityEngine;

using DuelX;
using DuelX.SimpleMath;

/// <summary>
/// ザコ機１機 x 3機を撃墜しましょう
/// </summary>
public class Scenario205 : Scenario 
{
    #region Member

    // マネージャ系クラス
    private PlayFighterManager _playFighterManager;

    // 自機クラス
    private DuelX.Fighter _player;
    
    // 撃墜計算用
    private int _enemyNextKillCount;

    #endregion
    
    #region Function(Scenario)

    /// <summary>
    /// シナリオの準備
    /// </summary>
    public override void ScenarioStart()
    {
        // The play state is entered before the manager and player are cached, and every later step
        // uses these cached references.
        StateBase.SwitchState(GameState.Play);
        
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        
        // ジョイスティックの設定
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    /// <summary>
    /// シナリオdialogue → dialogue
    /// </summary>
    public override void NextPlayStep()
    {
        // The dialogue box is closed first, and then the entry at _scenarioIndex picks which setup
        // to run.
        DialogueGUI.instance.CloseDialogue();
	
        DialogueInfo data = _scenario[_scenarioIndex];
        
        // 条件分岐
        switch(data._dialogue)
        {
        // Only a "Step1" entry does anything here; any other dialogue text just closes the box.
        case "Step1":
            
	        DuelX.CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;

            // 撃墜する敵４機ここから
            PlaneManager planeManager = PlaneManager.instance;

            // Each axis picks a sign with a coin flip, since Random.Range(0, 2) on ints returns 0
            // or 1. If CenterSquare were (10, 5), the plane spawns at one of (±10, ±5), with z
            // offset from the player by the gap distance for slot 1.
            PlaneInfo enemyInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai_Enemy1 = planeManager.CreateAIPlane(enemyInfo1, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
            ai_Enemy1.state = FighterState.Control;
            ai_Enemy1.Init(false);
            // Only this first enemy starts with its launcher on, so it is the one that can fire
            // when the wave begins.
            ai_Enemy1.EnableLauncher(true);

            // Step1 depends on lifeEnemyCount and enemys[0] reflecting each plane registered here.
            _playFighterManager.AddEnemy(ai_Enemy1, new FighterPlayInfo(ai_Enemy1, string.Empty, 0));
            
            
            PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai_Enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
            ai_Enemy2.state = FighterState.Control;
            // Enemies 2 to 4 are held with interval preservation against the player and have their
            // launchers off, until Step1 releases them one kill at a time.
            ai_Enemy2.SetIntervalPreservation(true, _player);
            ai_Enemy2.Init(false);
            ai_Enemy2.EnableLauncher(false);

            _playFighterManager.AddEnemy(ai_Enemy2, new FighterPlayInfo(ai_Enemy2, string.Empty, 0));
            
            PlaneInfo enemyInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai_Enemy3 = planeManager.CreateAIPlane(enemyInfo3, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
            ai_Enemy3.state = FighterState.Control;
            ai_Enemy3.SetIntervalPreservation(true, _player);
            ai_Enemy3.Init(false);
            ai_Enemy3.EnableLauncher(false);

            _playFighterManager.AddEnemy(ai_Enemy3, new FighterPlayInfo(ai_Enemy3, string.Empty, 0));
            
            PlaneInfo enemyInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            // The fourth enemy passes -1 to GetPlaneGapDistance, while the others pass 1 or 2, so
            // its z offset is computed from a different slot.
            DuelX.Fighter ai_Enemy4 = planeManager.CreateAIPlane(enemyInfo4, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
            ai_Enemy4.state = FighterState.Control;
            ai_Enemy4.SetIntervalPreservation(true, _player);
            ai_Enemy4.Init(false);
            ai_Enemy4.EnableLauncher(false);

            _playFighterManager.AddEnemy(ai_Enemy4, new FighterPlayInfo(ai_Enemy4, string.Empty, 0));
            // ここまで

            // ランク管理の設定
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                
            // 撃墜数の設定
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;            
                
            // 自機のコントロールを有効化
            _player.EnableLauncher(true);

            // From here on, Update calls Step1 once per frame.
            _playStepFunction = Step1;
            break;
        }
    }
	
    #endregion
	
    #region Function(MonoBehaviour)

    /// <summary>
    /// シナリオの処理中
    /// </summary>
    void Update()
    {
        // No step is assigned before the "Step1" dialogue, and none after a step clears it, so
        // Update does nothing.
        if(_playStepFunction == null) return;

        // The player is checked before the step runs, so losing the player ends the scenario as a
        // failure, with a 2-second delay, whichever wave is active.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }
		
    #endregion
    
    /// <summary>
    /// Per-frame check for the first wave; it either releases the next held enemy or builds the
    /// second wave and hands over to Step2.
    /// </summary>
    void Step1()
    {
        // The live count falls to the threshold after a kill. For example, 4 live with a threshold
        // of 3: one kill leaves 3, and 3 <= 3 fires.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Zero live enemies means the first wave is cleared, and the second wave is spawned
            // instead of releasing anyone.
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                // The step pointer is cleared while the wave is being built, and this same branch
                // sets it to Step2 at its end.
                _playStepFunction = null;
                
                // 撃墜する敵４機ここから
                PlaneManager planeManager = PlaneManager.instance;

                // 2
                PlaneInfo enemyInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(111));
                // Second-wave planes all use plane kind 111 and fixed ±25 coordinates on x and y
                // rather than CenterSquare, with each sign chosen by its own coin flip.
                DuelX.Fighter ai_Enemy1 = planeManager.CreateAIPlane(enemyInfo1, new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 1 ) ), true, null);
                ai_Enemy1.state = FighterState.Control;
                ai_Enemy1.Init(false);
                
                // Unlike the first wave, every second-wave plane is given the player as its
                // target.
                ai_Enemy1.SetTarget(_player);
                ai_Enemy1.EnableLauncher(true);
                ai_Enemy1._isPlayDataCalculator = true;

                _playFighterManager.AddEnemy(ai_Enemy1, new FighterPlayInfo(ai_Enemy1, string.Empty, 0));

                // 2
                PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(111));
                DuelX.Fighter ai_Enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 2 ) ), true, null);
                ai_Enemy2.state = FighterState.Control;
                ai_Enemy2.Init(false);
                // The later second-wave planes are held back with interval preservation and
                // launchers off, just as in the first wave, until Step2 releases them.
                ai_Enemy2.SetIntervalPreservation(true, _player);
                
                ai_Enemy2.SetTarget(_player);
                ai_Enemy2.EnableLauncher(false);

                _playFighterManager.AddEnemy(ai_Enemy2, new FighterPlayInfo(ai_Enemy2, string.Empty, 0));
                
                // 2
                PlaneInfo enemyInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(111));
                DuelX.Fighter ai_Enemy3 = planeManager.CreateAIPlane(enemyInfo3, new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 2 ) ), true, null);
                ai_Enemy3.state = FighterState.Control;
                ai_Enemy3.Init(false);
                ai_Enemy3.SetIntervalPreservation(true, _player);
                
                ai_Enemy3.SetTarget(_player);
                ai_Enemy3.EnableLauncher(false);

                _playFighterManager.AddEnemy(ai_Enemy3, new FighterPlayInfo(ai_Enemy3, string.Empty, 0));
                
                // 2
                PlaneInfo enemyInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(111));
                DuelX.Fighter ai_Enemy4 = planeManager.CreateAIPlane(enemyInfo4, new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( -1 ) ), true, null);
                ai_Enemy4.state = FighterState.Control;
                ai_Enemy4.Init(false);
                ai_Enemy4.SetIntervalPreservation(true, _player);
                
                ai_Enemy4.SetTarget(_player);
                ai_Enemy4.EnableLauncher(false);

                _playFighterManager.AddEnemy(ai_Enemy4, new FighterPlayInfo(ai_Enemy4, string.Empty, 0));
                
                // The threshold is reset for the fresh wave. With four new planes it becomes 3.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;      
                
                // Step2 runs from the next frame onward.
                _playStepFunction = Step2;
            }
            else
            {
                // Setting the target below the live count makes the next kill trigger a release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                // The first plane still registered is the one released. Interval preservation
                // ends, its launcher turns on and _isPlayDataCalculator is set.
                DuelX.Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
                ai._isPlayDataCalculator = true;
            }
        }
    }
    
    /// <summary>
    /// Per-frame check for the second wave. It has the same kill threshold logic as Step1, but
    /// clearing the wave ends the scenario with success.
    /// </summary>
    void Step2()
    {
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // No enemies left means the second wave is cleared; the result is stored, and the step
            // finishes after a 2-second delay.
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                // 成功
                _successResult = true;
                
                // 成功したので結果を保存
                SetResultScenario();
                 
                StepFinish(2f);
            }
            else
            {
                // Lowering the threshold to one below the new live count means only the next kill
                // releases another plane.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                DuelX.Fighter ai = _playFighterManager.enemys[0];
                // Here the released plane's state is also set to Control, which Step1's release
                // branch does not do.
                ai.state = FighterState.Control;
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
                ai._isPlayDataCalculator = true;
            }
        }    
    }    
}
