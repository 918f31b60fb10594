/*
 * Teaches the skill in slot 0 against one enemy that does not fire. On the "Step1" dialogue, the
 * slot 0 skill button and the move stick are raised above other widgets. An enemy is spawned with
 * its launcher off and set to keep an interval from the player, and it becomes the player's
 * target. Update calls _playStepFunction each frame: Step1 waits for slot 0's _isSkill flag to
 * read false and lowers the depths again, then Step1_Next1 counts _playTime down before reporting
 * success.
 */
using System;
using UnityEngine;
using DuelX;

public class Scenario124 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Six seconds, about 360 calls to Step1_Next1 at 60 frames per second.
    /// </summary>
    private float _playTime = 6f;
    
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _player = PlayFighterManager.instance.player;
        _playFighterManager = PlayFighterManager.instance;
        
        Joystick.joystick.Init();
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
    
    void Update()
    {
        if (_playStepFunction == null) return;
        _playStepFunction.Invoke();
    }
    
    private void Step1_ArrowInit()
    {
        Joystick joystick = Joystick.joystick;
        TutorialGUI tri = TutorialGUI.instance;
        
        UISprite[] ex_Object = joystick._skills[0].GetComponentsInChildren<UISprite>();       
        for(int i = 0; i < ex_Object.Length; ++i)
        {
            ex_Object[i].depth += 200;
        }
        
        tri._skillBtnAround.transform.position = joystick._skills[0].transform.position;
        tri._skillBtnAround.SetActive(true);
        
        tri.ShowBtnArrow(Joystick.joystick._skills[0].transform);
        
        // The move highlight is only repositioned here. The move stick's two sprites get the same
        // +200 depth as the skill button, and Step1 lowers them again.
        tri._moveBtnAround.transform.position = joystick._moveCenterTrans.position;
        Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth += 200;
        Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth += 200;
        
        _player.state = FighterState.Control;
        
        // Passed to GetPlaneGapDistance for the spawn z: 1 normally, or -1 when the player's first
        // skill is TurnAround.
        int nextPlane = 1;
        if (_player.planeInfo.skillKinds[0] == SkillKind.TurnAround)
            nextPlane = -1;
        
        PlaneManager pm = PlaneManager.instance;
        PlaneInfo pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
        
        // Each Random.Range(0, 2) gives 0 or 1, so x and y each take the negative or positive
        // CenterSquare value and the enemy appears at one of four corners.
        Fighter enemy = pm.CreateAIPlane(pi, new Vector3(
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.x : Content.CenterSquare.x,
            UnityEngine.Random.Range(0, 2) == 0 ?
            -Content.CenterSquare.y : Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(nextPlane)),
            true, null);
        
        enemy.state = FighterState.MoveTargetFinish;
        enemy.Init(false);
        enemy.SetIntervalPreservation(true, _player);
        enemy.EnableLauncher(false);
        
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty,0));
        
        _player.SetTarget(enemy);
        _player.EnableLauncher(true);
        
        _playStepFunction = Step1;
    }

    private void Step1()
    {       
        if(_player.skills[0]._isSkill == false)
        {
            DialogueGUI.instance.CloseDialogue();
            TutorialGUI.instance.HideAll();
            
            UISprite[] ex_Object = Joystick.joystick._skills[0].GetComponentsInChildren<UISprite>();       
            for(int i = 0; i < ex_Object.Length; ++i)
            {
                // Only sprites above 200 are lowered, so a sprite whose depth is exactly 200 keeps
                // it.
                if(ex_Object[i].depth > 200)
                {
                    ex_Object[i].depth -= 200;
                }
            }
            
            Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth -= 200;
            Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth -= 200;
            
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
