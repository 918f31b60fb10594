/******************************************
 * 3연전(적기격추)
 ******************************************/

using System;
using UnityEngine;

using DataTable;
using DuelX;

public class Scenario25 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;
    
    /// <summary>
    /// Live-enemy count that marks the next kill; Step1 reacts once lifeEnemyCount falls to it or
    /// below.
    /// </summary>
    int _nextAIKillCount;
    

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
                // Each step spawns one AI plane of the kind GetPlaneKind returns, at a random
                // corner (Random.Range(0, 2) picks the sign of each CenterSquare component) and
                // one gap ahead of the player in z, with its starting state chosen by mission
                // level.
                PlaneInfo enemyPlaneInfo1 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy1 = manager.CreateAIPlane(enemyPlaneInfo1, 
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), 
                    true);
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                enemy1.Init(false);
                enemy1.EnableLauncher(true);
                enemy1.SetTarget(_player);
                _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));

                // May change the enemy list, so the kill threshold is read only after it runs.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // For example, with one live enemy the threshold is 0, so Step1 finishes on that
                // kill; with three it is 2, and the first kill takes the else branch in Step1.
                _nextAIKillCount = _playFighterManager.lifeEnemyCount - 1;

                _player.EnableLauncher(true);

                _playStepFunction = Step1;
                
                break;


            case "Step2":
                // manager was declared in the Step1 case and switch sections share one scope, but
                // that assignment does not run on this path, so it must be assigned again here.
                manager = PlaneManager.instance;
                PlaneInfo enemyPlaneInfo2 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy2 = manager.CreateAIPlane(enemyPlaneInfo2,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                enemy2.Init(false);
                enemy2.EnableLauncher(true);
                enemy2.SetTarget(_player);
                _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));

                // Each step re-enables the player's launcher when its wave spawns.
                _player.EnableLauncher(true);

                _playStepFunction = Step2;
                
                break;


            case "Step3":
                manager = PlaneManager.instance;
                PlaneInfo enemyPlaneInfo3 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy3 = manager.CreateAIPlane(enemyPlaneInfo3,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                enemy3.Init(false);
                enemy3.EnableLauncher(true);
                enemy3.SetTarget(_player);
                _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

                _player.EnableLauncher(true);
                
                _playStepFunction = Step3;
                break;
        }
    }
    
    void Update()
    {
        if (_playStepFunction == null)
            return;

        // A null player at any of the three steps ends the scenario as a failure through
        // StepFinish(2).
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
        // After each kill while enemies remain, the threshold drops by one more and the first
        // entry in enemys gets a mission-level state, a live launcher and interval preservation
        // turned off, so remaining planes join the fight one at a time.
        if (_playFighterManager.lifeEnemyCount <= _nextAIKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
                StepFinish(1);
            else
            {
                _nextAIKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NonControl, FighterState.Control);
                enemy.EnableLauncher(true);
                enemy.SetIntervalPreservation(false);
            }
        }
    }

    /// <summary>
    /// Only waits for the second wave to be cleared; success is recorded only in Step3 after the
    /// third.
    /// </summary>
    void Step2()
    {
        if (_playFighterManager.lifeEnemyCount == 0)
            StepFinish(1);
    }

    /// <summary>
    /// The third cleared wave is the only path in this scenario that sets _successResult to true.
    /// </summary>
    void Step3()
    {
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();

            StepFinish(1);
        }
    }
}
