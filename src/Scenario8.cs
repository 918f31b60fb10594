/*
 * Runs a fight against three AI planes that engage one at a time. "Step1" spawns them at random
 * corners with launchers off and interval keeping on, then applies difficulty and sets a kill
 * threshold. It also disarms the player and starts a three-second camera intro. Direction arms the
 * player and the first enemy and installs Step1. Update then checks each frame for a lost player
 * (failure after 1 second) or runs Step1, which arms the next first enemy after each kill and
 * reports success at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario8 : Scenario 
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;

    public Scenario8()
    {

    }
	
    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;
        DuelX.StateBase.SwitchState(GameState.Play);
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        _player = _playFighterManager.player;
    }	

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch(_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                DuelX.Fighter playerTemp = PlayFighterManager.instance.player;
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                playerTemp.state = FighterState.Control;
                PlaneManager tempManager = PlaneManager.instance;
                {
                    // Random.Range(0, 2) returns 0 or 1, so x and y each take the positive or
                    // negative CenterSquare value, putting the plane at one of four corners at a z
                    // gap of 1 from the player.
                    DuelX.Fighter tempEnemy1 = tempManager.CreateAIPlane(new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind())), new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     playerTemp.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // The starting state is picked by MissionLevelSystem from NonControl,
                    // NoControlAttack and Control, and is set before Init runs.
                    tempEnemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
				    tempEnemy1.Init(false);  
				    tempEnemy1.EnableLauncher(false);
                    tempEnemy1.SetIntervalPreservation(true, _player);
                    _playFighterManager.AddEnemy(tempEnemy1, new FighterPlayInfo(tempEnemy1, string.Empty)); 
                }
                
                {
                    DuelX.Fighter tempEnemy2 = tempManager.CreateAIPlane(new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind())), new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     playerTemp.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				    tempEnemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                    tempEnemy2.SetIntervalPreservation(true, _player);
				    tempEnemy2.Init(false);
				    tempEnemy2.EnableLauncher(false);
                    _playFighterManager.AddEnemy(tempEnemy2, new FighterPlayInfo(tempEnemy2, string.Empty)); 
                }

                {
                    DuelX.Fighter tempEnemy3 = tempManager.CreateAIPlane(new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind())), new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     playerTemp.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				    tempEnemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                    tempEnemy3.SetIntervalPreservation(true, _player);
				    tempEnemy3.Init(false);
				    tempEnemy3.EnableLauncher(false);
                    _playFighterManager.AddEnemy(tempEnemy3, new FighterPlayInfo(tempEnemy3, string.Empty)); 
                }
                // Applied once all three enemies are registered.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                // Three living enemies give a threshold of 2, so Step1 acts on the first kill.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // The player stays disarmed during the intro; Direction arms it again.
                playerTemp.EnableLauncher(false);
                StartCoroutine(Direction());
                break;
        }
    }	    

    void Update()
    {
        if(_playStepFunction == null) return;
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario(); 
            StepFinish(1.0f);
            return;
        }
        _playStepFunction();
    }	

    System.Collections.IEnumerator Direction()
    {
        DuelX.CamControl cam = DuelX.CamControl.camControl;
        // The camera holds a point offset by (5, 5, 40) from the player's position at this moment,
        // looking at the player.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 5f, 40f), _player.thisTrans);
        yield return new WaitForSeconds(3f);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        // Only the first list entry is armed when the fight starts.
        DuelX.Fighter enemy = _playFighterManager.enemys[0];
        enemy.EnableLauncher(true);
        _player.EnableLauncher(true);
        // Set last so neither the failure check nor the clear check runs during the intro.
        _playStepFunction = Step1;
	}

    void Step1()
    {
        // A kill lowers the living count to or below the threshold; the threshold is then set one
        // below the living count, so each kill is handled once.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)//클리어시 0
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(1f);
            }
            else
            {
                // Example: a kill taking the count from 3 to 2 makes the threshold 1, so the first
                // list entry stops keeping its interval and is armed; the last survivor is handled
                // the same way.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter target = _playFighterManager.enemys[0];
                target.SetIntervalPreservation(false, null);
                target.EnableLauncher(true);
            }
        }
    }
}
