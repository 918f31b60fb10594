/*
 * Runs a four-enemy elimination stage with the player in plane kind 122 and three of four skill
 * slots open. When the "Step1" dialogue entry arrives, the player is put under control at once but
 * with the launcher off, four AI fighters are spawned unarmed, and Direction runs a five-second
 * camera sequence. That sequence then arms the player and enemys[0] and assigns Step1. Step1 arms
 * one more enemy each time the live count drops and succeeds when it reaches zero. Update fails
 * the stage if the player fighter becomes null after a step function has been set.
 */
using System;
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public class Scenario82 : Scenario
{
    PlayFighterManager _playFighterManager;
    DuelX.Fighter _player;

    /// <summary>
    /// This is the live-enemy threshold that Step1 compares against. It starts one below the count
    /// after spawning and is moved one below the count after each match.
    /// </summary>
    int _enemyNextKillCount;





    public override void ScenarioStart()
    {
        #region 初期化処理

        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        PlaneInfo playerPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122));
        playerPlaneInfo.SetSkillKinds(new List<SkillKind>() { SkillKind.SpinDivision, SkillKind.Rolling, SkillKind.PlasmaGatlingGun, SkillKind.Empty });
        // The fourth skill slot holds SkillKind.Empty and stays closed, since only three are
        // opened.
        playerPlaneInfo.skillOpenCount = 3;
        _player.planeInfo = playerPlaneInfo;

        PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);

        Joystick.joystick.Init();
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        #endregion
    }


    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo info = _scenario[_scenarioIndex];

        if (info._dialogue == "Step1")
        {
            CamControl.camControl.camMode = CamMode.Normal;
            // The player has control here while the launcher stays off until Direction finishes,
            // so the player can move during the opening shot but not fire.
            _player.state = FighterState.Control;

            PlaneManager planeManager = PlaneManager.instance;

            PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                    Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                true
            );
            // MissionLevelSystem chooses this state from NoControlAttack, NoControlAttack and
            // Control.
            ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
            ai.Init(false);
            // Enemies spawn unarmed; Direction arms the first listed one and Step1 arms the rest
            // one at a time.
            ai.EnableLauncher(false);
            // This is the only enemy given SetTarget; the others keep an interval to the player
            // instead.
            ai.SetTarget(_player);
            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));


            enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            ai = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                    Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                true
            );
            ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
            ai.SetIntervalPreservation(true, _player);
            ai.Init(false);
            ai.EnableLauncher(false);
            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));


            enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            // The third and fourth fighters use GetPlaneGapDistance(2), unlike the first two which
            // use GetPlaneGapDistance(1); x and y pick a random CenterSquare corner.
            ai = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                    Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                true
            );
            ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
            ai.SetIntervalPreservation(true, _player);
            ai.Init(false);
            ai.EnableLauncher(false);
            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));


            enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            ai = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                    Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                true
            );
            ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
            ai.SetIntervalPreservation(true, _player);
            ai.Init(false);
            ai.EnableLauncher(false);
            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));

            // This runs after all four fighters are registered with AddEnemy.
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

            // For example, if four enemies are alive the threshold is 3, and the first kill
            // matches it.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            _player.EnableLauncher(false);

            StartCoroutine(Direction());
        }
    }

    void Update()
    {
        if (_playStepFunction == null) { return; }

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }



    #region 演出

    IEnumerator Direction()
    {
        #region 演出

        CamControl cam = CamControl.camControl;
        // The stopped camera sits at the player's position plus (5, 5, 100), with the player's
        // transform as its second argument.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5, 5, 100), _player.thisTrans);

        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        yield return new WaitForSeconds(1);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Only the fighter at index 0 is armed here, so one enemy attacks at first.
        _playFighterManager.enemys[0].EnableLauncher(true);

        // Step1 begins only after both waits, and the player-null check in Update begins with it.
        _playStepFunction = Step1;
        #endregion
    }


    void Step1()
    {
        // Fires once per drop in the count because the threshold is reset below it after each match.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The zero case ends the stage with success before any release is attempted, so
            // enemys[0] is never read on an empty list.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
                return;
            }

            // Worked case: with the threshold at 3, a kill leaves 3 alive, the threshold drops to
            // 2, and one fighter is released. A double kill in one frame still releases only one.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            DuelX.Fighter fighter = _playFighterManager.enemys[0];
            // The fighter now at the head of enemys stops keeping its interval and is armed.
            fighter.SetIntervalPreservation(false, null);
            fighter.EnableLauncher(true);
        }
    }

    #endregion
}
