/*
 * Runs a two-phase scenario in which the player, given plane 122 and a fixed skill set, first
 * clears three AI fighters and then faces two special ships of plane entry 125. NextPlayStep
 * spawns each wave when the dialogue reaches "Step1" or "Step2" and starts the matching intro
 * coroutine, Direction or Direction2. Each coroutine locks the joystick, plays a camera sequence,
 * re-arms the player and then sets _playStepFunction, which Update calls every frame. Step1 arms
 * enemies one by one and finishes its phase without recording a result. Step2 records success when
 * its ships are gone, and Update records failure if the player fighter disappears.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;

public class Scenario86 : Scenario
{
    /// <summary>
    /// Set in ScenarioStart and shared by both phases for access to the player and the live-enemy
    /// list.
    /// </summary>
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;

    /// <summary>
    /// Used only by the first phase; Step2 checks for zero directly.
    /// </summary>
    private int _enemyNextKillCount = 0;

    public Scenario86()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        //プレイフィイターマネージャーの取得
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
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
        // Two dialogue keys drive the phases; any other entry just closes the dialogue.
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    //敵兵フィイターの生成
                    PlaneManager planeManager = PlaneManager.instance;

                    // x and y are each plus or minus CenterSquare, since Random.Range(0, 2) on
                    // ints yields 0 or 1; z is ahead of the player by GetPlaneGapDistance of the
                    // given argument.
                    PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init(false);

                    // The first enemy is given the player as its target after Init, while the
                    // other two get SetIntervalPreservation(true, _player) instead.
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
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    // Kill threshold. With 4 enemies it starts at 3 and is set one below the live
                    // count after each kill.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    // The player is disarmed until the Direction intro ends and re-enables the
                    // launcher.
                    _player.EnableLauncher(false);
                    //ステップ終了
                    StartCoroutine(Direction());
                }
                break;
            case "Step2":
                {
                    CamControl.camControl.camMode = CamMode.Normal; //Camera
                    // The player stays NonControl while the second wave spawns; Direction2
                    // switches it back to Control.
                    _player.state = FighterState.NonControl;//Player
                                                            //敵兵フィイターの生成
                    PlaneManager planeManager = PlaneManager.instance;
                    int playerLevel = _playFighterManager.playerPlayInfo._playerLevel;

                    // Both ships use plane entry 125 and are created through CreateAISpecialShip
                    // instead of CreateAIPlane.
                    PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(125));
                    Fighter enemy = planeManager.CreateAISpecialShip(enemyPlaneInfo,
                        new Vector3(-10f,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // These ships start in MoveTargetFinish rather than a mission-level state, and
                    // this phase does not call SetLevelOfDifficultyEnemys.
                    enemy.state = FighterState.MoveTargetFinish;
                    enemy.Init(false);
                    enemy.SetIntervalPreservation(true, _player);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(125));
                    enemy = planeManager.CreateAISpecialShip(enemyPlaneInfo,
                        new Vector3(10f,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,


                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    enemy.state = FighterState.MoveTargetFinish;
                    enemy.Init(false);
                    enemy.SetIntervalPreservation(true, _player);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                    StartCoroutine(Direction2());
                }
                break;
        }
    }

    void Update()
    {
        // Update does nothing until a coroutine assigns a step, so the camera intros run without
        // checks.
        if (_playStepFunction == null) { return; }
        //プレイヤーフィイターの生存確認
        if (_playFighterManager.player == null)
        {
            _successResult = false;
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
        // Input stays off for the whole intro and comes back only after Step1 is assigned.
        Joystick.joystick.EnableJoystick(false);
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 5f, 100f), _player.thisTrans);
        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        yield return new WaitForSeconds(1f);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Only enemy index 0 is armed here; the others wait for Step1 to promote them.
        _playFighterManager.enemys[0].EnableLauncher(true);
        _playStepFunction = Step1;
        Joystick.joystick.EnableJoystick(true);
    }

    private void Step1()
    {
        // Example with three live enemies: the threshold is 2. One kill drops the count to 2, the
        // threshold moves to 1, and the new index 0 enemy is armed. This repeats until the count
        // hits 0.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // This phase ends without setting _successResult or calling SetResultScenario;
                // only Step2 records success.
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter nextKillEnemy = _playFighterManager.enemys[0];
                nextKillEnemy.SetIntervalPreservation(false, null);
                nextKillEnemy.EnableLauncher(true);
            }
        }
    }

    /// <summary>
    /// 防衛戦
    /// </summary>
    private IEnumerator Direction2()
    {
        // Polls once a second while the player's breakOn flag is set, so the second intro waits
        // for that flag to clear.
        while (_player.breakOn)
        {
            yield return new WaitForSeconds(1f);
        }

        Joystick.joystick.EnableJoystick(false);
        CamControl cam = CamControl.camControl;
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 5f, 100f), _player.thisTrans);
        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        yield return new WaitForSeconds(1f);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Step2 replaces Step1 as the per-frame check only at the end of this intro.
        _playStepFunction = Step2;
        Joystick.joystick.EnableJoystick(true);
    }

    private void Step2()
    {
        // There is no per-kill promotion here; the phase is won as soon as the live count reaches
        // zero.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
    }
}
