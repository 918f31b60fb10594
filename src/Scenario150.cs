/*
 * Runs a 240-second survival stage fought in waves of three. CreateEnemy spawns one active enemy
 * and two held in NonControl state with launchers off and play data calculation off. Step1 counts
 * down, releases the enemy at index 0 into Control each time the live count reaches the threshold,
 * and spawns a new trio once all are destroyed. Timing out succeeds and losing the player fails.
 */
using UnityEngine;
using DuelX;
using Utility;

/// <summary>
/// 1-50 雾中恶斗
/// </summary>
public class Scenario150 : Scenario
{
    PlayFighterManager _playFighterManager = default(PlayFighterManager);
    Fighter _player = default(Fighter);
    private int _enemyNextKillCount = 0;    // 当前关卡的存活敌军剩余数量
    public Scenario150()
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
        // Counted down each frame by Step1 after the "Step1" dialogue.
        _remainTime = 240;                       // 设置以秒单位记录的倒计时时间
        PlayGUI.playGUI.ShowTimeUI(true);       // 显示倒计时界面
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
                CreateEnemy();
                // Runs after CreateEnemy, so the first trio is already registered with the
                // manager.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                // Three live enemies give threshold 2.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);
                _playStepFunction = new EventCall(Step1);
                break;
        }
    }

    // Update is called once per frame
    new void Update()
    {
        // Idle until the "Step1" dialogue installs Step1.
        if (_playStepFunction == null)  // 步骤未被设定
        {
            return;
        }
        // 自机不存在
        if (_playFighterManager.player == null)
        {
            // 失败处理
            _successResult = false; // 成功标志
            // Player loss fails the stage after 2 s, even with time left.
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
        // Clamped so the exact `== 0` test below matches once the float passes zero.
        if (_remainTime < 0)
        {
            _remainTime = 0;        // 倒计时时间达到0
        }

        PlayGUI.playGUI.SetTimeLabel(_remainTime);  // 倒计时界面更新

        // 倒计时结束
        if (_remainTime == 0)
        {
            // 成功处理
            _successResult = true;  // 成功标志
            SetResultScenario();    // 自动设置剧本执行后的结果信息
            StepFinish(1.0f);       // 进入下一步骤
            return; // 终止当前情况
        }

        // 次回敌机召唤条件确认
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // 场上存活敌军数为0
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // All enemies destroyed with time left: a new trio is spawned, and CreateEnemy
                // resets the threshold to 2.
                CreateEnemy();
            }
            // 还有存活的敌军
            else
            {
                // Held enemies start in NonControl state with calculation off, so the release
                // restores Control state and sets the flag back on. Example: three alive give
                // threshold 2; one dies, so the threshold drops to 1 and index 0 is released.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemyFighter = _playFighterManager.enemys[0];
                enemyFighter.SetIntervalPreservation(false, null);
                enemyFighter.EnableLauncher(true);
                enemyFighter.state = FighterState.Control;
                enemyFighter._isPlayDataCalculator = true;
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

        // x is a random-sign 25 and y a random-sign CenterSquare.y; the gap argument sets distance
        // from the player along z.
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

        PlaneInfo secondEnemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据

        Fighter secondEnemyFighter = planeManager.CreateAIPlane(
              secondEnemyInfo
            , new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2))
            , true
            , null);
        // The second and third enemies are held: NonControl state, launcher off, interval
        // preservation toward the player and play data calculation off.
        secondEnemyFighter.state = FighterState.NonControl;   // 设置飞机AI状态
        secondEnemyFighter.Init();
        secondEnemyFighter.EnableLauncher(false);
        secondEnemyFighter.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(secondEnemyFighter, new FighterPlayInfo(secondEnemyFighter, string.Empty, 0));
        secondEnemyFighter._isPlayDataCalculator = false;

        PlaneInfo thirdEnemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据
        // The third enemy uses gap -1, where the other two use 1 and 2.
        Fighter thirdEnemyFighter = planeManager.CreateAIPlane(
              thirdEnemyInfo
            , new Vector3(Random.Range(0, 2) != 0 ? 25 : -25, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1))
            , true
            , null);
        thirdEnemyFighter.state = FighterState.NonControl;   // 设置飞机AI状态
        thirdEnemyFighter.Init();
        thirdEnemyFighter.EnableLauncher(false);
        thirdEnemyFighter.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(thirdEnemyFighter, new FighterPlayInfo(thirdEnemyFighter, string.Empty, 0));
        thirdEnemyFighter._isPlayDataCalculator = false;

        // Three live enemies give threshold 2.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
