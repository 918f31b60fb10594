/*
 * Scripts a cutscene in which one enemy plane chases and fires on a smoking ship while the
 * player's launcher is off. Step1 starts Direction, which creates either fighter if its enemy slot
 * is null and drives both with move targets and boost presses. Direction then waits until the ship
 * reference compares equal to null, shows a popup and sets Step1, which Update polls until the box
 * closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class EventScenario54 : Scenario
{
    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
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
        PlayFighterManager playFighterMgr = PlayFighterManager.instance;
        Fighter player = playFighterMgr.player;
        player.EnableLauncher(false);
        player.state = FighterState.NonControl;

        // Slots 0 and 1 of the enemy list are read as the chasing plane and the ship. A null slot
        // is filled by creating that fighter below.
        List<Fighter> enemys =  playFighterMgr.enemys;
        Fighter darkGear = enemys[0];
        Fighter specialShip = enemys[1];

        PlaneManager planeMgr = PlaneManager.instance;
        if (darkGear == null)
        {
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(122));
            planeInfo.SetHp(8);
            darkGear = planeMgr.CreateAIPlane(planeInfo, new Vector3(0, 0, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
            darkGear.state = FighterState.Control;
            darkGear.Init(false);
            darkGear.EnableLauncher(false);
            playFighterMgr.AddEnemy(darkGear, new FighterPlayInfo(darkGear, TextLanguage.GetText("DarkGear"), 0));
        }

        if (specialShip == null)
        {
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(125));
            planeInfo.SetHp(2);
            Fighter ai = planeMgr.CreateAISpecialShip(planeInfo, new Vector3(0, 5, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(4)));
            ai.state = FighterState.Continue;
            ai.Init(false);
            ai.SetTarget(player);
            ai.EnableLauncher(false);
            playFighterMgr.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));

            specialShip = ai;

            // The smoke prefab is parented to the ship at local zero, so it moves with it.
            // _isPlayDataCalculator stays false until the chase ends.
            GameObject smokeObj = Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
            Transform smokeTrans = smokeObj.transform;
            smokeTrans.parent = specialShip.thisTrans;
            smokeTrans.localPosition = Vector3.zero;
            specialShip._isPlayDataCalculator = false;
        }

        CamControl cam = CamControl.camControl;
        cam.SetTarget(darkGear);

        // Vector2.down * 5f is (0, -5), the same point for both fighters.
        specialShip.SetMoveTarget(Vector2.down * 5f);
        darkGear.SetMoveTarget(Vector2.down * 5f);

        ((AIFighter)darkGear)._boosterBreakSelfControl = false;
        // After 3 s, boost is pressed once per second while the ship leads on z by more than 45.
        // For example, with the ship at z 100 and the plane at z 50 the gap is 50, so boost is
        // pressed again. The loop ends once the gap is 45 or less.
        yield return new WaitForSeconds(3);
        while (specialShip.thisTrans.position.z - darkGear.thisTrans.position.z > 45f)
        {
            darkGear._boostbutton = 1;
            yield return new WaitForSeconds(1);
        }

        // Firing is enabled only after the closing loop, and SetTarget aims the volley at the
        // ship.
        darkGear.EnableLauncher(true);
        darkGear.SetTarget(specialShip);
        darkGear.FireEventMissile(BulletKind.NormalMissile.ToString(), 15, 0.1f, SkillType.StraightLine);

        yield return new WaitForSeconds(5);
        darkGear._boostbutton = 1;
        yield return new WaitForSeconds(2);
        darkGear._boostbutton = 1;
        cam.camMode = CamMode.Normal;
        specialShip._isPlayDataCalculator = true;

        // Polls once per second, with no time limit, until the specialShip reference compares
        // equal to null, then waits 2 s before the popup.
        while (specialShip != null)
        {
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(2f);

        MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro54-popup1"), Color.white);
        _playStepFunction = Step1;
    }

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
