/*
 * Runs a formation scenario with two phases, driven by dialogue entries. The "Step1" entry starts
 * the same two-wave kill loop used elsewhere: Update calls Step1 and then Step2 each frame, a kill
 * releases the next held enemy, and clearing the second wave records success. The "Step2" entry
 * clears the enemy list, spawns one non-controlled enemy aimed at the player, and starts
 * Direction. Direction waits and then shows a two-choice popup, and the choice runs either One or
 * Two. The choice is exposed through isResultAttack.
 */
using UnityEngine;
using System.Collections;

using DuelX;
using DuelX.SimpleMath;

/// <summary>
/// ３機編隊で敵を殲滅します
/// </summary>
public class Scenario206 : Scenario 
{
    #region Member

    // マネージャ系クラス
    private PlayFighterManager _playFighterManager;

    // 自機クラス
    private DuelX.Fighter _player;
    
    // 撃墜計算用
    private int _enemyNextKillCount;
    
    /// <summary>
    /// Set to true by One and false by Two, so it holds which popup choice the player made.
    /// </summary>
    private bool _isResultAttack;
    
    /// <summary>
    /// Read-only view of the popup choice; it stays false until One runs.
    /// </summary>
    public bool isResultAttack
    {
        get
        {
            return _isResultAttack;
        }
    } 
    
    #endregion
    
    #region Function(Scenario)

    /// <summary>
    /// シナリオの準備
    /// </summary>
    public override void ScenarioStart()
    {
        // The play state is entered before the manager and player are cached for the later steps
        // and coroutines.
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
            // Each coordinate sign is a coin flip from Random.Range(0, 2), giving one of the four
            // (±CenterSquare.x, ±CenterSquare.y) corners at a z offset from the player.
            DuelX.Fighter ai_Enemy1 = planeManager.CreateAIPlane(enemyInfo1, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
            ai_Enemy1.state = FighterState.Control;
            ai_Enemy1.Init(false);
            ai_Enemy1.EnableLauncher(true);

            // Step1's kill checks read lifeEnemyCount and enemys[0], so each plane has to be
            // registered here.
            _playFighterManager.AddEnemy(ai_Enemy1, new FighterPlayInfo(ai_Enemy1, string.Empty, 0));
            
            
            PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai_Enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
            ai_Enemy2.state = FighterState.Control;
            // This enemy is held with interval preservation and has its launcher off until a kill
            // in Step1 releases it.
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
                
            // 自機のコントロールを有効化
            _player.EnableLauncher(true);

            // Update calls Step1 every frame from now on.
            _playStepFunction = Step1;
            break;
            
            // Second-phase setup. It resets the enemy list and places a single enemy, then leaves
            // the player's next move to the popup flow.
            case "Step2":
            
            // 自機以外初期化
            _playFighterManager.InitEnemyList();
            
            // 3
            PlaneManager planeManager1 = PlaneManager.instance;

            PlaneInfo enemyInfo5 = new PlaneInfo(planeManager1.GetPlaneInfo(111));
            // x is a coin flip between 25 and -25, while y is fixed at 25.
            DuelX.Fighter ai_Enemy5 = planeManager1.CreateAIPlane(enemyInfo5, new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, 25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( 1 ) ), true, null);
            // Unlike the earlier enemies, this plane starts NonControl, and no launcher call is
            // made for it here.
            ai_Enemy5.state = FighterState.NonControl;
            ai_Enemy5.Init(false);
            ai_Enemy5.SetTarget(_player);
            ai_Enemy5.SetIntervalPreservation(true, _player);
            // _isPlayDataCalculator is set on this plane at spawn, whereas held enemies only get
            // it set when they are released.
            ai_Enemy5._isPlayDataCalculator = true;

            _playFighterManager.AddEnemy(ai_Enemy5, new FighterPlayInfo(ai_Enemy5, string.Empty, 0));
            
            // 操作のコントロールを無効化、敵の編隊が接触したら有効化します
            _player.SetMoveTarget(Vector2.zero);
            StartCoroutine(Direction());
            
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
        // Update does nothing until a step is assigned, or after one is cleared.
        if(_playStepFunction == null) return;

        // A missing player is treated as failure, with the result stored and a 2-second finish,
        // before any step logic runs.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        // Calls whichever step is currently assigned: Step1 or Step2.
        _playStepFunction();
    }
	
    #endregion
    
    /// <summary>
    /// Per-frame first-wave check. A kill releases the next held enemy, and clearing the wave
    /// spawns the second and switches to Step2.
    /// </summary>
    void Step1()
    {
        // For example, with 4 live and a threshold of 3, one kill leaves 3, which meets the
        // threshold.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                // The pointer is cleared while the new wave is built, and this same branch sets it
                // to Step2 before returning.
                _playStepFunction = null;
                
                // 撃墜する敵４機ここから
                PlaneManager planeManager = PlaneManager.instance;

                // 2
                PlaneInfo enemyInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // In this wave, x still flips between ±CenterSquare.x, but y flips between ±25.
                // The fourth plane below uses ±CenterSquare.y instead.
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
                
                // 2
                PlaneInfo enemyInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                DuelX.Fighter ai_Enemy4 = planeManager.CreateAIPlane(enemyInfo4, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance( -1 ) ), true, null);
                ai_Enemy4.state = FighterState.Control;
                ai_Enemy4.SetIntervalPreservation(true, _player);
                ai_Enemy4.Init(false);
                ai_Enemy4.EnableLauncher(false);

                _playFighterManager.AddEnemy(ai_Enemy4, new FighterPlayInfo(ai_Enemy4, string.Empty, 0));

                // ここまで
                
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;      
                
                _playStepFunction = Step2;
            }
            else
            {
                // The threshold drops to one below the current live count, for example 3 live
                // gives 2.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                // The first registered plane still alive is released: its launcher turns on and it
                // stops holding its interval.
                DuelX.Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
                ai._isPlayDataCalculator = true;
            }
        }
    }
    
    /// <summary>
    /// Per-frame second-wave check. It releases the next held plane on each kill and finishes with
    /// success once none are left.
    /// </summary>
    void Step2()
    {
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The last kill stores a successful result and finishes the step after 2 seconds.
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
                // The threshold is reset to one below the live count, so only the next kill
                // releases another plane.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                DuelX.Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
                ai._isPlayDataCalculator = true;
            }
        }    
    }
    
    #region IEnumerator

    /// <summary>
    /// Turns off the player's launcher, waits 7 seconds, and then shows a Yes/No popup with two
    /// localized lines labelled "1" and "2". Choosing "1" starts One and choosing "2" starts Two.
    /// </summary>
    IEnumerator Direction()
    {
        _player.EnableLauncher(false);
        
        yield return new WaitForSeconds(7f);
        
        // The popup message numbers the two localized texts as "1 ) …" and "2 ) …" so they match
        // the button labels "1" and "2".
        MessageBox.instance.YesNoPopup(string.Format("1 ) {0}\n\n2 ) {1}", TextLanguage.GetText("206_1"), TextLanguage.GetText("206_2")), "1", "2", (EventCall)delegate() 
        {
            StartCoroutine(One());   
        }, 
        (EventCall)delegate()
        {
            StartCoroutine(Two());
        }, 
        NGUIText.Alignment.Left, 25, "icon_exclamation");
    }
    
    /// <summary>
    /// Path for choice 1. It records the attack choice, gives the player back launcher and control,
    /// waits 2 seconds, then polls once a second until the enemy reference compares equal to null
    /// before finishing.
    /// </summary>
    IEnumerator One()
    {
        _isResultAttack = true;
        // player control enable
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;

        // enemy
        DuelX.Fighter ai = _playFighterManager.enemys[0];
        
        yield return new WaitForSeconds(2f);
        
        // A destroyed Unity object compares equal to null, so this loop ends once the enemy is
        // destroyed.
        while(ai != null)
        {
            yield return new WaitForSeconds(1f);
        }
        
        StepFinish(2f);
    }
    
    /// <summary>
    /// Path for choice 2. It disables the joystick, records the non-attack choice, and finishes the
    /// step after a 2-second wait plus a 1-second delay.
    /// </summary>
    IEnumerator Two()
    {
        Joystick.joystick.EnableJoystick(false);
        
        _isResultAttack = false;
    
        yield return new WaitForSeconds(2f);
        
        StepFinish(1f);
    }
    #endregion 
}
