/*
 * Runs a dogfight against five AI fighters that are released one at a time. On the "Step1"
 * dialogue entry, NextPlayStep spawns the enemies, applies difficulty, records a kill threshold
 * and starts a five-second camera intro. When the intro ends, Direction arms the player and the
 * first listed enemy, then installs Step1 as the per-frame step. Update runs that step while the
 * manager still holds a player and reports failure otherwise. Each kill lets Step1 release the
 * next enemy in the list, and the mission succeeds when no enemies remain alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DuelX;

public class Scenario101 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;

    /// <summary>
    /// Live-enemy count at or below which Step1 releases another enemy. Each time it is recorded,
    /// it is set one below the current live count.
    /// </summary>
    int _enemyNextKillCount;
    
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];

        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;
                {
                    
                    // Random.Range(0, 2) on ints returns 0 or 1, so x and y each independently
                    // take the positive or negative CenterSquare component, placing the enemy at
                    // one of four corners. The z value is the player's depth plus
                    // GetPlaneGapDistance(1); the other four enemies use 2, 2, -1 and -2.
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    // Only this enemy is given the player as its target and is left without
                    // SetIntervalPreservation.
                    enemy.SetTarget(_player);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    // The other four enemies are held with SetIntervalPreservation(true, _player).
                    // Step1 reverses this with (false, null) when it releases one of them.
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                // This runs after all five AddEnemy calls, so the manager's list is complete when
                // difficulty is applied.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // For example, with five live enemies this stores 4, so the first kill brings the
                // count down to the threshold.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount -1;
                // The player's launcher stays off during the camera intro and is switched back on
                // at the end of Direction.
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
            StepFinish(2f);
        }
        else
        {
            _playStepFunction();
        }
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Parks the camera at the player's position offset by (3, 5, 100), with the player's
        // transform passed along, for the first four seconds.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(3f, 5f, 100f), _player.thisTrans);

        yield return new WaitForSeconds(4);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        yield return new WaitForSeconds(1f);

        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Arms the first entry in enemys. The remaining enemies wait for Step1 to release them one
        // per kill.
        _playFighterManager.enemys[0].EnableLauncher(true);
        
        // Installing the step only now keeps Update idle for the whole five-second intro.
        _playStepFunction = new EventCall(Step1);
    }

    void Step1()
    {
        // Does nothing until at least one more enemy has died. If several die in the same frame,
        // the next living enemy is still released.
        if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
            return;

        // A live count of zero means every spawned enemy is dead, which is the success case.
        // Otherwise the next enemy is released.
        if(_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
        else
        {
            // For example, when the count drops from 5 to 4, the threshold becomes 3.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

            // This releases whichever fighter is first in the manager's list at this moment: it
            // clears that fighter's hold and arms its launcher.
            Fighter aiFighter = _playFighterManager.enemys[0];
            aiFighter.SetIntervalPreservation(false, null);
            aiFighter.EnableLauncher(true);
        }
    }  
}
