/*
 * Runs a four-enemy elimination stage with the player in plane kind 122 and three of four skill
 * slots open. When the "Step1" dialogue entry arrives, NextPlayStep spawns four AI fighters with
 * launchers off and starts Direction. After five seconds of camera work, Direction arms the player
 * and the fighter at enemys[0] and hands control to Step1. Step1 watches the live enemy count, and
 * each drop releases the current first enemy from keeping its interval and arms it, so attackers
 * join one at a time. The stage succeeds when none remain; Update fails it if the player fighter
 * becomes null once a step function is set.
 */
using System;
using UnityEngine;
using System.Collections;

using DuelX;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public class Scenario81 : Scenario
{
    PlayFighterManager _playFighterManager;
    DuelX.Fighter _player;

    /// <summary>
    /// This is the threshold for the live enemy count. Step1 reacts when lifeEnemyCount falls to or
    /// below it, then resets it to one under the new count.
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
        // Only three slots are opened; the fourth is filled with SkillKind.Empty.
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
            // The player is held without control here, and Direction gives control back after its
            // five seconds of camera work.
            _player.state = FighterState.NonControl;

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
            // MissionLevelSystem picks the state from the three given, two of which are
            // NoControlAttack.
            ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
            ai.Init(false);
            // Every spawned enemy starts with its launcher off. Only enemys[0] is armed when
            // Direction ends, and Step1 arms the others one per kill.
            ai.EnableLauncher(false);
            // Only this first fighter gets SetTarget; the other three instead call
            // SetIntervalPreservation with the player.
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
            // The first two spawn at GetPlaneGapDistance(1) and the last two at
            // GetPlaneGapDistance(2), each at a random corner of CenterSquare.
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


            // This is called once all four have been added to the manager.
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

            // For example, with four live enemies the threshold becomes 3, so the first kill
            // triggers Step1's release logic.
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
        // The camera is stopped at a point offset (5, 5, 100) from the player and given the
        // player's transform for the opening shot.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5, 5, 100), _player.thisTrans);

        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        yield return new WaitForSeconds(1);
        // Arms the player and the fighter at index 0 of enemys together; the rest stay unarmed
        // until kills release them.
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        _playFighterManager.enemys[0].EnableLauncher(true);

        // Assigning Step1 also lets Update start its player-null failure check.
        _playStepFunction = Step1;
        #endregion
    } 


    void Step1()
    {
        // Matches only once per kill, because the threshold is set below the live count right
        // after a match.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Zero live enemies ends the stage as a success. This is checked only after the count
            // has dropped to the threshold.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
                return;
            }
           
            // Worked case: with four enemies the threshold is 3, and when one dies the count of 3
            // matches, the threshold becomes 2 and enemys[0] is released. If two die in the same
            // frame the count jumps to 2, only one fighter is released, and the threshold becomes
            // 1.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            // Index 0 is whichever fighter heads the list after the kill.
            // SetIntervalPreservation(false, null) stops it keeping its distance before its
            // launcher is enabled.
            DuelX.Fighter fighter = _playFighterManager.enemys[0];
            fighter.SetIntervalPreservation(false, null);
            fighter.EnableLauncher(true);
        }
    }

    #endregion
}
