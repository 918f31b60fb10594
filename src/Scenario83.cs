/*
 * Runs a 120-second survival stage with the player in plane kind 122 and three of four skill slots
 * open. When the "Step1" dialogue entry arrives, two armed AI fighters are spawned and Step1 is
 * assigned directly, with no camera coroutine. Update then calls Step1 each frame, which counts
 * the clock down and reports success at zero. Update reports failure if the player fighter becomes
 * null first, and FinishArrange hides the clock shown at the start.
 */
using System;
using UnityEngine;

using DuelX;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public class Scenario83 : Scenario
{
    PlayFighterManager _playFighterManager;
    DuelX.Fighter _player;

    public override void ScenarioStart()
    {
        #region 初期化処理

        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        PlaneInfo playerPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122));
        playerPlaneInfo.SetSkillKinds(new List<SkillKind>() { SkillKind.SpinDivision, SkillKind.Rolling, SkillKind.PlasmaGatlingGun, SkillKind.Empty });
        playerPlaneInfo.skillOpenCount = 3;
        _player.planeInfo = playerPlaneInfo;

        PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);

        Joystick.joystick.Init();

        PlayGUI.playGUI.ShowTimeUI(true);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
        // The clock is not counted down until Step1 is assigned in NextPlayStep, so dialogue time
        // is not deducted.
        _remainTime = 120;

        #endregion
    }


    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo info = _scenario[_scenarioIndex];

        if (info._dialogue == "Step1")
        {
            CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;

            PlaneManager planeManager = PlaneManager.instance;

            PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter ai = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                    Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                true
            );
            // The first enemy is set to FighterState.Control and the second below to
            // FighterState.Continue. Both keep their interval to the player and are armed at once.
            ai.state = FighterState.Control;
            ai.SetIntervalPreservation(true, _player);
            ai.Init(false);
            ai.EnableLauncher(true);
            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));


            enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            ai = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                    Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                true
            );
            ai.state = FighterState.Continue;
            ai.SetIntervalPreservation(true, _player);
            ai.Init(false);
            ai.EnableLauncher(true);
            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));


            // The player is armed and Step1 is assigned in the same call, so the fight and the
            // clock begin together.
            _player.EnableLauncher(true);
            _playStepFunction = Step1;
        }
    }

    void Update()
    {
        // Before Step1 is assigned nothing is checked, including the player-null failure.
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


    void Step1()
    {
        _remainTime -= Time.deltaTime;
        // Clamping lets the equality test catch the end, for example 0.005 left minus a 0.016
        // frame becomes exactly 0.
        if (_remainTime < 0) { _remainTime = 0; }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        // Surviving until zero is the only success condition; no kill count is checked.
        if (_remainTime == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2);
            return;
        }
    }

    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
    }
    
}
