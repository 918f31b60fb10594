/*
 * Runs an untimed stage of single-enemy waves. After the "Step1" dialogue, Step1 compares the live
 * count with the threshold using equality; at each match it uses up one of _killCount and spawns
 * one enemy. Once _killCount is already zero at a match, it applies difficulty and switches to
 * Step1_1, which succeeds when no enemies remain. Update fails the stage if the player is lost.
 */
using UnityEngine;
using DuelX;
using Utility;
using System.Collections.Generic;

/// <summary>
/// 1-51 强袭
/// </summary>
public class Scenario151 : Scenario
{
    PlayFighterManager _playFighterManager = default(PlayFighterManager);
    Fighter _player = default(Fighter);
    private int _enemyNextKillCount = 0;    // 当前关卡的存活敌军剩余数量
    /// <summary>
    /// Starting with none alive, six enemies appear in turn: 6→5 spawns the first, and each kill
    /// spawns the next down to 0, after which the next kill moves play to Step1_1.
    /// </summary>
    private int _killCount = 6;      // 需要击破的计划机编号
    public Scenario151()
    {
    }

    /// <summary>
    /// Scenarios the start.
    /// </summary>
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);  // 切换到游戏状态
        _playFighterManager = PlayFighterManager.instance;  // 取得流程控制对象
        _player = _playFighterManager.player;   // 取得玩家对象
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    /// <summary>
    /// Nexts the play step.
    /// </summary>
    /// <seealso cref="DuelX.FighterState"/>
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();   // 对话框关闭
        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                _player.EnableLauncher(true);
                // No enemies are created here; the first Step1 call finds the live count equal to
                // the starting threshold of 0 and spawns the first enemy.
                _playStepFunction = new EventCall(Step1);
                break;
        }
    }

    // Update is called once per frame
    new void Update()
    {
        if (_playStepFunction == null)  // 步骤未被设定
        {
            return;
        }
        // 自机不存在
        if (_playFighterManager.player == null)
        {
            // 失败处理
            _successResult = false; // 成功标志
            // Player loss fails the stage after 2 s.
            SetResultScenario();    // 自动设置剧本执行后的结果信息
            StepFinish(2.0f);       // 进入下一步骤
            return;
        }
        _playStepFunction();
    }

    /// <summary>
    /// 设置事件1
    /// </summary>
    void Step1()
    {
        // 次回敌机召唤条件确认
        if (_playFighterManager.lifeEnemyCount == _enemyNextKillCount)
        {
            // 需要击破的敌军数为0
            if (_killCount == 0)
            {
                // Applied only after the last wave. An enemy is released if any is alive;
                // otherwise the threshold stays 0 and Step1_1 succeeds on its next call.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    List<Fighter> enemyFighterList = _playFighterManager.enemys;
                    Fighter enemyFighter1 = enemyFighterList[0];
                    enemyFighter1.SetIntervalPreservation(false, null);
                    enemyFighter1.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = new EventCall(Step1_1);
            }

            // 还有需要击破的敌军
            else
            {
                // Decremented before spawning, so the count already includes the enemy about to
                // appear.
                _killCount--;
                CreateEnemy();
            }
        }
    }

    /// <summary>
    /// 设置事件1
    /// </summary>
    void Step1_1()
    {
        // 次回敌机召唤条件确认
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // 场上存活敌军数为0
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // 成功处理
                _successResult = true;  // 成功标志
                // Every enemy gone: success is reported.
                SetResultScenario();    // 自动设置剧本执行后的结果信息
                StepFinish(2.0f);       // 进入下一步骤
            }
            else
            {
                // Others are still alive, so the threshold drops and the enemy at index 0 is
                // released.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemyFighter1 = _playFighterManager.enemys[0];
                enemyFighter1.SetIntervalPreservation(false, null);
                enemyFighter1.EnableLauncher(true);
                enemyFighter1._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// 创造敌军
    /// </summary>
    void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;  // 取得飞机管理器

        PlaneInfo firstEnemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据
        // x is a random-sign 25 and y a random-sign CenterSquare.y, placed ahead of the player by
        // gap 1.
        Fighter firstEnemyFighter = planeManager.CreateAIPlane(
              firstEnemyInfo
            , new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1))
            , true
            , null);
        firstEnemyFighter.state = FighterState.Control;   // 设置飞机AI状态
        firstEnemyFighter.Init();
        firstEnemyFighter.EnableLauncher(true);
        _playFighterManager.AddEnemy(firstEnemyFighter, new FighterPlayInfo(firstEnemyFighter, string.Empty, 0));
        firstEnemyFighter._isPlayDataCalculator = true;

        // With one live enemy this gives 0, so its death matches the equality test in Step1.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
