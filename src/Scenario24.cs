/*
 * Runs a survival round against a ground attacker: NextPlayStep creates it and starts Step1, which
 * Update calls each frame. Step1 counts down a 120-second clock shown in the play GUI and, while
 * time remains, fires sky mines and missiles from the attacker on separate timers; reaching zero
 * is a success, losing the player a failure. FinishArrange removes the attacker and hides the
 * clock.
 */
using UnityEngine;

using DataTable;
using DuelX;

public class Scenario24 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;

    GroundAttaker _groundEnemy;
    string _missilePrefabName;

    /// <summary>
    /// Seconds between volleys; each accumulator resets to 0 when it fires, so over 20 seconds
    /// mines fire at 4, 8, 12, 16 and 20 and missiles at 5, 10, 15 and 20, with any overshoot past
    /// the delay dropped.
    /// </summary>
    float _skyMineDelay = 4;
    float _missileDelay = 5;

    float _currentSkyMineTime;
    float _currentMissileTime;

    //시나리오 시작시 호출
    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;

        StateBase.SwitchState(GameState.Play);

        //자신 정보 받아오기
        _player = _playFighterManager.player;
        
        Joystick.joystick.SetJoysticCondition(false, false, true, false);
        
        PlayGUI.playGUI.ShowTimeUI(true);

        _missilePrefabName = BulletKind.NormalMissile.ToString();
        _remainTime = 120;
    }

    //한 스텝 끝내고 다른 스텝 시작할 때 호출
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                _groundEnemy = GroundAttaker.Create(_player, 20);

                _playStepFunction = Step1;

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
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }

    void Step1()
    {
        float dt = Time.deltaTime;
        _remainTime -= dt;

        // Clamped so the label never shows a negative value; the frame that crosses zero shows 0
        // and takes the success branch in the same call.
        if (_remainTime < 0)
            _remainTime = 0;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        
        if (_remainTime > 0)
        {
            _currentSkyMineTime += dt;
            if (_currentSkyMineTime >= _skyMineDelay)
            {
                _currentSkyMineTime = 0;
                StartCoroutine(_groundEnemy.SkyMineFire(3));
            }


            _currentMissileTime += dt;
            if (_currentMissileTime >= _missileDelay)
            {
                _currentMissileTime = 0;
                _groundEnemy.MissileFire(1, _missilePrefabName, 0);
            }
        }
        else
        {
            _successResult = true;
            SetResultScenario();

            StepFinish(0);
        }
    }

    public override void FinishArrange()
    {
        if (_groundEnemy != null)
        {
            GameObject.Destroy(_groundEnemy.gameObject);
        }

        PlayGUI.playGUI.ShowTimeUI(false);
    }
}
