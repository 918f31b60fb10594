/*
 * Runs a 180-second stage in two phases. After the "Step1" dialogue, Update calls Step1 every
 * frame; it counts down and, each time the live enemy count falls to the threshold, uses up one of
 * _killCount and either releases a held enemy or spawns a new pair. When _killCount reaches zero
 * it applies difficulty, releases a remaining enemy and switches to Step1_1, which succeeds once
 * all enemies are destroyed. Timing out in Step1 fails, timing out in Step1_1 succeeds only with
 * no enemies alive, and losing the player fails at any time.
 */
using UnityEngine;
using DuelX;
using Utility;
using System.Collections.Generic;

/// <summary>
/// 1-49 雾影危机
/// </summary>
public class Scenario149 : Scenario
{
    PlayFighterManager _playFighterManager = default(PlayFighterManager);
    Fighter _player = default(Fighter);
    private int _enemyNextKillCount = 0;    // 当前关卡的存活敌军剩余数量
    /// <summary>
    /// Counts threshold crossings in Step1, including the one that spawns the opening pair.
    /// Starting with none alive: 6→5 spawns a pair, 4 releases one, 3 spawns, 2 releases, 1 spawns,
    /// and 0 switches to Step1_1 with one enemy left.
    /// </summary>
    private int _killCount = 6;      // 需要击破的计划机编号
    public Scenario149()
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
        PlayGUI.playGUI.ShowTimeUI(true);       // 显示倒计时界面
        // Counted down by both Step1 and Step1_1, so the 180 s covers both phases.
        _remainTime = 180;                       // 设置以秒单位记录的倒计时时间
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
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
                // No enemies are created here; the first Step1 call finds the live count at or
                // below the starting threshold of 0 and spawns the opening pair.
                _playStepFunction = new EventCall(Step1);
                break;
        }
    }

    // Update is called once per frame
    new void Update()
    {
        // Step functions stay idle until the "Step1" dialogue installs one.
        if (_playStepFunction == null)  // 步骤未被设定
        {
            return;
        }
        // 自机不存在
        if (_playFighterManager.player == null)
        {
            // 失败处理
            _successResult = false; // 成功标志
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
        // 倒计时计算
        float deltaTime = Time.deltaTime;   // 游戏时间取得

        // 倒计时计算
        _remainTime -= deltaTime;   // 经过的游戏时间加算
        // Clamped so the `== 0` test below can match the float counter once it passes zero.
        if (_remainTime < 0)
        {
            _remainTime = 0;        // 倒计时时间达到0
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);  // 倒计时界面更新

        // 倒计时结束
        if (_remainTime == 0)
        {
            // 成功处理
            if (_killCount == 0)
            {
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _playStepFunction = new EventCall(Step1_1);
            }
            else
            {
                _successResult = false;  // 成功标志
                SetResultScenario();    // 自动设置剧本执行后的结果信息
                StepFinish(1.0f);       // 进入下一步骤
            }
            return; // 终止当前情况
        }

        // 次回敌机召唤条件确认
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Each crossing uses one count, whether it leads to a release or a new pair.
            _killCount--;
            // 需要击破的敌军数为0
            if (_killCount == 0)
            {
                // With no enemy left to release, the threshold keeps its last value, which is at
                // least 0, so Step1_1 sees 0 <= threshold and succeeds on its first call.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    List<Fighter> enemyFighterList = _playFighterManager.enemys;
                    Fighter enemyFighter1 = enemyFighterList[0];
                    enemyFighter1.SetIntervalPreservation(false, null);
                    enemyFighter1.EnableLauncher(true);
                    enemyFighter1.state = FighterState.Control;
                    enemyFighter1._isPlayDataCalculator = true;
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = new EventCall(Step1_1);
            }
            // 还有存活的敌军
            else if (_playFighterManager.lifeEnemyCount > 0)
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // The released enemy also gets Control state and play data calculation turned on.
                Fighter enemyFighter1 = _playFighterManager.enemys[0];
                enemyFighter1.SetIntervalPreservation(false, null);
                enemyFighter1.EnableLauncher(true);
                enemyFighter1.state = FighterState.Control;
                enemyFighter1._isPlayDataCalculator = true;
            }
            else
            {
                // Every enemy is gone but kills remain, so a new pair is spawned and CreateEnemy
                // resets the threshold.
                CreateEnemy();
            }
        }
    }

    /// <summary>
    /// 设置事件1
    /// </summary>
    void Step1_1()
    {
        // 倒计时计算
        float deltaTime = Time.deltaTime;   // 游戏时间取得

        // 倒计时计算
        _remainTime -= deltaTime;   // 经过的游戏时间加算
        if (_remainTime < 0)
        {
            _remainTime = 0;        // 倒计时时间达到0
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);  // 倒计时界面更新

        // 倒计时结束
        if (_remainTime == 0)
        {
            // 成功处理
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;  // 成功标志
                SetResultScenario();    // 自动设置剧本执行后的结果信息
                StepFinish(1.0f);       // 进入下一步骤
            }
            else
            {
                _successResult = false;  // 成功标志
                SetResultScenario();    // 自动设置剧本执行后的结果信息
                StepFinish(1.0f);       // 进入下一步骤
            }
            return; // 终止当前情况
        }

        // 次回敌机召唤条件确认
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // 还有存活的敌军
            if (_playFighterManager.lifeEnemyCount > 0)
            {
                // One enemy killed with others alive: the threshold drops by one and the enemy at
                // index 0 is released.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemyFighter1 = _playFighterManager.enemys[0];
                enemyFighter1.SetIntervalPreservation(false, null);
                enemyFighter1.EnableLauncher(true);
                enemyFighter1.state = FighterState.Control;
                enemyFighter1._isPlayDataCalculator = true;
            }
            else
            {
                // All enemies destroyed before the timer ends: success.
                _successResult = true;  // 成功标志
                SetResultScenario();    // 自动设置剧本执行后的结果信息
                StepFinish(1.0f);       // 进入下一步骤
                return; // 终止当前情况
            }
        }
    }

    /// <summary>
    /// Hides the countdown shown since ScenarioStart.
    /// </summary>
    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// 创造敌军
    /// </summary>
    void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;  // 取得飞机管理器

        PlaneInfo firstEnemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据

        // Unlike CenterSquare.x, x here is a fixed plus or minus 25, with the sign chosen at
        // random; y still uses the CenterSquare sign flip.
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

        PlaneInfo enemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据

        Fighter enemyFighter = planeManager.CreateAIPlane(
              enemyInfo
            , new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2))
            , true
            , null);
        enemyFighter.state = FighterState.Control;   // 设置飞机AI状态
        enemyFighter.Init();
        // The second enemy is held with interval preservation and is not given a launcher setting
        // here; release in Step1 or Step1_1 enables its launcher.
        enemyFighter.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(enemyFighter, new FighterPlayInfo(enemyFighter, string.Empty, 0));
        // Two new live enemies give threshold 1.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
