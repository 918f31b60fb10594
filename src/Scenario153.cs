/*
 * Runs a 120-second survival stage in a tunnel, where a ground attacker launches sky mines every 6
 * seconds and one enemy plane joins 10 seconds after Step1 begins. NextPlayStep starts the spawn
 * coroutine, creates the ground attacker and installs Step1. Update then calls Step1 each frame to
 * count down, fire mines and release enemies on kills. The clock reaching zero is a success and a
 * lost player a failure; FinishArrange hides the timer and destroys the ground attacker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scenario153 :Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    //Step1
    private int _enemyNextKillCount;
    private GroundAttaker _groundEnemy;
    /// <summary>
    /// Seconds between sky-mine volleys; _currentSkyMineTime adds frame time toward it.
    /// </summary>
    private float _skyMineDelay = 6f;
    private float _currentSkyMineTime;

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _remainTime = 120f;
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);
        BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo dialogue = _scenario[_scenarioIndex];

        switch(dialogue._dialogue)
        {
        case "Step1":
            DuelX.CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;

            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            if(_enemyNextKillCount < 0) _enemyNextKillCount = 0;
            // StartCoroutine runs CreateEnemy up to its first yield at once, so the target set
            // just above becomes -1 before Step1 first runs.
            StartCoroutine(CreateEnemy());
            _groundEnemy = GroundAttaker.Create(_player, 20f);

            _player.EnableLauncher(true);
            _playStepFunction = Step1;
            break;
        default:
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
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    void Step1()
    {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        if(_remainTime < 0f) _remainTime = 0f;
        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
        if(_remainTime == 0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(0f);
            return;
        }

        _currentSkyMineTime += deltaTime;
        // Resetting to 0 instead of subtracting drops any overshoot, so volleys come at least 6 s
        // apart, the first about 6 s after Step1 starts.
        if(_currentSkyMineTime >= _skyMineDelay)
        {
            _currentSkyMineTime = 0f;
            StartCoroutine(_groundEnemy.SkyMineFire(3));
        }

        //적을 다 터치했을때
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // With the spawned plane as the only one live the target is 0. After it dies the check
            // keeps matching, but nothing is respawned, so the stage runs on until time is up.
            if(_playFighterManager.lifeEnemyCount > 0)
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    
                DuelX.Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange()
    {
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);
        // Null if Step1 never ran, since only NextPlayStep creates it.
        if(_groundEnemy != null)
        {
            Destroy(_groundEnemy.gameObject);
        }
    }
    
    IEnumerator CreateEnemy()
    {
        // Held at -1 during the wait so Step1's check cannot fire before the enemy exists.
        _enemyNextKillCount = -1;

        yield return new WaitForSeconds(10f);

        PlaneManager planeMgr = PlaneManager.instance;
        // If the cached player is gone after the wait, no plane is made, but the target is still
        // recomputed below.
        if(_player != null)
        {
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
            // Replaces the plane's skills with four empty slots and sets its HP to 3.
            planeInfo.SetSkillKinds(new List<SkillKind>(){SkillKind.Empty, SkillKind.Empty, SkillKind.Empty, SkillKind.Empty});
            planeInfo.SetHp(3);
            DuelX.Fighter enemy = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? -25f : 25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -1 * Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
            enemy.state = FighterState.Control;
            enemy.Init(false);
            enemy.EnableLauncher(true);
            _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
            enemy._isPlayDataCalculator = true;
        }

        // With this plane as the only one live the target is 0, so its death matches Step1's
        // check.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
