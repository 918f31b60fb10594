/*
 * Runs a 160-second survival mission against a ground attacker created by the "Step1" key. Each
 * frame Step1 counts the timer down and, every _skyMineDelay seconds, fires three sky mines and
 * one normal missile. Reaching zero with the player alive wins, while Update fails the mission if
 * the player is gone. FinishArrange destroys the attacker and hides the timer.
 */
using DuelX;
using UnityEngine;

public class Scenario50 : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;
	float _skyMineDelay = 4f;
	/// <summary>
	/// Accumulates frame time; on reaching 4 it resets to 0 and the leftover is dropped, so 3.99
	/// plus a 0.02 frame fires and restarts from 0, not 0.01.
	/// </summary>
	float _currentSkyMineTime = 0;
	GroundAttaker _groundEnemy;

	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(false, true, true, true);
		PlayGUI.playGUI.ShowTimeUI(true);
        _remainTime = 160;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo _dialogueInfo = _scenario[_scenarioIndex];
        switch(_dialogueInfo._dialogue)
        {
            case "Step1":
            {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    _groundEnemy = GroundAttaker.Create(_player, 20);
                    _player.EnableLauncher(true);
                    _playStepFunction = Step1;
                }
                break;
        }
    }
    // Update is called once per frame
    void Update ()
    {
        if (_playStepFunction == null)
            return;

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
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        if (_remainTime < 0)
            _remainTime = 0;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if (_remainTime > 0)
        {
            _currentSkyMineTime += deltaTime;
            if (_currentSkyMineTime >= _skyMineDelay)
            {
                _currentSkyMineTime = 0;
                StartCoroutine(_groundEnemy.SkyMineFire(3));
                _groundEnemy.MissileFire(1, BulletKind.NormalMissile.ToString(), 0);
            }
        }
        else
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2);
        }
    }

    public override void FinishArrange()
    {
        // _groundEnemy is still null if the "Step1" key never ran.
        if (_groundEnemy != null)
        {
            Destroy(_groundEnemy.gameObject);
        }
        PlayGUI.playGUI.ShowTimeUI(false);
    }
}
