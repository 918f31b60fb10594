/*
 * Runs a two-wave elimination mission with no time limit. When the Step1 dialogue entry arrives,
 * three enemies spawn. The one placed at gap distance 1 fires at once; the other two are put under
 * SetIntervalPreservation with the player and have their launchers off. Update fails the mission
 * if the player fighter is gone and otherwise calls the step in _playStepFunction. Each drop below
 * the _enemyNextKillCount threshold releases the first listed enemy. Clearing the first wave makes
 * Step1 spawn a second group of three and hand over to Step1_1, which reports success when that
 * wave is also gone.
 */
using UnityEngine;
using DuelX;

public class Scenario158 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Live-enemy count at or below which the next held enemy is released. After each release or
    /// spawn it is reset to one below the current live count.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario158()
    {
    }

    public override void ScenarioStart()
    {
        //현재 게임의 상태 Start로 변경 
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        // The third flag is false here, while the other scenarios in this group pass true for all
        // four.
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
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
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // Each spawn picks one of the four corners of CenterSquare at random, since
                // Random.Range(0, 2) yields 0 or 1. The plane is placed ahead of the player by
                // GetPlaneGapDistance: gap 1 for the firing enemy and gap 2 for the two held ones.
                Fighter fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                fighter.state = FighterState.Control;
                fighter.Init(false);
                fighter.EnableLauncher(true);
                _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
                PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                fighter2.state = FighterState.Control;
                // Held enemies stay under interval preservation with the player, with launchers
                // off, until a kill releases them.
                fighter2.SetIntervalPreservation(true, _player);
                fighter2.Init(false);
                fighter2.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
                PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                fighter3.state = FighterState.Control;
                fighter3.SetIntervalPreservation(true, _player);
                fighter3.Init(false);
                fighter3.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));

                // This is called after all three AddEnemy calls, so the manager already holds the
                // full wave when it runs.
                SetLevelOfDifficultyEnemys(_playFighterManager, false);
                // With three alive the threshold is 2, so the first kill triggers a release in
                // Step1.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                _player.EnableLauncher(true);
                _playStepFunction = Step1;
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        // This is checked before the step, so a destroyed player ends the mission as a failure.
        // That also keeps Step1 from running spawns that read _player's transform.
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
        // The threshold is reset one below the live count after each release, so kills in the
        // same frame are handled together.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Zero live enemies means the whole first wave is down. The second wave is built the
            // same way as the first, and the threshold is reset before switching to Step1_1.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                fighter.state = FighterState.Control;
                fighter.Init(false);
                fighter.EnableLauncher(true);
                _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
                fighter._isPlayDataCalculator = true;
                PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                fighter2.state = FighterState.Control;
                fighter2.SetIntervalPreservation(true, _player);
                fighter2.Init(false);
                fighter2.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
                PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                fighter3.state = FighterState.Control;
                fighter3.SetIntervalPreservation(true, _player);
                fighter3.Init(false);
                fighter3.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
                // With the three new enemies alive this gives 2, matching the first wave's start.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _playStepFunction = Step1_1;
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // enemys[0] is taken as the next enemy to release: its interval preservation is
                // turned off, its launcher is enabled and _isPlayDataCalculator is set.
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    void Step1_1()
    {
        // Same release rule as Step1, but an empty field now means both waves are cleared, so the
        // mission succeeds.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }
}
