/*
 * Runs the same four-enemy fight as Scenario128, but with fixed spawn points at x 10, 5, 15 and
 * 10, all at y 0, plus a scripted camera intro. The "Step1" dialogue spawns the enemies in the
 * Continue state and starts the Direction coroutine. Direction disables the joystick, moves the
 * camera around the third enemy and back to the player, hands control to the fighters, and only
 * then stores Step1 in _playStepFunction. Because Update returns early while that delegate is
 * null, neither the kill check nor the player-loss check runs during the intro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DuelX;

public class Scenario129 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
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
        
        Fighter enemy = pm.CreateAIPlane(pi, new Vector3(
            10,0,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(01)),
            true, null);
        // Enemies start in Continue; Direction sets every one of them to Control at its end.
        enemy.state = FighterState.Continue;
        enemy.Init(false);
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
        
        PlaneInfo pi2 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        Fighter enemy2 = pm.CreateAIPlane(pi2, new Vector3(
            5,0, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(02)),
            true, null);
        enemy2.state = FighterState.Continue;
        enemy2.SetIntervalPreservation(true, _player);
        enemy2.Init(false);
        _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));
        
        PlaneInfo pi3 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        Fighter enemy3 = pm.CreateAIPlane(pi3, new Vector3(
            15,0, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(02)),
            true, null);
        enemy3.state = FighterState.Continue;
        enemy3.SetIntervalPreservation(true, _player);
        enemy3.Init(false);
        _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));
        
        PlaneInfo pi4 = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        Fighter enemy4 = pm.CreateAIPlane(pi4, new Vector3(
            10,0, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(03)),
            true, null);
        enemy4.state = FighterState.Continue;
        enemy4.SetIntervalPreservation(true, _player);
        enemy4.Init(false);
        _playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, string.Empty, 0));
        
        SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
        
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        
        StartCoroutine(Direction());
    }
    
    private IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);
        
        CamControl cam = CamControl.camControl;
        
        // LookRotation(-targetToCamDir) turns the camera to face back along the offset toward the
        // target; the offset (0.5, 0.1, 1) is normalized to unit length first.
        Vector3 targetToCamDir = new Vector3(0.5f, 0.1f, 1f).normalized;
        Quaternion camQua = Quaternion.LookRotation(-targetToCamDir);
        
        List<Fighter> enemys = _playFighterManager.enemys;
        _player.SetMoveTarget(Vector2.zero);
        // enemys[2] needs at least three entries in the manager's enemy list.
        cam.SetFiexdCam(enemys[2].transform, targetToCamDir, 15f, camQua);
        
        // The waits add up to 1 + 1 + 2 + 1 = 5 seconds before the player gets control back.
        yield return new WaitForSeconds(1f);
        
        cam.SetFixedTargetMove(new Vector3(0.5f, 0.3f, -1f).normalized, 25f, 0.8f);
        
        yield return new WaitForSeconds(1f);
        
        cam.SetStopCam(cam._thisTrans.position, enemys[2].transform);
        
        yield return new WaitForSeconds(2f);
        
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        
        yield return new WaitForSeconds(1f);
        
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        
        // Every enemy is set to Control, but only index 0 gets its launcher enabled here; after
        // each kill, Step1 releases whichever enemy is then at index 0.
        for(int i = 0; i < enemys.Count; ++i)
        {
            enemys[i].state = FighterState.Control;
            if(i == 0)
            {
                enemys[i].EnableLauncher(true);
            }
        }
        
        _playStepFunction = Step1;
        
        // The joystick is re-enabled last, so no input reaches the player before its state and the
        // step delegate are set.
        Joystick.joystick.EnableJoystick(true);
    }

    void Update()
    {
        if (_playStepFunction == null) return;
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
        // Same countdown as Scenario128: with four enemies alive the target starts at 3, and each
        // time the count reaches the target, the step either succeeds at 0 or lowers the target
        // and releases index 0.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
