/*
 * Runs a two-wave fight against four AI fighters per wave. It reports success once both waves are
 * destroyed and failure as soon as the manager loses the player. ScenarioStart caches the manager
 * and player, NextPlayStep builds the first wave on the "Step1" dialogue, and Update calls the
 * current step delegate, first Step1 and then Step2. Each step compares the live-enemy count
 * against _enemyNextKillCount: it releases the next held-back enemy after each kill and, when the
 * field is empty, either spawns the second wave or finishes.
 */
using DuelX;
using UnityEngine;

public class Scenario195 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;

    /// <summary>
    /// Live-enemy count that signals the next kill. The steps react when lifeEnemyCount is at or
    /// below it, then reset it to one below the current count; four live enemies give 3.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario195()
        : base()
    {
    }

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        // Same set-up as the neighbouring scenarios, except that the third SetJoysticCondition
        // flag is false.
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    /// <summary>
    /// Closes the dialogue and acts only on a "Step1" entry; other entries leave the step delegate
    /// unchanged.
    /// </summary>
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

                    PlaneManager planeManager = PlaneManager.instance;

                    // Four enemies at randomly signed CenterSquare corners: Random.Range(0, 2)
                    // yields 0 or 1, so each axis picks + or - with equal odds. Only this lead
                    // fighter, at gap distance 1, is created with its launcher on.
                    PlaneInfo pi = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter = planeManager.CreateAIPlane(pi, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    fighter.state = FighterState.Control;
                    fighter.Init();
                    fighter.EnableLauncher(true);
                    _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

                    // The other three, at gap distances 2, 2 and -1, are held with
                    // SetIntervalPreservation tied to the player and their launchers off until a
                    // kill releases them.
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

                    PlaneInfo pi4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter4 = planeManager.CreateAIPlane(pi4, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    fighter4.state = FighterState.Control;
                    fighter4.SetIntervalPreservation(true, _player);
                    fighter4.Init();
                    fighter4.EnableLauncher(false);
                    _playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));

                    // Difficulty is set after all four are added, and then the target is derived:
                    // four live enemies give 3, so the first kill triggers Step1.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // Installing Step1 last keeps Update idle until the wave and the player's
                    // launcher are ready.
                    _player.EnableLauncher(true);
                    base._playStepFunction = Step1;
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing without a step. When the manager's player is null, it records failure and calls
    /// StepFinish(2.0f) before any step logic, so losing the player takes precedence over a kill in
    /// the same frame.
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
    /// First-wave handler. On a kill with enemies left, it resets the target and releases
    /// enemys[0]: interval preservation off, launcher on, _isPlayDataCalculator set. Example: 4
    /// live, target 3; one kill gives 3 ≤ 3, target 2; if the last two die in one frame, the count
    /// is 0 and the second wave spawns.
    /// </summary>
    private void Step1()
    {
        // Reacts once the live count reaches or drops below the target, so a double kill within
        // one frame is still caught.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // The delegate stays cleared while the second wave is built and is set to Step2 at
                // the end.
                _playStepFunction = null;

                PlaneManager planeManager = PlaneManager.instance;

                // Second wave: the fighters at gaps 1, 2 and 2 use y of ±25 rather than
                // ±CenterSquare.y, while the -1 fighter keeps the CenterSquare corner. The lead
                // gets _isPlayDataCalculator at spawn, and no difficulty call is made for this
                // wave.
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

                PlaneInfo pi4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter4 = planeManager.CreateAIPlane(pi4, new Vector3(
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                fighter4.state = FighterState.Control;
                fighter4.SetIntervalPreservation(true, _player);
                fighter4.Init();
                fighter4.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));

                // Fresh target from the new count; four live gives 3.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                base._playStepFunction = Step2;
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Releases whichever enemy is first in enemys.
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// Second-wave handler with the same release rule. An empty field records success and finishes
    /// with StepFinish(2.0f).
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
