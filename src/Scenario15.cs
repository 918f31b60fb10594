/*
 * Runs an untimed stage in which three enemies spawned at the "Step1" dialogue must all be
 * destroyed. The first attacks the player at once, while the other two wait with launchers off and
 * interval preservation on. Each time the live count drops to the threshold, Step1 releases the
 * enemy at index 0, and it reports success when none remain. Update fails the stage if the player
 * is lost.
 */
using UnityEngine;
using DuelX;
using Utility;
using System.Collections.Generic;

public class Scenario15 : Scenario
{
    PlayFighterManager _playFighterManager = default(PlayFighterManager);
    Fighter _player = default(Fighter);
    private int _enemyNextKillCount = 0;    // 当前关卡的存活敌军剩余数量
    public Scenario15()
    {
    }

    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        StateBase.SwitchState(GameState.Play);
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
                PlaneManager planeManager = PlaneManager.instance;  // 取得飞机管理器

                // Each enemy gets a random-sign x and y from CenterSquare and sits ahead of the
                // player by gap 1, 2 and 3 in turn.
                Fighter firstEnemyFightter = planeManager.CreateAIPlane(
                      new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()))
                    , new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1))
                    , true
                    , null);
                // 冲着玩家
                firstEnemyFightter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                // Init runs after the state chosen by GetMissionLevelFighterState from HitToMove,
                // NoControlAttack and Control is assigned; the second and third enemies follow the
                // same order.
                firstEnemyFightter.Init();
                firstEnemyFightter.EnableLauncher(true);
                // Only this enemy is given the player as target and starts with its launcher on.
                firstEnemyFightter.SetTarget(_player);
                _playFighterManager.AddEnemy(firstEnemyFightter, new FighterPlayInfo(firstEnemyFightter, string.Empty, 0));
                Fighter secondEnemyFightter = planeManager.CreateAIPlane(
                      new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()))
                    , new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2))
                    , true
                    , null);
                // 冲着玩家
                secondEnemyFightter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                // The second and third enemies start held with launchers off until Step1 releases
                // them.
                secondEnemyFightter.SetIntervalPreservation(true, _player);
                secondEnemyFightter.Init();
                secondEnemyFightter.EnableLauncher(false);
                _playFighterManager.AddEnemy(secondEnemyFightter, new FighterPlayInfo(secondEnemyFightter, string.Empty, 0));

                Fighter thirdEnemyFightter = planeManager.CreateAIPlane(
                      new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()))
                    , new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3))
                    , true
                    , null);
                // 冲着玩家
                thirdEnemyFightter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                thirdEnemyFightter.SetIntervalPreservation(true, _player);
                thirdEnemyFightter.Init();
                thirdEnemyFightter.EnableLauncher(false);
                _playFighterManager.AddEnemy(thirdEnemyFightter, new FighterPlayInfo(thirdEnemyFightter, string.Empty, 0));

                // Applied after all three enemies are registered with the manager.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                // Taken from the list count rather than lifeEnemyCount; three enemies give
                // threshold 2.
                _enemyNextKillCount = _playFighterManager.enemys.Count - 1;
                // The player can fire only from this step on.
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
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // 场上存活敌军数为0
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Clearing the step function makes Update return early from the next frame on, so
                // success is reported once.
                _playStepFunction = null; // 步骤执行处理清除
                // 成功处理
                _successResult = true;  // 成功标志
                SetResultScenario();    // 自动设置剧本执行后的结果信息
                StepFinish(2.0f);       // 进入下一步骤
            }

            // 还有存活的敌军
            else
            {
                // Example: three alive give threshold 2; one dies, so the threshold becomes 1 and
                // index 0 is released; the next kill gives 0, and the last kill succeeds.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                List<Fighter> enemyFighterList = _playFighterManager.enemys;
                Fighter enemyFighter = enemyFighterList[0];
                enemyFighter.SetIntervalPreservation(false, null);
                enemyFighter.EnableLauncher(true);
            }
        }
    }
}
