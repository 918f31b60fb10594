/*
 * Runs a single-phase scenario in which the player, re-equipped with plane 122 and a fixed skill
 * set, fights four AI fighters spawned around it. ScenarioStart prepares the player, GUI and
 * joystick, and NextPlayStep reacts to the "Step1" dialogue entry by spawning the wave and
 * starting the Direction coroutine. Direction plays a short camera intro and only then assigns
 * Step1 to _playStepFunction, which Update calls every frame. Step1 arms one enemy at a time as
 * the live count falls. The scenario succeeds when no enemies are left and fails when the player
 * fighter is gone.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;

public class Scenario85 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart; every other method reads the player and the enemy list through it,
    /// so ScenarioStart has to run first.
    /// </summary>
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;

    /// <summary>
    /// Live-enemy count at which Step1 next reacts; it is set to one below the live count after the
    /// wave spawns and again after each handled kill.
    /// </summary>
    private int _enemyNextKillCount = 0;

    public Scenario85()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        //プレイフィイターマネージャーの取得
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        //プレイヤーフィイターの初期化
        PlaneInfo itemPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122));//U314ヴィゴーレ
        itemPlaneInfo.SetSkillKinds(new List<SkillKind>() { SkillKind.Rolling, SkillKind.SkyMine, SkillKind.PlasmaGatlingGun, SkillKind.Empty });
        itemPlaneInfo.skillOpenCount = 3;
        _player.planeInfo = itemPlaneInfo;
        //UIの初期化
        PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);
        //ゲームパットの初期化
        Joystick.joystick.Init();
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // Only a dialogue entry whose text is "Step1" triggers anything; any other entry just
        // closes the dialogue.
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    //敵兵フィイターの生成
                    PlaneManager planeManager = PlaneManager.instance;

                    // Random.Range(0, 2) on ints returns 0 or 1, so x and y are each +CenterSquare
                    // or -CenterSquare with even odds, placing the enemy at one of four corners; z
                    // is the player's depth plus GetPlaneGapDistance of the given argument.
                    PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // MissionLevelSystem picks one of these three candidate states for the enemy.
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init(false);

                    // The first enemy gets the player as its target after Init and no
                    // SetIntervalPreservation call, unlike the other three, which get
                    // SetIntervalPreservation(true, _player) before Init.
                    enemy.SetTarget(_player);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy,string.Empty,0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                    // Difficulty is applied once all four enemies are registered with the manager.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    // Example: with four live enemies the threshold becomes 3, so Step1 first acts
                    // when the count falls to 3.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    //ステップ終了
                    StartCoroutine(Direction());
                }
                break;
        }
    }

    void Update()
    {
        // _playStepFunction stays null until Direction finishes its intro, so nothing is checked
        // during the camera sequence.
        if (_playStepFunction == null) { return; }
        //プレイヤーフィイターの生存確認
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            // A missing player fighter marks the scenario as failed; the result is recorded and
            // the step finishes after 2 seconds.
            SetResultScenario();
            StepFinish(2f);
            return;
        }
        //プレイステップを実行していく
        _playStepFunction();
    }

    /// <summary>
    /// ステップ１は標準移動
    /// </summary>
    private IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // The camera is held at a point offset (5, 5, 100) from the player while aimed at the
        // player's transform for 4 seconds, then follows the player for 1 second.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 5f, 100f), _player.thisTrans);
        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        yield return new WaitForSeconds(1f);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Only the enemy at index 0 gets its launcher enabled here; the rest stay unarmed until
        // Step1 promotes them.
        _playFighterManager.enemys[0].EnableLauncher(true);
        // Assigned last so that Update starts running Step1 only once the player and the first
        // enemy can fire.
        _playStepFunction = Step1;
    }

    private void Step1()
    {
        // Reacts when the live count reaches or drops below the expected value, which may skip
        // steps if several enemies fall in the same frame.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // All enemies gone counts as a win.
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Trace: at threshold 3, a kill drops the count to 3 and the threshold moves to 2.
                // Whichever fighter now sits at index 0 of the enemy list then has its interval
                // preservation cleared and its launcher enabled.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter nextKillEnemy = _playFighterManager.enemys[0];
                nextKillEnemy.SetIntervalPreservation(false, null);
                nextKillEnemy.EnableLauncher(true);
            }
        }
    }
}
