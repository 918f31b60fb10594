/*
 * Runs a timed elimination mission with a 300-second clock shown on the time label. Once the Step1
 * dialogue entry arrives, enemies are spawned one at a time by CreateEnemy, each only when no
 * enemy is alive. Update calls whichever step _playStepFunction holds, but first fails the mission
 * if the player fighter is gone. Step1 counts the spawns down with _killCount; when the last
 * spawned enemy is cleared, it hands over to Step1_1. Step1_1 releases any remaining enemies one
 * by one through the _enemyNextKillCount threshold and judges success by whether all are down.
 * FinishArrange hides the time display that ScenarioStart showed.
 */
using UnityEngine;
using System.Collections.Generic;
using DuelX;

public class Scenario157 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    private int _enemyNextKillCount;
    /// <summary>
    /// Number of enemies Step1 still has to spawn. Each spawn lowers it by one, and reaching 0 with
    /// no live enemy moves play to Step1_1.
    /// </summary>
    private int _killCount = 5;

    public Scenario157()
    {
    }

    public override void ScenarioStart()
    {
        //현재 게임의 상태 Start로 변경 
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        //PlayGUI
        PlayGUI.playGUI.ShowTimeUI(true);
        // Shared countdown in seconds. Step1 and Step1_1 both subtract Time.deltaTime from it, so
        // the time left carries over between the two steps.
        _remainTime = 300f;

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        //말풍선 종료 
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo msg = _scenario[_scenarioIndex];
        switch (msg._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                _player.EnableLauncher(true);
                // Nothing is spawned here. If no enemy exists yet, Step1 sees an empty field on
                // its first frame and spawns the first one, taking _killCount from 5 to 4.
                _playStepFunction = Step1;
                break;
        }
    }

    void Update()
    {
        // Until NextPlayStep sets a step, no timer, spawn or loss check runs.
        if (_playStepFunction == null)
            return;

        // This is checked before the step runs because Step1 and CreateEnemy read the player's
        // transform. A missing player ends the mission as a failure.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else
            _playStepFunction();
    }

    void Step1()
    {

        _remainTime -= Time.deltaTime;

        // Clamping makes the exact == 0 test below reachable. With 0.01 s left and a 0.016 s
        // frame, the value would become -0.006; it is set to 0, and the timeout branch fires this
        // frame.
        if (_remainTime < 0f)
            _remainTime = 0f;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // The timeout is tested before the all-killed check. If time reaches zero in the same
        // frame as a kill, the outcome is decided by _killCount alone.
        if (_remainTime == 0)
        {
            //성공
            if (_killCount == 0)
            {
                SetLevelOfDifficultyEnemys(_playFighterManager, false);
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _playStepFunction = Step1_1;
            }
            //실패
            else
            {
                _successResult = false;
                SetResultScenario();
                StepFinish(1f);
            }
            return;
        }

        //다 잡았을때 
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            //생존 성공
            if (_killCount == 0)
            {
                SetLevelOfDifficultyEnemys(_playFighterManager, false);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    // Only the first listed enemy is released here. The others wait until Step1_1
                    // releases them one kill at a time.
                    List<Fighter> enemys = _playFighterManager.enemys;
                    Fighter enemy = enemys[0];
                    enemy.SetIntervalPreservation(false);
                    enemy.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = Step1_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////////
    //		설명         : Step1_1
    //------------------------------------------------------------------------------
    //		인계받는 값  : void
    //		리턴하는 값  : void 
    //////////////////////////////////////////////////////////////////////////////
    void Step1_1()
    {

        _remainTime -= Time.deltaTime;

        if (_remainTime < 0f)
            _remainTime = 0f;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if (_remainTime == 0)
        {
            //성공
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(1f);
            }
            //실패
            else
            {
                _successResult = false;
                SetResultScenario();
                StepFinish(1f);
            }
            return;
        }

        //다 잡았을때 
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount > 0)
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
            else
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(1f);
            }
        }
    }

    public override void FinishArrange()
    {
        // Hides the time display turned on in ScenarioStart.
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;
        PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        // The spawn point is chosen at random: left or right at 25 units, and above or below at
        // the CenterSquare height. It sits one gap distance ahead of the player along z.
        // Random.Range with int bounds returns 0 or 1.
        Fighter fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? -25f : 25f, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);
        _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
        fighter._isPlayDataCalculator = true;
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
