/*
 * Runs a timed survival stage. The player starts in plane kind 3 with a 165-second clock, and a
 * second fighter, held in _dark, is shown in a camera sequence. When that sequence ends, control
 * passes to Step1 through _playStepFunction, which Update calls each frame. Chained coroutines
 * drive the timeline: Direction ends the intro and starts Direction2, which spawns two attacking
 * AI fighters ten seconds later and then starts Direction3, which stops every listed enemy 145
 * seconds after that. The stage succeeds when the clock reaches zero and fails if the player
 * fighter becomes null first.
 */
using System;
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Scenario80 : Scenario
{
    PlayFighterManager _playFighterManager;
    DuelX.Fighter _dark;
    DuelX.Fighter _player;

    int _enemyNextKillCount;

    public override void ScenarioStart()
    {
        #region 初期化処理

        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        PlaneInfo playerPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(3));
        _player.planeInfo = playerPlaneInfo;

        PlayGUI.playGUI.ShowTimeUI(true);

        Joystick.joystick.SetJoysticCondition(false, false, true, true);
        PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);

        // Only Step1 counts this down, so the clock stays at 165 through the dialogue and the
        // six-second intro.
        _remainTime = 165;

        #endregion
    }


    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo info = _scenario[_scenarioIndex];

        // Only the dialogue entry whose text is exactly "Step1" starts play; any other entry just
        // closes the dialogue box.
        if (info._dialogue == "Step1")
        {
            PlaneManager planeManager = PlaneManager.instance;
            PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(3));
            // x and y are zero, so _dark spawns on the player's axis, offset in z by
            // GetPlaneGapDistance(-1).
            _dark = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(0, 0, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                true
            );
            // _dark starts without control so the intro camera can follow it; the only later
            // change to it in this class is the boost set in Direction.
            _dark.state = FighterState.NonControl;
            _dark.SetIntervalPreservation(true, _player);
            _dark.Init(false);
            _dark._isPlayDataCalculator = false;

            StartCoroutine(Direction());
        }
    }

    void Update()
    {
        // The player-null failure check is skipped until a step function is assigned, so it is not
        // made during dialogue or the intro.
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

        // The offset points up and back from the target, and the rotation passed is LookRotation
        // of the reversed offset, aimed from the camera back toward the target.
        Vector3 targetToCamDir = (new Vector3(0, 0.5f, 1)).normalized;
        cam.SetFiexdCam(_dark.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(2);
        _dark._boostbutton = 1;

        yield return new WaitForSeconds(1);
        cam.SetStopCam(cam._thisTrans.position, _dark.thisTrans);

        yield return new WaitForSeconds(3);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        _enemyNextKillCount = 2;
        // Assigning Step1 starts the clock and enables Update's failure check; Direction2 starts
        // in the same frame, so its delays are measured from the clock's start.
        _playStepFunction = Step1;

        StartCoroutine(Direction2());
        #endregion
    }


    IEnumerator Direction2()
    {
        yield return new WaitForSeconds(10);
        #region 演出

        PlaneManager planeMgr = PlaneManager.instance;

        DuelX.Fighter ai = planeMgr.CreateAIPlane
        (
            new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind())),
            new Vector3(
                Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
            true
        );
        ai.state = FighterState.Control;
        ai.Init(false);
        ai.EnableLauncher(true);
        ai._boostbutton = 1;

        ai.SetTarget(_player);
        _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));

        ai = planeMgr.CreateAIPlane
        (
            new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind())),
            new Vector3(
                Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)),
            true
        );
        ai.state = FighterState.Control;
        ai.Init(false);
        // Unlike the first attacker, this one gets no SetTarget call and instead keeps its
        // interval to the player.
        ai.SetIntervalPreservation(true, _player);
        ai.EnableLauncher(true);
        ai._boostbutton = 1;

        _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, "", 0));

        #endregion
        StartCoroutine(Direction3());
    }


    IEnumerator Direction3()
    {
        // Direction3 starts at second 10 of the clock, so this wait ends at second 155, ten
        // seconds before Step1 declares success at zero.
        yield return new WaitForSeconds(145);
        #region 演出

        List<DuelX.Fighter> enemys = _playFighterManager.enemys;

        int enemysCount = enemys.Count;
        // The count is read once before the loop, and each listed enemy loses control and has
        // _breakbutton set to 1.
        for (int i = 0; i < enemysCount; ++i)
        {
            enemys[i].state = FighterState.NonControl;
            enemys[i]._breakbutton = 1;
        }
        #endregion
    }

    #endregion

    void Step1()
    {
        _remainTime -= Time.deltaTime;
        // Clamping makes the exact equality test below reliable even when deltaTime overshoots;
        // for example, 0.01 left minus 0.016 becomes 0.
        if (_remainTime < 0) { _remainTime = 0; }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        if (_remainTime == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        if (PlayGUI.playGUI._timeUI.activeSelf == true)
        {
            _player._boostbutton = 1;
        }
    }

    public override void FinishArrange()
    {
        // Removes the intro fighter created in NextPlayStep; the clock shown in ScenarioStart is
        // hidden next.
        UnityEngine.Object.Destroy(_dark.gameObject);

        PlayGUI.playGUI.ShowTimeUI(false);
    }
}
