/*
 * Runs a fight against three AI planes spawned together, where only one attacks at first and the
 * others hold back until their turn. NextPlayStep creates all three, applies difficulty settings
 * and sets a kill threshold; Update then calls Step1 each frame. Each kill brings the first listed
 * enemy into action, clearing every enemy is a success, and losing the player is a failure.
 */
using System;
using UnityEngine;

using DataTable;
using DuelX;

public class Scenario26 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;
    
    int _nextAiKillCount;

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
                PlaneInfo enemyPlaneInfo1 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                // Each spawn picks a random corner from the signs of the CenterSquare components
                // and sits one gap ahead of the player in z.
                Fighter enemy1 = manager.CreateAIPlane(enemyPlaneInfo1,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                // Only this plane is given the player as target and a live launcher, so it opens
                // the fight alone.
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                enemy1.Init(false);
                enemy1.EnableLauncher(true);
                enemy1.SetTarget(_player);
                _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));


                PlaneInfo enemyPlaneInfo2 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy2 = manager.CreateAIPlane(enemyPlaneInfo2,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                // The second and third planes keep interval preservation relative to the player
                // with launchers off, so they start out holding back rather than attacking.
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init(false);
                enemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));



                PlaneInfo enemyPlaneInfo3 = new PlaneInfo(manager.GetPlaneInfo(GetPlaneKind()));
                Fighter enemy3 = manager.CreateAIPlane(enemyPlaneInfo3,
                    new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init(false);
                enemy3.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // Read after the difficulty call; with three live enemies the threshold is 2, so
                // the first kill is what Step1 reacts to.
                _nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;

                _player.EnableLauncher(true);

                _playStepFunction = Step1;
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        // Losing the player ends the fight as a failure before Step1 runs that frame.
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
        // Trace with three enemies: the first kill leaves 2, meeting the threshold of 2, so it
        // drops to 1 and enemys[0] is released and armed; the second kill leaves 1 and repeats
        // this; the third leaves 0 and records success.
        if (_playFighterManager.lifeEnemyCount <= _nextAiKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();

                StepFinish(2);
            }
            else
            {
                _nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter ai = PlayFighterManager.instance.enemys[0];
                ai.SetIntervalPreservation(false);
                ai.EnableLauncher(true);
            }
        }
    }
}
