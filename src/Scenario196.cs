/*
 * Runs a 300-second survival round. Enemies come in pairs and a new pair is spawned whenever both
 * are destroyed; success is reported when the timer reaches zero, and failure if the manager loses
 * the player first. ScenarioStart sets the time and shows the timer, NextPlayStep spawns the first
 * pair on the "Step1" dialogue, Update runs Step1 each frame, and FinishArrange hides the timer
 * again.
 */
using DuelX;
using UnityEngine;

public class Scenario196 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;

    private int _enemyNextKillCount;

    public Scenario196()
        : base()
    {
    }

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _remainTime = 300.0f;
        PlayGUI.playGUI.ShowTimeUI(true);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo scenario = base._scenario[_scenarioIndex];
        switch (scenario._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    CreateEnemy();

                    // CreateEnemy already set the target; it is taken again here after the
                    // difficulty call.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    _player.EnableLauncher(true);
                    base._playStepFunction = Step1;
                }
                break;
        }
    }

    private void Update()
    {
        if (base._playStepFunction == null)
        {
            return;
        }

        if (_playFighterManager.player == null)
        {
            base._successResult = false;
            SetResultScenario();
            StepFinish(2.0f);
            return;
        }

        base._playStepFunction();
    }

    /// <summary>
    /// Counts the timer down and clamps it at zero so the exact zero check fires: 0.01 left with a
    /// 0.016 frame gives -0.006, clamped to 0, then success. The time check comes first, so kills
    /// on that frame are not processed. With both enemies gone a new pair spawns; otherwise the
    /// target is reset and enemys[0] gets Control, its launcher and _isPlayDataCalculator.
    /// </summary>
    private void Step1()
    {
        _remainTime -= Time.deltaTime;
        if (_remainTime < 0.0f)
        {
            _remainTime = 0.0f;
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if (_remainTime == 0.0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(1.0f);
            return;
        }

        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                CreateEnemy();
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// Spawns one pair and sets the target from the new count; two live gives 1. Here x is ±25 and
    /// y is ±CenterSquare.y, and both fighters get _isPlayDataCalculator after AddEnemy.
    /// </summary>
    private void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;

        PlaneInfo pi = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        Fighter fighter = planeManager.CreateAIPlane(pi, new Vector3(
            Random.Range(0, 2) != 0 ? 25.0f : -25.0f,
            Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        fighter.state = FighterState.Control;
        fighter.Init();
        fighter.EnableLauncher(true);
        _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
        fighter._isPlayDataCalculator = true;

        PlaneInfo pi2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        Fighter fighter2 = planeManager.CreateAIPlane(pi2, new Vector3(
            Random.Range(0, 2) != 0 ? 25.0f : -25.0f,
            Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
        // Held back as NonControl with its launcher off; Step1 sets Control on the enemy it
        // releases.
        fighter2.state = FighterState.NonControl;
        fighter2.Init();
        fighter2.EnableLauncher(false);
        fighter2.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
        fighter2._isPlayDataCalculator = true;

        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
