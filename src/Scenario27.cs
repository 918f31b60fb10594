/******************************************
 * 에이스 결투(에이스 처지)
 ******************************************/

using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using DataTable;
using DuelX;

public class Scenario27 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;

    /// <summary>
    /// Live-enemy count at which Step1 next reacts; it is set equal to the count rather than one
    /// below it, so Step1 acts on its very first frame.
    /// </summary>
    int _nextAiKillCount;

    //시나리오 시작시 호출
    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;

        StateBase.SwitchState(GameState.Play);

        //자신 정보 받아오기
        _player = _playFighterManager.player;

        //플레이어 조종 활성화
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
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
                PlaneInfo enemyPlaneInfo1 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                // Three planes spawn at random corners (Random.Range(0, 2) picks the sign of each
                // CenterSquare component) at gaps 1, 2 and 3 ahead of the player in z, so they
                // arrive staggered in depth.
                Fighter enemy1 = manager.CreateAIPlane(enemyPlaneInfo1,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                // Only the first plane has the player as target and a live launcher; its state is
                // picked by mission level from HitToMove, NonControl and Control.
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NonControl, FighterState.Control);
                enemy1.Init(false);
                enemy1.EnableLauncher(true);
                enemy1.SetTarget(_player);
                _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));


                PlaneInfo enemyPlaneInfo2 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy2 = manager.CreateAIPlane(enemyPlaneInfo2,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                    true);
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NonControl, FighterState.Control);
                // The second and third planes hold interval preservation relative to the player
                // with launchers off until Step1 releases them.
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init(false);
                enemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));



                PlaneInfo enemyPlaneInfo3 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy3 = manager.CreateAIPlane(enemyPlaneInfo3,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)),
                    true);
                enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NonControl, FighterState.Control);
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init(false);
                enemy3.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // Trace with three live enemies: the threshold is 3, so the first Step1 call
                // already matches, sets it to 2 and releases and arms enemys[0]; each later kill
                // repeats this until lifeEnemyCount reaches 0 and Step1 calls StepFinish(1).
                _nextAiKillCount = _playFighterManager.lifeEnemyCount;

                _player.EnableLauncher(true);

                _playStepFunction = Step1;
                break;


            case "Step2":
                manager = PlaneManager.instance;
                ActorPlayerInfo actorPlayerInformation = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(7));
                // The ace's plane data is rebuilt from its actor record's planeInfo and set back
                // on that record before the plane is created from it.
                PlaneInfo acePlaneInfo = new PlaneInfo(actorPlayerInformation.planeInfo);
                actorPlayerInformation.SetPlaneInfo(acePlaneInfo);

                // Placed at a random corner like the earlier planes, but with a gap argument of -2
                // rather than a positive one.
                Fighter enemyAce = manager.CreateAIAcePlane(actorPlayerInformation,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)),
                    true);
                enemyAce.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                enemyAce.Init(false);
                // Both sides start with launchers off; Direction turns them on after its
                // six-second camera sequence.
                enemyAce.EnableLauncher(false);
                enemyAce.SetTarget(_player);
                // This AddEnemy call takes the actor record itself instead of a new
                // FighterPlayInfo.
                _playFighterManager.AddEnemy(enemyAce, actorPlayerInformation);

                _player.EnableLauncher(false);

                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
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


    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount <= _nextAiKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
                StepFinish(1);
            else
            {
                _nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false);
                ai.EnableLauncher(true);
            }
        }
    }

    /// <summary>
    /// Plays the ace's entrance: the camera is fixed 15 units from the player along (0, 0.5, 1)
    /// normalized while the ace's boost input is held, then after 3 seconds stops at its current
    /// spot looking at the player for 3 more. Only then are the ace and player armed, the ace given
    /// a mission-level state and the camera returned to following the player, before Step2 takes
    /// over.
    /// </summary>
    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;

        Vector3 targetToCamDir = new Vector3(0, 0.5f, 1).normalized;
        cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 15, Quaternion.LookRotation(-targetToCamDir));

        // enemys[0] is read as the ace, which relies on the first wave having been cleared in
        // Step1 before this step spawned it.
        Fighter ai = _playFighterManager.enemys[0];
        ai._boostbutton = 1;
        yield return new WaitForSeconds(3);

        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
        yield return new WaitForSeconds(3);

        ai.EnableLauncher(true);
        ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);

        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;

        _player.EnableLauncher(true);
        _playStepFunction = Step2;
    }

    void Step2()
    {
        // Defeating the ace is the only path that records success in this scenario.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();

            StepFinish(2);
        }
    }
}
