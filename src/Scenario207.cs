/*
 * Runs a timed dogfight scenario: a 180-second countdown to destroy a four-plane wave followed by
 * a three-plane wave. ScenarioStart sets the timer and shows the time UI, and the "Step1" dialogue
 * spawns the first wave and assigns Step1 for Update to call each frame. Both steps tick the timer
 * first and fail the scenario when it reaches zero. Otherwise, each kill releases the next held
 * enemy, and clearing a wave either spawns the next one or records success. FinishArrange hides
 * the time UI.
 */
using UnityEngine;

using DuelX;
using DuelX.SimpleMath;

/// <summary>
/// 制限時間3分で7機撃墜
/// </summary>
public class Scenario207 : Scenario 
{
    #region Member

    // マネージャ系クラス
    private PlayFighterManager _playFighterManager;

    // 自機クラス
    private DuelX.Fighter _player;
    
    // 撃墜計算用
    private int _enemyNextKillCount;
    
    /// <summary>
    /// Running total of enemies spawned across both waves: 4 after the first wave, then 4 + 3 = 7
    /// once the second wave is added.
    /// </summary>
    private int _totalTargetKillCount;
    
    #endregion
    
    #region Function(Scenario)

    /// <summary>
    /// シナリオの準備
    /// </summary>
    public override void ScenarioStart()
    {
        // The play state is entered before the manager and player are cached for every later step.
        StateBase.SwitchState(GameState.Play);
        
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        
        // The countdown is set in seconds, so 180 gives three minutes, and Step1 and Step2 both
        // draw it down.
        _remainTime = 180f;
        
        // The timer display is shown here and hidden again in FinishArrange.
        PlayGUI.playGUI.ShowTimeUI(true);
        
        // ジョイスティックの設定
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    /// <summary>
    /// 初期アレンジメントに変更を加える
    /// </summary>
    public override void FinishArrange()
    {
        // Hides the timer display that ScenarioStart turned on.
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// シナリオdialogue → dialogue
    /// </summary>
    public override void NextPlayStep()
    {
        // The box is closed first, and then the text of the entry at _scenarioIndex picks the
        // setup.
        DialogueGUI.instance.CloseDialogue();
	
        DialogueInfo data = _scenario[_scenarioIndex];
        
        // 条件分岐
        switch(data._dialogue)
        {
        // First-wave setup. Four enemies are spawned; only the first can fire, and the rest are
        // held near the player until released.
        case "Step1":
        
   	        DuelX.CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;

            // 撃墜する敵４機ここから
            PlaneManager planeManager = PlaneManager.instance;

            PlaneInfo enemyInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            // Each sign is a coin flip, since Random.Range(0, 2) returns 0 or 1, placing the plane
            // at a ±CenterSquare corner at a z offset from the player.
            DuelX.Fighter ai_Enemy1 = planeManager.CreateAIPlane(enemyInfo1, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
            ai_Enemy1.state = FighterState.Control;
            ai_Enemy1.Init(false);
            ai_Enemy1.EnableLauncher(true);

            _playFighterManager.AddEnemy(ai_Enemy1, new FighterPlayInfo(ai_Enemy1, string.Empty, 0));
            
            
            PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai_Enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
            ai_Enemy2.state = FighterState.Control;
            // Held enemies keep their interval from the player with launchers off, until a kill in
            // Step1 frees them.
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
            // Starts the total at the first wave's live count, which is 4 here.
            _totalTargetKillCount = _playFighterManager.lifeEnemyCount;   
                
            // 自機のコントロールを有効化
            _player.EnableLauncher(true);

            // Update calls Step1 each frame from now on, and the countdown starts running.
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
        // With no step assigned, the timer does not tick either, since only the steps decrement
        // it.
        if(_playStepFunction == null) return;

        // A missing player ends the scenario as a failure, checked before the timer or kill logic.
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
    /// Per-frame first-wave logic, with the timer handled first and then the kill threshold.
    /// </summary>
    void Step1()
    {
        // The timer is clamped at 0 so it can never show a negative value, and so the exact == 0f
        // test below is reached.
        _remainTime -= Time.deltaTime;
        
        if(_remainTime < 0f)
            _remainTime = 0f;
        
        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // The timeout is checked before kills, so if the last kill lands on the same frame the
        // time runs out, the scenario still fails.
        if(_remainTime == 0f)
        {
            _successResult = false;
            
            SetResultScenario();
                
            StepFinish(1f);
            return;
        }
        
        // For example, with 4 live and a threshold of 3, the first kill leaves 3, and 3 <= 3
        // fires.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                // The pointer is cleared while the second wave is built, and it is set to Step2 at
                // the end of this branch.
                _playStepFunction = null;
                
                // 撃墜する敵３機ここから
                PlaneManager planeManager = PlaneManager.instance;

                // 2
                PlaneInfo enemyInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // In the second wave, x flips between ±CenterSquare.x and y flips between fixed
                // ±25.
                DuelX.Fighter ai_Enemy1 = planeManager.CreateAIPlane(enemyInfo1, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 1 ) ), true, null);
                ai_Enemy1.state = FighterState.Control;
                ai_Enemy1.Init(false);
                ai_Enemy1.EnableLauncher(true);
                ai_Enemy1._isPlayDataCalculator = true;

                _playFighterManager.AddEnemy(ai_Enemy1, new FighterPlayInfo(ai_Enemy1, string.Empty, 0));

                // 2
                PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                DuelX.Fighter ai_Enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 2 ) ), true, null);
                ai_Enemy2.state = FighterState.Control;
                ai_Enemy2.SetIntervalPreservation(true, _player);
                ai_Enemy2.Init(false);
                ai_Enemy2.EnableLauncher(false);

                _playFighterManager.AddEnemy(ai_Enemy2, new FighterPlayInfo(ai_Enemy2, string.Empty, 0));
                
                // 2
                PlaneInfo enemyInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                DuelX.Fighter ai_Enemy3 = planeManager.CreateAIPlane(enemyInfo3, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? 25 : -25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 2 ) ), true, null);
                ai_Enemy3.state = FighterState.Control;
                ai_Enemy3.SetIntervalPreservation(true, _player);
                ai_Enemy3.Init(false);
                ai_Enemy3.EnableLauncher(false);

                _playFighterManager.AddEnemy(ai_Enemy3, new FighterPlayInfo(ai_Enemy3, string.Empty, 0));

                // ここまで
                
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;  
                // Adds the three new planes to the total, so it becomes 7 to match the seven kills
                // required overall.
                _totalTargetKillCount += _playFighterManager.lifeEnemyCount;
                
                _playStepFunction = Step2;
            }
            else
            {
                // The threshold is lowered to one below the live count, so only the next kill
                // releases another enemy.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                // The first plane still registered is released: its launcher turns on and its
                // interval hold ends.
                DuelX.Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
                ai._isPlayDataCalculator = true;
            }
        }
    }
    /// <summary>
    /// Per-frame second-wave logic. It follows the same order as Step1, with the timer first and
    /// then kills, but clearing this wave means success.
    /// </summary>
    void Step2()
    {
        _remainTime -= Time.deltaTime;
        
        if(_remainTime < 0f)
            _remainTime = 0f;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // Running out of time here also fails, even if only one enemy is left.
        if(_remainTime == 0f)
        {
            _successResult = false;
            
            SetResultScenario();
                
            StepFinish(1f);
            return;
        }
        
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // No enemies left within the time limit stores success and finishes after 2 seconds.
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
                // The threshold is reset to one below the live count before the next held plane is
                // freed.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                DuelX.Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
                ai._isPlayDataCalculator = true;
            }
        }    
    }    
}
