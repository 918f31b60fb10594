/*
 * Runs a timed survival mission inside a tunnel obstacle. After a five-second camera intro the
 * player must stay alive for 105 seconds while a ground attacker fires a missile every 2 seconds.
 * NextPlayStep reacts to the "Step1" dialogue entry by starting Direction. That coroutine installs
 * Step1 as the per-frame step, and Update stays idle until then. Afterwards Update reports failure
 * when the manager no longer holds a player, and otherwise runs Step1, which counts down and
 * reports success at zero.
 */
using UnityEngine;
using System.Collections;

using DuelX;

public class Scenario100 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;

    string _missilePrefabName;
    GroundAttaker _groundEnemy;
    /// <summary>
    /// Seconds between missile volleys. _currentMissileDelay accumulates frame time toward this
    /// value.
    /// </summary>
    float _missileDelay = 2f;
    float _currentMissileDelay = 0;

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _missilePrefabName = BulletKind.NormalMissile.ToString();
        Joystick.joystick.SetJoysticCondition(false, true, true, false);
        BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
        _remainTime = 105f;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];

        switch (info._dialogue)
        {
            case "Step1":
                PlayGUI.playGUI.ShowTimeUI(true);

                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.NonControl;
                _player.EnableLauncher(true);
                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        if(_playFighterManager.player == null)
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
        cam.SetStopCam(_player.thisTrans.position + new Vector3(3f, 5f, 100f), _player.thisTrans);

        _player._boostbutton = 1f;
        yield return new WaitForSeconds(4);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        yield return new WaitForSeconds(1f);

        _player.state =FighterState.Control;

        // The ground attacker exists only from this point on, which is why FinishArrange checks it
        // for null before destroying it.
        _groundEnemy = GroundAttaker.Create(_player, 20);
        // Setting the step last keeps Update doing nothing for the whole intro.
        _playStepFunction = new EventCall(Step1);
    }

    void Step1()
    {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;

        // Clamping to exactly 0 lets the equality test below fire. With 0.01 s left and a 0.016 s
        // frame, the timer would go to -0.006, is set to 0, and the mission succeeds that frame.
        if(_remainTime < 0)
        {
            _remainTime =0;
        }

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if(_remainTime == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(1f);
            return;
        }

        _currentMissileDelay +=deltaTime;
        if (_currentMissileDelay >= _missileDelay)
        {
            // Resetting to 0 rather than subtracting 2 drops the overshoot. With 0.016 s frames a
            // volley fires once the total reaches 2.016 s, and the next interval starts again from
            // zero.
            _currentMissileDelay = 0;
            _groundEnemy.MissileFire(1, _missilePrefabName );
        }
    }

    public override void FinishArrange()
    {
        if(_groundEnemy != null)
        {
            Destroy(_groundEnemy.gameObject);
        }

        PlayGUI.playGUI.ShowTimeUI(false);
    }
}
