/*
 * Runs a four-enemy fight. ScenarioStart switches to play and sets the joystick flags. The "Step1"
 * dialogue spawns the enemies at random corners; only the first gets an enabled launcher, and the
 * other three are set to keep an interval from the player. Update calls Step1 each frame, which
 * releases the enemy at index 0 of the manager's list whenever another kill is counted and reports
 * success once no enemies are left. If the manager's player becomes null first, Update reports
 * failure.
 */
using System;
using UnityEngine;
using DuelX;

public class Scenario128 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Alive-enemy count at or below which the next release happens; both places that set it use
    /// one less than the count seen at that moment.
    /// </summary>
    private int _enemyNextKillCount;
    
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
        
        DialogueInfo di = _scenario[_scenarioIndex];
        
        switch (di._dialogue)
        {
        case "Step1":
            Step1_ArrowInit();
            break;
        }
    }
    
    private void Step1_ArrowInit()
    {
        CamControl.camControl.camMode = CamMode.Normal;

        _player.state = FighterState.Control;
        
        PlaneManager pm = PlaneManager.instance;
        PlaneInfo pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        // The four spawns differ only in the gap index passed to GetPlaneGapDistance (1, 2, 2, 3)
        // and in which enemy gets a launcher; each picks its x and y signs independently, so two
        // enemies can share a corner.
        Fighter enemy = pm.CreateAIPlane(pi, new Vector3(
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.x : Content.CenterSquare.x,
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.y : Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(01)),
            true, null);
        enemy.state = FighterState.Control;
        enemy.Init(false);
        enemy.EnableLauncher(true);
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
        
        PlaneInfo pi2 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        Fighter enemy2 = pm.CreateAIPlane(pi2, new Vector3(
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.x : Content.CenterSquare.x,
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.y : Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(02)),
            true, null);
        enemy2.state = FighterState.Control;
        enemy2.SetIntervalPreservation(true, _player);
        enemy2.Init(false);
        _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));
        
        PlaneInfo pi3 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        Fighter enemy3 = pm.CreateAIPlane(pi3, new Vector3(
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.x : Content.CenterSquare.x,
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.y : Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(02)),
            true, null);
        enemy3.state = FighterState.Control;
        enemy3.SetIntervalPreservation(true, _player);
        enemy3.Init(false);
        _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));
        
        PlaneInfo pi4 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        Fighter enemy4 = pm.CreateAIPlane(pi4, new Vector3(
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.x : Content.CenterSquare.x,
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.y : Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(03)),
            true, null);
        enemy4.state = FighterState.Control;
        enemy4.SetIntervalPreservation(true, _player);
        enemy4.Init(false);
        _playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, string.Empty, 0));
        
        SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
        
        // Taken after all four AddEnemy calls, so the count includes the new enemies.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        _player.EnableLauncher(true);
        
        _playStepFunction = Step1;
    }
    
    void Update()
    {
        if (_playStepFunction == null) return;
        // Checks the manager's player rather than the cached _player, and only once a step is
        // active.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            
            StepFinish(2f);
            return;
        }
        _playStepFunction.Invoke();
    }

    private void Step1()
    {
        // Counts down the kills: 4 enemies make the target 3, 2, 1, 0, and reaching 0 is
        // success.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The <= test also covers several kills in one frame: with the target at 3 and the
            // count dropping from 4 to 1, the next target becomes 0.
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Index 0 is treated as the next enemy to release; its interval hold is dropped
                // and its launcher is enabled.
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
