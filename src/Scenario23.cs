/*
 * Runs a duel against one ace: NextPlayStep spawns it at a random corner ahead of the player and
 * starts Direction, a six-second camera introduction, after which Update drives per-frame step
 * functions. Step1 waits for the ace to be worn down, Step1_Next1 makes it flee for a timed
 * window, and outlasting that window is a success while losing the player at any point is a
 * failure.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using DataTable;
using DuelX;

public class Scenario23 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;
    Fighter _enemy;


    /// <summary>
    /// Counted down in Step1_Next1; with 5, success comes about five seconds after the ace's hp
    /// first drops to 5 or below.
    /// </summary>
    float _playTime = 5;


    //시나리오 시작시 호출
    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;

        StateBase.SwitchState(GameState.Play);

        //자신 정보 받아오기
        _player = _playFighterManager.player;

        //플레이어 조종 활성화
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    //한 스텝 끝내고 다른 스텝 시작할 때 호출
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                //생성
                PlaneManager manager = PlaneManager.instance;
                ActorPlayerInfo actorPlayerInfotmation = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(22));
                // Random.Range(0, 2) returns 0 or 1, so x and y each take the negative or positive
                // CenterSquare component, placing the ace at one of four corners, offset in z from
                // the player by the gap for 2.
                Fighter enemyAce = manager.CreateAIAcePlane(actorPlayerInfotmation,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                    true);
                enemyAce.state = FighterState.Continue;
                enemyAce.Init(false);
                enemyAce.EnableLauncher(false);
                enemyAce.SetTarget(_player);
                _playFighterManager.AddEnemy(enemyAce, new FighterPlayInfo(enemyAce, TextLanguage.GetText("DarkGear"), 0));
                _enemy = enemyAce;
                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
        // Nothing runs until Direction assigns Step1, so the defeat check below is skipped during
        // the introduction.
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }


    IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);

        CamControl cam = CamControl.camControl;
        Fighter ai = _playFighterManager.enemys[0];

        Vector3 targetToCamDir = new Vector3(0, 0.3f, 1).normalized;
        cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(3);

        cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
        yield return new WaitForSeconds(3);

        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;

        ai.EnableLauncher(true);
        ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);


        _player.EnableLauncher(true);
        Joystick.joystick.EnableJoystick(true);
        _playStepFunction = Step1;
    }



    void Step1()
    {
        // At hp 5 or less the ace is set to NonControl with its booster speed and break input
        // raised, and the timed escape step takes over.
        if (_enemy.hp <= 5)
        {
            _enemy.state = FighterState.NonControl;
            _enemy._boosterToSpeed = 100;
            _enemy._breakbutton = 1;
            _playStepFunction = Step1_Next1;
        }
    }

    void Step1_Next1()
    {
        _playTime -= Time.deltaTime;

        if (_playTime < 0)
        {
            _successResult = true;
            SetResultScenario();

            StepFinish(2);
        }
        else
        {
            // Holds the ace's boost input whenever its booster is off, for the whole window.
            if (!_enemy.boosterOn)
                _enemy._boostbutton = 1;
        }
    }
}
