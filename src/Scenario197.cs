/*
 * Runs a two-wave fight against three AI fighters per wave, with a tunnel obstacle set at start.
 * It reports success once both waves are destroyed and failure as soon as the manager loses the
 * player. NextPlayStep builds the first wave on the "Step1" dialogue and installs Step1, and
 * Update calls the current step each frame. Step1 and Step2 track _enemyNextKillCount, releasing
 * one held-back enemy per kill and, on an empty field, either spawning the second wave or
 * finishing.
 */
using DuelX;
using UnityEngine;

public class Scenario197 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;

    /// <summary>
    /// Live-enemy count that marks one more kill. It is reset to one below the current count after
    /// each trigger, so three live gives 2.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario197()
        : base()
    {
    }

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        // The tunnel obstacle is set before play starts and is not changed again in this scenario.
        BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        // Only a "Step1" entry acts; other entries close the dialogue and leave the step delegate
        // as it was.
        DialogueInfo scenario = base._scenario[_scenarioIndex];
        switch (scenario._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    PlaneManager planeManager = PlaneManager.instance;

                    // Lead fighter at gap distance 1 with its launcher on; the next two, at gap 2,
                    // are held with SetIntervalPreservation and launchers off. Each axis sign
                    // comes from Random.Range(0, 2), which yields 0 or 1.
                    PlaneInfo pi = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter = planeManager.CreateAIPlane(pi, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    fighter.state = FighterState.Control;
                    fighter.Init();
                    fighter.EnableLauncher(true);
                    _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

                    PlaneInfo pi2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter2 = planeManager.CreateAIPlane(pi2, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    fighter2.state = FighterState.Control;
                    fighter2.SetIntervalPreservation(true, _player);
                    fighter2.Init();
                    fighter2.EnableLauncher(false);
                    _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));

                    PlaneInfo pi3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter3 = planeManager.CreateAIPlane(pi3, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    fighter3.state = FighterState.Control;
                    fighter3.SetIntervalPreservation(true, _player);
                    fighter3.Init();
                    fighter3.EnableLauncher(false);
                    _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));

                    // Difficulty is applied once all three are added; three live enemies give a
                    // target of 2.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // Step1 is installed last, so Update stays idle until set-up ends.
                    _player.EnableLauncher(true);
                    base._playStepFunction = Step1;
                }
                break;
        }
    }

    /// <summary>
    /// Returns when no step is installed. A null player on the manager records failure and calls
    /// StepFinish(2.0f) ahead of any step logic.
    /// </summary>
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
    /// First-wave handler: on a kill with enemies left, it resets the target and releases
    /// enemys[0]. Example: 3 live, target 2; a kill gives 2 ≤ 2, target 1; if the last two die in
    /// one frame, the count is 0 and the second wave spawns.
    /// </summary>
    private void Step1()
    {
        // Triggers once the count reaches or passes the target.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // The delegate stays cleared while the second wave is built and is set to Step2 at
                // the end.
                _playStepFunction = null;

                PlaneManager planeManager = PlaneManager.instance;

                // Second wave: all three use y of ±25 instead of ±CenterSquare.y, the lead gets
                // _isPlayDataCalculator at spawn, and no difficulty call is made.
                PlaneInfo pi = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter = planeManager.CreateAIPlane(pi, new Vector3(
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? 25.0f : -25.0f,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                fighter.state = FighterState.Control;
                fighter.Init();
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
                _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

                PlaneInfo pi2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter2 = planeManager.CreateAIPlane(pi2, new Vector3(
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? 25.0f : -25.0f,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                fighter2.state = FighterState.Control;
                fighter2.SetIntervalPreservation(true, _player);
                fighter2.Init();
                fighter2.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));

                PlaneInfo pi3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter3 = planeManager.CreateAIPlane(pi3, new Vector3(
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? 25.0f : -25.0f,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                fighter3.state = FighterState.Control;
                fighter3.SetIntervalPreservation(true, _player);
                fighter3.Init();
                fighter3.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));

                // Fresh target from the new count; three live gives 2.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                base._playStepFunction = Step2;
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Releases whichever enemy sits first in enemys.
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// Same release rule for the second wave. An empty field records success and finishes with
    /// StepFinish(2.0f).
    /// </summary>
    private void Step2()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();

                StepFinish(2.0f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }
}
