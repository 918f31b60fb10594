/*
 * Runs a stage in three dialogue-driven steps: a scripted scene in which a special ship is placed
 * ahead of the player, hit by ground-fired laser missiles and destroyed, then a 120-second
 * survival fight. NextPlayStep picks the step from the current dialogue entry's text; "Step1" and
 * "Step2" each start a camera coroutine that ends with StepFinish(0), and "Step3" hands control to
 * the player. CreateEnemy installs Step1, which Update then calls every frame to count the timer
 * down and feed enemies in pairs. FinishArrange removes the scripted objects and hides the timer.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using Utility;

/// <summary>
/// 1-48 艇母停泊
/// </summary>
public class Scenario148 : Scenario
{
    PlayFighterManager _playFighterManager = default(PlayFighterManager);
    Fighter _player = default(Fighter);
    /// <summary>
    /// Kill threshold: once the live enemy count falls to this value, Step1 either releases the
    /// next held enemy or, at zero, spawns a new pair. It is reset to the live count minus one
    /// whenever enemies are added or released.
    /// </summary>
    private int _enemyNextKillCount = 0;    // 当前关卡的存活敌军剩余数量
    /// <summary>
    /// Seconds between pooled explosion spawns in TargetEffect; at 60 frames per second (about
    /// 0.0167 s a frame) one spawns roughly every 12 frames.
    /// </summary>
    private float _effectDelay = 0.2f;

    /// <summary>
    /// Created in the "Step1" branch and killed at the end of Direction2; FinishArrange destroys
    /// its object if the field is still set.
    /// </summary>
    private Fighter _specialShip = null;        // 拥有特殊技能的战机
    private GroundAttaker _attackGround = null; // 战场攻击点
    /// <summary>
    /// Frame time accumulated toward _effectDelay; it is a field, so the total carries over between
    /// TargetEffect calls.
    /// </summary>
    private float _currentDelay = 0;            // 间隔

    public Scenario148()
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
        // Inherited countdown field; Step1 subtracts frame time from this value.
        _remainTime = 120;                       // 设置以秒单位记录的倒计时时间
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    /// <summary>
    /// Nexts the play step.
    /// </summary>
    /// <seealso cref="DuelX.FighterState"/>
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();   // 对话框关闭
        // The current dialogue entry's text selects the step; entries whose text matches no case
        // fall through the switch and do nothing.
        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
            case "Step1":
                {
                    PlaneManager planeManager = PlaneManager.instance;  // 取得飞机管理器
                    PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(127));
                    // Places the special ship at x 0, y 25, ahead of the player along z by
                    // GetPlaneGapDistance(2).
                    _specialShip = planeManager.CreateAISpecialShip(
                          info
                        , new Vector3(0, 25, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2))
                        , true
                        , null);
                    _specialShip.state = FighterState.Continue;
                    // Its launcher stays off for the whole scripted scene; it is never re-enabled
                    // before the ship is killed in Direction2.
                    _specialShip.EnableLauncher(false);
                    StartCoroutine(Direction());
                }
                break;
            case "Step2":
                StartCoroutine(Direction2());
                break;
            case "Step3":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                // CreateEnemy also installs Step1 as the step function, so the countdown and the
                // failure check in Update start only once this step runs.
                CreateEnemy();
                // Runs after CreateEnemy, so the new pair is already registered with the manager
                // when difficulty is applied.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Clamped so an empty field gives 0 rather than -1; with the usual two live
                // enemies the threshold is 1.
                if (_enemyNextKillCount < 0)
                {
                    _enemyNextKillCount = 0;
                }
                _player.EnableLauncher(true);
                break;
        }
    }

    // 演出效果设定
    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(-0.2f, 0.5f, 0.1f);
        // Fixes the camera on the special ship, offset along targetToCamDir and rotated to look
        // back along the opposite direction.
        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 90, Quaternion.LookRotation(-targetToCamDir));
        _specialShip.SetMoveTarget(Vector2.zero);
        // Holds the fixed shot for 1 s, then moves the camera and waits 3 s more before ending
        // this step with StepFinish(0).
        yield return new WaitForSeconds(1);
        cam.SetFixedTargetMove(targetToCamDir, 30, 0.4f);
        yield return new WaitForSeconds(3);
        StepFinish(0);
    }

    // 演出效果设定
    IEnumerator Direction2()
    {
        // Switched off for the scene and switched back on just before the killing Damage call near
        // the end of this coroutine.
        _specialShip._isPlayDataCalculator = false;
        yield return new WaitForSeconds(1);
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(-0.2f, 0.4f, -1);
        cam.SetFixedTargetMove(targetToCamDir, 45, 0.4f);
        _attackGround = GroundAttaker.Create();
        // The attacker is placed at GetPlaneGapDistance(6) before the 5 s wait, so it exists
        // before the missiles are fired.
        _attackGround.distance = Calculator.GetPlaneGapDistance(6);
        yield return new WaitForSeconds(5);
        string missileName = BulletKind.LaserCannonBullet.ToString();
        _attackGround._attackTarget = _specialShip;
        // Two MissileFire calls share one target and use the enum name of LaserCannonBullet as the
        // missile name; they differ only in the last argument.
        _attackGround.MissileFire(15, missileName, 0.4f);
        _attackGround.MissileFire(15, missileName, 0.3f);
        // Vector3 is a struct, so these assignments change only this local value, which becomes
        // the direction for the next camera move.
        targetToCamDir.x = 0.5f;
        targetToCamDir.y = 0.4f;
        targetToCamDir.z = 1;
        yield return new WaitForSeconds(3);
        cam.SetFixedTargetMove(targetToCamDir, 55, 0.4f);
        yield return new WaitForSeconds(3);
        // The explosion runs 3 s as its own coroutine; the following 3.4 s wait lets it finish
        // before the ship takes damage.
        StartCoroutine(TargetExplosionEffect(_specialShip.thisTrans, 3.0f));
        yield return new WaitForSeconds(3.4f);
        _specialShip._isPlayDataCalculator = true;
        // Damage equal to the ship's full totalHp from its plane info.
        _specialShip.Damage(null, _specialShip.planeInfo.totalHp);
        yield return new WaitForSeconds(2);
        // Cleanup order: remove the ground attacker, return the camera to normal mode following
        // the player, then end the step.
        Destroy(_attackGround.gameObject);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        StepFinish(0);
    }

    /// <summary>
    /// Coroutines function for showing the effect of targetting.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="time">Time.</param>
    IEnumerator TargetExplosionEffect(Transform target, float time)
    {
        //显示爆炸效果
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Particle/Large_Explosive_Wave"));
        // Parented to the target at local zero so the wave follows it; the 5 s Destroy removes it
        // even though the loop below stops after `time` seconds.
        obj.transform.parent = target;
        obj.transform.localPosition = Vector3.zero;
        Destroy(obj, 5f);

        // Each end of frame subtracts deltaTime and asks TargetEffect for a burst; with time 3.0
        // at 60 frames per second that is about 180 passes and about 15 pooled explosions.
        while (time > 0)
        {
            yield return new WaitForEndOfFrame();

            time -= Time.deltaTime;
            //显示爆炸效果
            TargetEffect(target.position, Time.deltaTime);

        }
    }

    /// <summary>
    /// Shows the target boom.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="deltaTime">Delta time.</param>
    void TargetEffect(Vector3 position, float deltaTime)
    {
        // Explosions land at random points within a sphere of radius 15 around the position.
        float showRange = 15f;
        _currentDelay += deltaTime;
        // On reaching the delay the accumulator is reset to 0, not reduced by the delay, so any
        // overshoot is dropped.
        if (_currentDelay >= _effectDelay)
        {
            _currentDelay = 0;
            PoolingSystem.Instance.InstantiateAPS(
                "SpecialShipExplosion", position + UnityEngine.Random.insideUnitSphere * showRange,
                Quaternion.identity);
        }
    }

    // Update is called once per frame
    new void Update()
    {
        // `new` hides the base Update. Nothing runs until a step function is installed, so the
        // failure check stays idle during the scripted scenes.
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
        // Clamping lets the `== 0` test below match once the float passes zero; for example 0.01
        // left minus a 0.0167 s frame gives -0.0067, which is stored as 0.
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
                // Last enemy gone: a fresh pair is spawned, and CreateEnemy reinstalls Step1 right
                // after this field is cleared.
                _playStepFunction = null; // 步骤执行处理清除
                CreateEnemy();
            }

            // 还有存活的敌军
            else
            {
                // One enemy remains, so the enemy at index 0 of the manager's list is released.
                // Example: the pair gives threshold 1; one dies, 1 <= 1, so the threshold becomes
                // 0 and the survivor fires.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemyFighter = _playFighterManager.enemys[0];
                enemyFighter.SetIntervalPreservation(false, null);
                enemyFighter.EnableLauncher(true);
                enemyFighter._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// 创造敌军
    /// </summary>
    void CreateEnemy()
    {
        // Spawns an active enemy and a second one held back with SetIntervalPreservation(true,
        // _player) and its launcher off until Step1 releases it.
        PlaneManager planeManager = PlaneManager.instance;  // 取得飞机管理器

        PlaneInfo firstEnemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据
        // Random.Range with int arguments returns 0 or 1, so x and y each take the plus or minus
        // CenterSquare value with even odds; z lies ahead of the player by gap 1, and by gap 2 for
        // the second enemy.
        Fighter firstEnemyFighter = planeManager.CreateAIPlane(
              firstEnemyInfo
            , new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1))
            , true
            , null);
        firstEnemyFighter.state = FighterState.Control;   // 设置飞机AI状态
        firstEnemyFighter.Init();
        firstEnemyFighter.EnableLauncher(true);
        firstEnemyFighter._isPlayDataCalculator = true;
        _playFighterManager.AddEnemy(firstEnemyFighter, new FighterPlayInfo(firstEnemyFighter, string.Empty, 0));

        PlaneInfo enemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));   // 根据飞机编号取得对应的飞机数据
        Fighter enemyFighter = planeManager.CreateAIPlane(
              enemyInfo
            , new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2))
            , true
            , null);
        enemyFighter.state = FighterState.Control;   // 设置飞机AI状态
        enemyFighter.SetIntervalPreservation(true, _player);
        enemyFighter.Init();
        enemyFighter.EnableLauncher(false);
        _playFighterManager.AddEnemy(enemyFighter, new FighterPlayInfo(enemyFighter, string.Empty, 0));

        // Two new live enemies give threshold 1, so Step1 reacts to the first kill.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        _playStepFunction = new EventCall(Step1);
    }

    public override void FinishArrange()
    {
        // Hides the timer and destroys the scripted objects if their fields are still set.
        PlayGUI.playGUI.ShowTimeUI(false);
        if (_specialShip != null)
        {
            Destroy(_specialShip.gameObject);
        }

        if (_attackGround != null)
        {
            Destroy(_attackGround.gameObject);
        }
    }
}
