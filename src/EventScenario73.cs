/*
 * Scripts an intro in which the camera frames the player, three enemy planes appear and spread
 * out, popups play and the camera pulls away before the return to the scenario map. ScenarioStart
 * caches the player and manager, resets the enemy list and disables joystick and launcher. Step1
 * starts Direction, which shows a popup. When that popup closes, the Step1 poll starts Direction1
 * to spawn the enemies. Steps 2 and 3 just wait for their popups, and Step4 runs Direction2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
using P31RestKit;

public class EventScenario73 : Scenario
{
    /// <summary>
    /// Both are cached in ScenarioStart and used by every coroutine, so ScenarioStart must run
    /// before any step.
    /// </summary>
    Fighter _player;
    PlayFighterManager _playFighterManager;

    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _playFighterManager.InitEnemyList();
        Joystick.joystick.EnableJoystick(false);
        _player.EnableLauncher(false);
        BackgroundManager.instance.Reset(false, BackgroundKind.Map1, ObstacleKind.Null);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
        case "Step1":
            StartCoroutine(Direction());
            break;
        case "Step2":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro73-e2"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step3":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro73-e3"), Color.white);
            _playStepFunction = Step1;
            break;

        case "Step4":
            StartCoroutine(Direction2());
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

    /// <summary>
    /// Step1 serves every message step. It clears itself first so it runs once per close, then
    /// branches on the same dialogue entry that opened the popup.
    /// </summary>
    void Step1()
    {
        if (!MessageBox.instance._messageBox.activeSelf)
        {
            _playStepFunction = null;

            DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
            switch (dialogueInfo._dialogue)
            {
            case "Step1":
                StartCoroutine(Direction1());
                break;

            case "Step2":
            case "Step3":
                StepFinish(0);
                break;
            default:
                break;
            }
        }
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        _player.SetMoveTarget(Vector2.zero);
        Vector3 targetToCamDir = new Vector3(1, 0.3f, -0.1f).normalized;
        // The camera is fixed on the player along (1, 0.3, -0.1) normalized. LookRotation of the
        // negated direction points it opposite that offset.
        cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(2f);
        MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro73-e1"), Color.white);
        _playStepFunction = Step1;
    }

    IEnumerator Direction1()
    {
        CamControl cam = CamControl.camControl;
        cam.SetFixedTargetMove(new Vector3(0, 0.4f, 1).normalized, 10f, 1f);

        //INSERT ENEMY
        PlaneManager planeMgr = PlaneManager.instance;
        int playerLevel = _playFighterManager.playerPlayInfo._playerLevel;

        {
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
            // Random.Range(0, 2) with int arguments returns 0 or 1. So x and y each pick the
            // positive or negative CenterSquare value with equal chance, putting the plane at one
            // of four corners.
            Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
            ai.Init(false);

            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DarkGear"), 0));
        }

        {
            // The first plane keeps the HP from plane info 122. This one and the next are set to
            // 5.
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
            planeInfo.SetHp(5);
            Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
            ai.Init(false);

            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DarkGear"), 0));
        }

        {
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
            planeInfo.SetHp(5);
            Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
            ai.Init(false);

            _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DarkGear"), 0));
        }

        yield return new WaitForSeconds(1f);
        // Indexes 0 to 2 are taken as the three planes just added, which relies on the list being
        // empty beforehand, as after InitEnemyList in ScenarioStart. The planes head to (0, 0),
        // (-4, 0) and (4, 0) with boost.
        List<Fighter> enemys = _playFighterManager.enemys;
        enemys[0].SetMoveTarget(Vector2.zero);
        enemys[1].SetMoveTarget(Vector2.right * -4);
        enemys[2].SetMoveTarget(Vector2.right * 4);

        enemys[0]._boostbutton = 1;
        enemys[1]._boostbutton = 1;
        enemys[2]._boostbutton = 1;

        yield return new WaitForSeconds(3f);
        // The camera then targets the first plane in FixedTarget mode. It keeps its current
        // direction from that plane and passes 15f.
        Vector3 targetToCamDir = (cam._thisTrans.position - enemys[0].thisTrans.position).normalized;
        cam.SetTarget(enemys[0]);
        cam.camMode = CamMode.FixedTarget;
        cam.SetFixedTargetMove(targetToCamDir, 15f, 1);
        StepFinish(3f);
    }

    IEnumerator Direction2()
    {
        CamControl cam = CamControl.camControl;
        // Reuses the camera's current targetToCamDir with 35f. After 3 s the camera is stopped at
        // its position, set toward the player.
        cam.SetFixedTargetMove(cam.targetToCamDir, 35f, 1f);

        yield return new WaitForSeconds(3f);
        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);

        yield return new WaitForSeconds(3f);
        StepFinish(0);
    }

    public override void FinishArrange()
    {
        StateBase.SwitchState(GameState.ScenarioMap);
    }
}
