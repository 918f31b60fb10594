/*
 * Scripts a sequence in which three enemy planes fly in around the player with launchers off, the
 * camera holds and then returns to normal. After that the player fighter is removed and four
 * popups play before the return to the scenario map. Step1 spawns the planes and starts Direction,
 * whose camera work ends in StepFinish(3f). Step2 resets the enemy list and destroys the player,
 * and Steps 2 to 5 use Step1 to wait for each popup to close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
using P31RestKit;

public class EventScenario79 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart, which has to run before Step1 uses _player.
    /// </summary>
    Fighter _player;
    PlayFighterManager _playFighterManager;

    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
        BackgroundManager.instance.Reset(false, BackgroundKind.Map1, ObstacleKind.Null);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
        case "Step1":
            CamControl.camControl.camMode = CamMode.Normal;
            _player.SetMoveTarget(Vector2.zero);
            PlaneManager planeMgr = PlaneManager.instance;

            {
                PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
                planeInfo.SetHp(5);
                // x and y each take the positive or negative CenterSquare value, since
                // Random.Range(0, 2) on ints yields 0 or 1. z is offset from the player's z by
                // GetPlaneGapDistance(-2).
                Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                ai.Init(false);
                // Each plane gets 5 HP, no launcher and a boost press. The targets are (0, 0) for
                // this one, then (-4, 0) and (4, 0) for the next two.
                ai.SetMoveTarget(Vector2.zero);
                ai._boostbutton = 1;
                ai.EnableLauncher(false);
                _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DarkGear"), 0));
            }
            StartCoroutine(Direction());

            {
                PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
                planeInfo.SetHp(5);
                Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                ai.Init(false);
                ai.SetMoveTarget(Vector2.right * -4f);
                ai._boostbutton = 1;
                ai.EnableLauncher(false);
                _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DarkGear"), 0));
            }
            StartCoroutine(Direction());

            {
                PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
                planeInfo.SetHp(5);
                Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                ai.Init(false);
                ai.SetMoveTarget(Vector2.right * 4f);
                ai._boostbutton = 1;
                ai.EnableLauncher(false);
                _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DarkGear"), 0));
            }
            StartCoroutine(Direction());
            break;

        case "Step2":
            PlayFighterManager playFighterMgr = PlayFighterManager.instance;
            playFighterMgr.InitEnemyList();
            // Step2 is the only message step that changes the scene; Steps 3 to 5 only show text.
            playFighterMgr.DestroyFighter(playFighterMgr.player);
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro79-popup2"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step3":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro79-popup3"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step4":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro79-popup4"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step5":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro79-popup5"), Color.white);
            _playStepFunction = Step1;
            break;
        default:
            break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        _playStepFunction();
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Fixes the camera on the player along (0, 0.4, 1) normalized, facing opposite that
        // offset. After 3 s it stops where it is, set toward the player. 3 s later it returns to
        // Normal mode following the player.
        Vector3 targetToCamDir = new Vector3(0, 0.4f, 1).normalized;
        cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(3f);
        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
        yield return new WaitForSeconds(3f);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        StepFinish(3f);
    }

    /// <summary>
    /// Shared by Steps 2 to 5: it polls the message box each frame and calls StepFinish(0) once the
    /// box is inactive.
    /// </summary>
    void Step1()
    {
        if (!MessageBox.instance._messageBox.activeSelf)
            StepFinish(0);
    }


    public override void FinishArrange()
    {
        StateBase.SwitchState(GameState.ScenarioMap);
    }
}
