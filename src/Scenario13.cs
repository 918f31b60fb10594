/*
 * Runs a two-phase dogfight driven by dialogue entries. The "Step1" entry spawns a pair of
 * enemies, and the "Step2" entry spawns three more and plays a camera sequence before combat
 * starts. NextPlayStep sets up each phase and installs a per-frame check in _playStepFunction,
 * which Update runs every frame; the check compares PlayFighterManager.lifeEnemyCount with
 * _enemyNextKillCount. After each kill the check arms the enemy at index 0 of the enemy list.
 * Losing the player fails the scenario in either phase, and clearing the second wave is the only
 * path that records success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scenario13 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Live-enemy count at or below which the current step check reacts. It is kept one below the
    /// live count, so each drop in the count triggers one reaction.
    /// </summary>
    private int _enemyNextKillCount;
    
    /// <summary>
    /// Enters play state, sets the joystick flags and caches the manager and its player; both
    /// phases of NextPlayStep use the cached _player.
    /// </summary>
    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;
        DuelX.StateBase.SwitchState(GameState.Play);
        
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        
        _player = _playFighterManager.player;
    }
    
    /// <summary>
    /// Called for each scenario entry. It closes any open dialogue and acts only on entries named
    /// "Step1" and "Step2"; any other entry does nothing more.
    /// </summary>
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        
        DialogueInfo dialogueInfo = this._scenario[this._scenarioIndex];
        string dialogue = dialogueInfo._dialogue;
        if (dialogue != null)
        {
            switch (dialogue)
            {
            case "Step1":
                {
                    DuelX.CamControl.camControl.camMode = CamMode.Normal;
                    
                    _player.state = FighterState.Control;
                    PlaneManager planeManager = PlaneManager.instance;
                    PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    // x and y each take the negative or positive CenterSquare component on a
                    // separate 50/50 roll, so the enemy starts at one of four corners. z puts it
                    // ahead of the player by the gap distance for slot 1.
                    Vector3 pos = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
                    DuelX.Fighter fighter = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                    // Lowers this enemy's hp by one before Init.
                    fighter.planeInfo.SetHp(fighter.planeInfo.hp - 1);
                    // MissionLevelSystem picks one of these three states for the enemy.
                    fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                    fighter.Init(false);
                    fighter.EnableLauncher(true);
                    // The first enemy attacks at once: its launcher is on and it targets the
                    // player.
                    fighter.SetTarget(this._player);
                    this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
                    
                    PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    Vector3 position = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                    DuelX.Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, position, true, null);
                    fighter2.planeInfo.SetHp(fighter2.planeInfo.hp - 1);
                    fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                    // The second enemy keeps its distance from the player with its launcher off
                    // until Step1 releases it after the first kill.
                    fighter2.SetIntervalPreservation(true, this._player);
                    fighter2.Init(false);
                    fighter2.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
                    
                    // Difficulty is applied only after both enemies have been added to the
                    // manager.
                    this.SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    
                    // Kill threshold: with 2 enemies alive this is 1, so Step1 reacts after the
                    // first kill. Each reaction sets it one below the live count.
                    this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                    this._player.EnableLauncher(true);
                    // From the next frame, Update calls Step1 once per frame.
                    this._playStepFunction = new EventCall(this.Step1);
                    break; 
                }
            case "Step2":
                {
                    PlaneManager planeManager2 = PlaneManager.instance;
                    PlaneInfo planeInfo3 = new PlaneInfo(planeManager2.GetPlaneInfo(this.GetPlaneKind()));
                    // The three Step2 enemies start at x = -10, 10 and 0 at the same depth. The
                    // two flankers are sent toward x = -3 and x = 3, and the center one starts as
                    // MoveTargetFinish, which is the state Direction waits for.
                    Vector3 pos2 = new Vector3(-10f, 0f, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                    DuelX.Fighter fighter3 = planeManager2.CreateAIPlane(planeInfo3, pos2, true, null);
                    fighter3.SetMoveTarget(Vector3.left * 3f);
                    fighter3.Init(false);
                    fighter3.EnableLauncher(false);
                    // The displayed name is localized text with a "1" or "2" suffix.
                    this._playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, TextLanguage.GetText("GuardingPlane") + "1", 0));
                    PlaneInfo planeInfo4 = new PlaneInfo(planeManager2.GetPlaneInfo(this.GetPlaneKind()));
                    Vector3 pos3 = new Vector3(10f, 0f, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                    DuelX.Fighter fighter4 = planeManager2.CreateAIPlane(planeInfo4, pos3, true, null);
                    fighter4.SetMoveTarget(Vector3.right * 3f);
                    fighter4.SetIntervalPreservation(true, this._player);
                    fighter4.Init(false);
                    fighter4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, TextLanguage.GetText("GuardingPlane") + "2", 0));
                    PlaneInfo planeInfo5 = new PlaneInfo(planeManager2.GetPlaneInfo(this.GetPlaneKind()));
                    Vector3 pos4 = new Vector3(0f, 0f, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                    DuelX.Fighter fighter5 = planeManager2.CreateAIPlane(planeInfo5, pos4, true, null);
                    fighter5.state = FighterState.MoveTargetFinish;
                    fighter5.SetIntervalPreservation(true, this._player);
                    fighter5.Init(false);
                    fighter5.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, TextLanguage.GetText("Dolores"), 0));
                    
                    
                    // The player cannot fire during the camera sequence; Direction turns the
                    // launcher back on.
                    this._player.EnableLauncher(false);
                    // With three enemies alive the threshold is 2.
                    this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                    
                    // Step2 is installed only at the end of this coroutine, so the kill check for
                    // this wave starts after the camera sequence.
                    StartCoroutine(this.Direction());
                    break; 
                }
            }
        }
    }
    
    /// <summary>
    /// Runs the installed step check each frame. If the manager no longer has a player, it records
    /// failure and finishes the step instead.
    /// </summary>
    private void Update()
    {
        if (_playStepFunction != null)
        {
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
    }
    
    
    /// <summary>
    /// Reacts once lifeEnemyCount reaches the threshold. With 2 alive and a threshold of 1, the
    /// first kill leaves a count of 1: the threshold becomes 0, and the enemy at index 0 stops
    /// keeping its distance and starts firing. The second kill brings the count to 0, which
    /// finishes the step without setting a result.
    /// </summary>
    private void Step1()
    {
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this.StepFinish(2f);
            }
            else
            {
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter fighter = this._playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
            }
        }
    }
    
    
    /// <summary>
    /// Camera sequence for the second wave. It freezes the player, frames the third enemy while the
    /// flankers move, then switches every enemy to combat, returns control and installs Step2. It
    /// reads enemys indexes 0 to 2 as the three Step2 enemies in the order they were added.
    /// </summary>
    private IEnumerator Direction()
    {
        
        DuelX.CamControl cam = DuelX.CamControl.camControl;
        
        _player.state = FighterState.NonControl;
        
        var enemys = _playFighterManager.enemys;
        
        // (0, 0.5, 1) normalized is about (0, 0.447, 0.894). The camera sits above the target and
        // toward +z at distance 12, and it is rotated to look along the reverse of that direction,
        // back at the target.
        Vector3 targetToCamDir = (new Vector3(0, 0.5f, 1f)).normalized;
        
        DuelX.CamControl.camControl.SetFiexdCam(enemys[2].thisTrans, targetToCamDir, 12, Quaternion.LookRotation(-(targetToCamDir)));
        
        int finishCount = 0;
        // Polls every 0.5 s until exactly three enemies report MoveTargetFinish. The center enemy
        // starts in that state, so in practice this waits for the two flankers to reach their move
        // targets.
        while (finishCount != 3)
        {
            int count = 0;
            for (int i = 0; i < enemys.Count; i++)
            {
                if (enemys[i].state == FighterState.MoveTargetFinish)
                {
                    count++;
                }
            }
            
            finishCount = count;
            yield return new WaitForSeconds(0.5f);
        }
        
        // Sets _breakbutton to 1 on both flankers, then pauses for 1 s before the enemies switch
        // to combat.
        enemys[0]._breakbutton = 1f;
        enemys[1]._breakbutton = 1f;
        yield return new WaitForSeconds(1f);
        
        for (int i = 0; i < enemys.Count; i++)
        {
            enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
            enemys[i].SetTarget(_player);
        }
        
        // The camera stops at its current position offset by (5, 5, 40), keeps facing the center
        // enemy, and holds for 3 s.
        cam.SetStopCam(cam._thisTrans.position + new Vector3(5, 5, 40), enemys[2].thisTrans);
        yield return new WaitForSeconds(3);
        
        _player.state = FighterState.Control;
        
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        
        // Only the enemy at index 0 fires at first; Step2 arms the next one after each kill.
        enemys[0].EnableLauncher(true);
        _player.EnableLauncher(true);
        
        _playStepFunction = new EventCall(Step2);
    }
    
    /// <summary>
    /// Same kill logic as Step1, except that clearing the wave records success. Example: with 3
    /// alive the threshold is 2. The first kill sets it to 1 and arms enemys[0], the second kill
    /// sets it to 0, and the third kill reaches 0 and wins.
    /// </summary>
    private void Step2()
    {
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                this.SetResultScenario();
                this.StepFinish(2f);
            }
            else
            {
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter fighter = this._playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                
                // When one enemy remains, the threshold is 0. That enemy is released from keeping
                // its distance, but its launcher is not turned on here.
                if(_enemyNextKillCount != 0)
                {
                    fighter.EnableLauncher(true);
                }
            }
        }
    }
}
