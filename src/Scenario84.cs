/*
 * Runs a 120-second survival stage with a tunnel obstacle and the player in plane kind 3. On the
 * "Step1" dialogue entry, NextPlayStep places a non-controlled fighter on the player's axis at a
 * gap offset and creates a GroundAttaker for the player, then starts Direction. Direction holds a
 * fixed and then a stopped camera on the player for six seconds before arming the player and
 * assigning Step1. Step1 counts down the clock, reports success at zero, and starts a
 * SkyMineFire(3) coroutine every four accumulated seconds. FinishArrange hides the clock and
 * destroys both spawned objects.
 */
using System;
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Scenario84 : Scenario
{
    PlayFighterManager _playFighterManager;
    DuelX.Fighter _player;
    DuelX.Fighter _dark;

    GroundAttaker _groundEnemy;

    /// <summary>
    /// This is the number of seconds between sky-mine volleys. _currentSkyMineTime starts at zero
    /// and accumulates only in Step1, so the first volley comes four seconds after Step1 begins.
    /// </summary>
    float _skyMineDelay = 4f;
    float _currentSkyMineTime;

    public override void ScenarioStart()
    {
        #region 初期化処理

        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        PlaneInfo playerPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(3));
        _player.planeInfo = playerPlaneInfo;

        PlayGUI.playGUI.InitPlayerInfoGUI(_player._fighterPlayInfo);

        PlayGUI.playGUI.ShowTimeUI(true);

        Joystick.joystick.Init();
        Joystick.joystick.SetJoysticCondition(true, true, true, true);

        BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);

        // This is not reduced until Step1 runs, so dialogue and the six-second intro are not
        // counted.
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

            PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(3));
            _dark = planeManager.CreateAIPlane
            (
                enemyPlaneInfo,
                new Vector3(0, 0, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                true
            );

            // The fighter gets no control and is not armed in this class; it only keeps its
            // interval to the player.
            _dark.state = FighterState.NonControl;
            _dark.SetIntervalPreservation(true, _player);
            _dark.Init(false);
            _dark._isPlayDataCalculator = false;

            // The returned GroundAttaker is kept so Step1 can fire from it and FinishArrange can
            // destroy it.
            _groundEnemy = GroundAttaker.Create(_player, 20f);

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

        Vector3 targetToCamDir = (new Vector3(0, 0.5f, 1)).normalized;
        // The view looks back along the reversed offset toward the player's transform.
        cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(3);

        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);

        yield return new WaitForSeconds(3);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;

        // Assigning Step1 starts the clock, the mine timer and Update's player-null failure check
        // together.
        _playStepFunction = Step1;
        #endregion
    }


    void Step1()
    {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        if (_remainTime < 0) { _remainTime = 0; }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        // Returning here skips the mine check on the final frame.
        if (_remainTime == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        // Resetting to 0 rather than subtracting the delay drops any overshoot, so 4.01 restarts
        // at 0 and volleys drift slightly later. At most 29 fire, at about 4, 8 and on up to 116
        // seconds.
        _currentSkyMineTime += deltaTime;
        if (_currentSkyMineTime >= _skyMineDelay)
        {
            _currentSkyMineTime = 0;
            // The coroutine is started on this scenario component, not on _groundEnemy.
            StartCoroutine(_groundEnemy.SkyMineFire(3));
        }
    }

    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
        // The null checks cover a stage that finishes before the Step1 entry has created these
        // objects.
        if (_dark != null)
        {
            UnityEngine.Object.Destroy(_dark.gameObject);
        }

        if (_groundEnemy != null)
        {
            UnityEngine.Object.Destroy(_groundEnemy.gameObject);
        }
    }
    #endregion
}
