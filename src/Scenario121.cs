/*
 * Runs a play-state tutorial for the TimeZone skill. ScenarioStart finds the player's TimeZone
 * slot. On the "Step1" dialogue, NextPlayStep highlights that slot and spawns one missile-firing
 * enemy. Update then calls whichever step method is stored in _playStepFunction once per frame.
 * Step1 waits for the slot's _isSkill flag to read false and removes the highlight, and
 * Step1_Next1 counts _playTime down before reporting success; if the player reference is lost
 * while a step is active, the scenario ends as a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DuelX;

public class Scenario121 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Slot index of TimeZone in the player's skill list. Step1_ArrowInit and Step1 read this same
    /// index from both Joystick._skills and _player.skills.
    /// </summary>
    private int _timeZoneSkillIndex;
    /// <summary>
    /// Seconds left in the final phase; 11 seconds at 60 frames per second is roughly 660 calls to
    /// Step1_Next1.
    /// </summary>
    private float _playTime = 11f;
    
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        CamControl.camControl.camMode = CamMode.Acceleration;
        
        _playFighterManager = PlayFighterManager.instance;
        bool ex = false;
        _player = PlayFighterManager.instance.player;
        
        List<SkillKind> playerSkill = _player.planeInfo.skillKinds;
        // Stops at the first TimeZone entry, so a duplicate later in the list is ignored.
        for (int i = 0; i < playerSkill.Count; ++i)
        {
            if (playerSkill[i] == SkillKind.TimeZone)
            {
                ex = true;
                _timeZoneSkillIndex = i;
                break;
            }
        }
        
        // With no TimeZone skill, the plane info is replaced by GetPlaneInfo(8) and slot 0 is used
        // from then on.
        if (!ex)
        {
            _player.planeInfo = PlaneManager.instance.GetPlaneInfo(8);
            _timeZoneSkillIndex = 0;
        }

        Joystick.joystick.Init();
        Joystick.joystick.SetSkillSlotIsOpen(SkillKind.TimeZone, true);
    }

    public override void NextPlayStep()
    {
        CamControl.camControl.camMode = CamMode.Normal;
        DialogueGUI.instance.HideDialogueBox();
        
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
        Joystick joystick = Joystick.joystick;
        TutorialGUI tri = TutorialGUI.instance;
        
        // Adds 200 to every child sprite's depth so the button draws above widgets of lower depth;
        // Step1 later subtracts 200 from each sprite at 200 or more.
        UISprite[] ex_Object = joystick._skills[_timeZoneSkillIndex].GetComponentsInChildren<UISprite>();       
        for(int i = 0; i < ex_Object.Length; ++i)
        {
            ex_Object[i].depth += 200;
        }
        
        tri._skillBtnAround.transform.position = joystick._skills[_timeZoneSkillIndex].transform.position;
        tri._skillBtnAround.SetActive(true);
        
        tri.ShowBtnArrow(Joystick.joystick._skills[_timeZoneSkillIndex].transform);
        
        _player.state = FighterState.Control;
        _player.EnableLauncher(true);
        
        PlaneManager pm = PlaneManager.instance;
        PlaneInfo pi = new PlaneInfo(pm.GetPlaneInfo(01));
        
        // Random.Range(0, 2) returns 0 or 1, so each axis picks a sign at even odds and the enemy
        // appears at one of four corners (±CenterSquare.x, ±CenterSquare.y), offset along z from
        // the player by the gap distance.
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
        enemy.SetTarget(_player);
        
        enemy.FireEventMissile(BulletKind.AroundPointMissile.ToString(), 4, 0f, SkillType.Induction);
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty,0));
        
        _playStepFunction = Step1;
    }
    
    void Update()
    {
        if (_playStepFunction == null) return;
        // Runs before the step method, so Step1 and Step1_Next1 never read a missing player; the
        // failure is recorded through SetResultScenario before StepFinish(1).
        if (_player == null)
        {
            _successResult = false;
            SetResultScenario();
            
            TutorialGUI.instance.HideAll();
            StepFinish(1);
            return;
        }        
        _playStepFunction.Invoke();
    }

    private void Step1()
    {       
        if(_player.skills[_timeZoneSkillIndex]._isSkill == false)
        {
            DialogueGUI.instance.CloseDialogue();
            TutorialGUI.instance.HideAll();
            
            UISprite[] ex_Object = Joystick.joystick._skills[_timeZoneSkillIndex].GetComponentsInChildren<UISprite>();       
            for(int i = 0; i < ex_Object.Length; ++i)
            {
                if(ex_Object[i].depth >= 200)
                {
                    ex_Object[i].depth -= 200;
                }
            }
            
            _playStepFunction = Step1_Next1;
        }
    }
    
    private void Step1_Next1()
    {
        _playTime -= Time.deltaTime;
        
        if(_playTime < 0f)
        {
            _successResult = true;
            StepFinish();
        }
    }
    
    public override void FinishArrange()
    {
        Joystick.joystick.Init();
    }
}
