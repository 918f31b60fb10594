/*
 * Runs a two-wave fight against five AI fighters per wave. It reports success once both waves are
 * destroyed and failure as soon as the manager no longer has a player. ScenarioStart caches the
 * manager and player, NextPlayStep spawns the first wave on the "Step1" dialogue and installs
 * Step1, and Update calls whichever step delegate is current. Step1 and Step2 compare the
 * live-enemy count against _enemyNextKillCount: each kill releases the next held-back enemy, and
 * an empty field either spawns the second wave (Step1 to Step2) or ends the scenario. Each wave is
 * created with only its lead fighter's launcher enabled.
 */
using DuelX;
using UnityEngine;

public class Scenario194 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart; the steps read lifeEnemyCount and enemys from it on every call, so
    /// ScenarioStart has to run before NextPlayStep.
    /// </summary>
    private PlayFighterManager _playFighterManager;
    /// <summary>
    /// Player fighter captured at start. Its z position anchors every spawn, and NextPlayStep
    /// switches its state and launcher on. Update checks the manager's player rather than this
    /// field to detect the loss.
    /// </summary>
    private Fighter _player;

    /// <summary>
    /// The live-enemy count that means one more enemy has been destroyed. When lifeEnemyCount falls
    /// to or below this value, the next enemy is released and the target is set one below it.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario194()
        : base()
    {
    }

    /// <summary>
    /// Switches to the Play state, caches the manager and player, and calls SetJoysticCondition
    /// with all four flags true.
    /// </summary>
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    /// <summary>
    /// Closes the current dialogue box and acts on the entry at _scenarioIndex. Only a "Step1"
    /// entry does anything; any other text just closes the dialogue and leaves the step delegate as
    /// it was.
    /// </summary>
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo scenario = base._scenario[_scenarioIndex];
        switch (scenario._dialogue)
        {
            // Starts play: the camera goes to Normal mode, the player takes control, and five
            // enemies are placed at randomly signed corners of CenterSquare. Random.Range(0, 2) on
            // ints yields 0 or 1, so the sign of x and the sign of y are each picked independently
            // with even odds.
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    PlaneManager planeManager = PlaneManager.instance;

                    PlaneInfo pi = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    // Lead fighter at gap distance 1 from the player's z. It is the only one in
                    // this wave created with its launcher on and without SetIntervalPreservation.
                    Fighter fighter = planeManager.CreateAIPlane(pi, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    fighter.state = FighterState.Control;
                    fighter.Init();
                    fighter.EnableLauncher(true);
                    _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

                    // The other four are held back: SetIntervalPreservation is tied to the player
                    // and their launchers stay off until Step1 releases them one at a time. Two
                    // use gap distance 2 and two use -1.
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

                    PlaneInfo pi5 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter5 = planeManager.CreateAIPlane(pi5, new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    fighter5.state = FighterState.Control;
                    fighter5.SetIntervalPreservation(true, _player);
                    fighter5.Init();
                    fighter5.EnableLauncher(false);
                    _playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, string.Empty, 0));

                    // Difficulty is applied only after all five are added, and the kill target is
                    // taken after that. Example: with these five as the only live enemies the
                    // target is 4, so the first kill drops the count to 4 and triggers Step1.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // Step1 is installed last, so Update stays idle until the wave and the
                    // player's launcher are ready.
                    _player.EnableLauncher(true);
                    base._playStepFunction = Step1;
                }
                break;
        }
    }

    /// <summary>
    /// Returns early with no step installed, so nothing runs before NextPlayStep or while Step1 has
    /// the delegate cleared. If the manager has no player, the scenario is marked failed and
    /// StepFinish(2.0f) is called before any step logic, so losing the player outranks a kill on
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
    /// First-wave handler. Each time the count reaches the target, the target moves to one below
    /// the current count and enemys[0] is released: SetIntervalPreservation off, launcher on,
    /// _isPlayDataCalculator set. Example: 5 live, target 4; one kill gives 4 ≤ 4, target 3; from
    /// count 3 and target 2, two kills in one frame give 1 ≤ 2, target 0, and only one enemy is
    /// released that frame.
    /// </summary>
    private void Step1()
    {
        // Checks for a new kill. Two kills between frames skip past the target and still match.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The wave is cleared. The delegate is cleared first and reassigned to Step2 only
            // after every new enemy is added.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _playStepFunction = null;

                PlaneManager planeManager = PlaneManager.instance;

                // The second wave differs from the first: the first three fighters use y of ±25
                // instead of ±CenterSquare.y, gap distances are 1, 2, 3, -1 and -1, and the lead
                // fighter gets _isPlayDataCalculator at spawn. SetLevelOfDifficultyEnemys is not
                // called for this wave.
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
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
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

                PlaneInfo pi5 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter5 = planeManager.CreateAIPlane(pi5, new Vector3(
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                fighter5.state = FighterState.Control;
                fighter5.SetIntervalPreservation(true, _player);
                fighter5.Init();
                fighter5.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, string.Empty, 0));

                // Target recomputed from the new count (5 live gives 4), so Step2's first check
                // compares against the fresh wave.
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
    /// Second-wave handler with the same release rule as Step1. When the count reaches zero,
    /// success is recorded and StepFinish(2.0f) is called.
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
