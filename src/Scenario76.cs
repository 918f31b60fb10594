/*
 * Runs a one-on-one fight against a single ace AI plane. ScenarioStart caches the fighter manager
 * and the player. On the "Step1" dialogue, NextPlayStep spawns the ace and starts the Direction
 * camera intro. Only when that intro ends is Step1 set as the step function. From then on Update
 * checks each frame whether the player is gone (failure) or no enemies are left alive (success).
 */
using UnityEngine;
using System.Collections;

public class Scenario76 : Scenario
{
    //반드시 있어야한다
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;

    public Scenario76()
    {
        //생성시 호출되는 생성자
    }	

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch(_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
#region AI
                {
                    DuelX.CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    PlaneManager tempManager = PlaneManager.instance;
                    // New ActorPlayerInfo and PlaneInfo objects are built from the stored actor
                    // entry and linked with SetPlaneInfo before the plane is created from them.
                    ActorPlayerInfo aceInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(15));
                    PlaneInfo aceplaneinfo = new PlaneInfo(aceInfo.planeInfo);
                    aceInfo.SetPlaneInfo(aceplaneinfo);
                            
                    // Each Random.Range(0, 2) returns 0 or 1, so x and y independently take the
                    // positive or negative CenterSquare value, placing the ace at one of four
                    // corners; z is offset from the player's current depth.
                    DuelX.Fighter tempFighter = tempManager.CreateAIAcePlane(aceInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                                                                                      Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
                                                                                                                      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), 
                                                                                                                      true); 
                    tempFighter.Init();
                    _playFighterManager.AddEnemy(tempFighter, aceInfo);
                }
#endregion
                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
        // Nothing runs until Direction assigns the step function at the end of the intro.
        if(_playStepFunction == null) return;
        // Losing the player ends the mission as a failure after 2 seconds, and the return keeps
        // the clear check from also running in the same frame.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario(); 
            StepFinish(2.0f);
            return;
        }
        _playStepFunction();
    }	
	
    System.Collections.IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);
        // Input is off while the camera shows the ace for 1 + 3 + 1 = 5 seconds; then input, both
        // launchers and AI control are handed back together.
        DuelX.CamControl cam = DuelX.CamControl.camControl;
        DuelX.Fighter ai = _playFighterManager.enemys[0];
        {
            const float height = 10f;
            const float moveForce = 10f;
            Vector3 targetToCamDir = new Vector3(1, 0.2f, 0).normalized;
            cam.SetFiexdCam(ai.thisTrans, targetToCamDir, height, Quaternion.LookRotation(-targetToCamDir));
            yield return new WaitForSeconds(1f);
            cam.SetFixedTargetMove(new Vector3(0, 0.5f, 1f).normalized, moveForce, 1.0f);
            yield return new WaitForSeconds(3f);
            cam.SetStopCam(cam._thisTrans.position, ai.transform);
            yield return new WaitForSeconds(1f);
            cam.camMode = CamMode.Normal;
            cam.SetTarget(_player);
            ai.EnableLauncher(true);
            ai.state = FighterState.Control;
            _player.EnableLauncher(true);
            Joystick.joystick.EnableJoystick(true);
            // Assigned last so the clear check in Step1 cannot fire during the intro.
            _playStepFunction = Step1;
        }
    }
    void Step1()
    {
        if(_playFighterManager.lifeEnemyCount == 0)//클리어시 0
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
    }
}
