/*
 * Plays a two-part scripted sequence with no enemies. On "Step1" the player is taken out of
 * control, and the Direction coroutine boosts the plane, steers it, swaps the background map and
 * hands control back before finishing the step. On "Step2" the game is paused behind a message
 * box. StepPopup waits for the box to close, and Direction2 finishes the step two seconds after
 * time resumes.
 */
using UnityEngine;
using System.Collections;

public class Scenario79 : Scenario
{
    //반드시 있어야한다
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;

    public Scenario79()
    {
        //생성시 호출되는 생성자
    }	

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch(_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    _player.state = FighterState.Continue;
                    _player.EnableLauncher(false);
                    StartCoroutine(Direction());
                }
                break;
            case "Step2":
                _successResult = true;
                // A time scale of 0 freezes scaled time while Update keeps running, so StepPopup
                // can still poll the box.
                Time.timeScale = 0;
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro79-popup1"), Color.white);
                _playStepFunction = StepPopup;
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
            StepFinish(2.0f);
            return;
        }
        _playStepFunction();
    }	

    System.Collections.IEnumerator Direction()
    {
        DuelX.CamControl cam = DuelX.CamControl.camControl;
        _player._boostbutton = 1f;
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 2f, 80f), _player.thisTrans);
        yield return new WaitForSeconds(1f);
        _player.SetMoveTarget(Vector2.down * 15f);
        yield return new WaitForSeconds(5f);
        {
            // After 6 seconds the background is reset to Map5 with no obstacles, and the camera is
            // placed again relative to the player's new position.
            BackgroundManager.instance.Reset(true, BackgroundKind.Map5, ObstacleKind.Null);
            _player._boostbutton = 1f;
            cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 2f, 80f), _player.thisTrans);
            yield return new WaitForSeconds(4f);
            cam.camMode = CamMode.Normal;
            cam.SetTarget(_player);
            _player.state = FighterState.Control;
            // Control returns 10 seconds after the coroutine started, and the step finishes with a
            // 5-second delay.
            StepFinish(5f);
        }
	}

    void StepPopup()
    {
        if(MessageBox.instance._messageBox.activeSelf == false) 
        {
            // Cleared first so the poll does not start Direction2 again on the next frame.
            _playStepFunction = null;
            // Restored before Direction2 starts, since WaitForSeconds counts scaled time and would
            // never elapse at a scale of 0.
            Time.timeScale = 1;
            StartCoroutine(Direction2());
        }
    }	

    System.Collections.IEnumerator Direction2()
    {
        yield return new WaitForSeconds(2);
        StepFinish();
    }
}
