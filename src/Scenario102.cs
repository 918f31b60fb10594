/*
 * Runs a dogfight against five AI fighters with no camera intro. On the "Step1" dialogue entry it
 * spawns the enemies, arms the player and installs Step1 at once. The first enemy targets the
 * player with its launcher on. The other four are held with SetIntervalPreservation and have their
 * launchers switched off after Init. Update reports failure once the manager loses its player and
 * otherwise runs Step1. Step1 releases the first listed enemy after each kill and reports success
 * when none remain alive.
 */
using UnityEngine;

using DuelX;

public class Scenario102 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;

    /// <summary>
    /// Kill threshold for Step1, recorded as one below the live enemy count at each release.
    /// </summary>
    int _enemyNextKillCount;

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true,true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];

        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;
                {

                    // Each position picks a random corner of CenterSquare, because Random.Range(0,
                    // 2) on ints yields 0 or 1 per axis. The depth is offset from the player by
                    // GetPlaneGapDistance with 1, 2, -2 and -1 in turn.
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    // This is the only spawned enemy armed at the start, because the other three
                    // explicitly switch their launchers off.
                    enemy.EnableLauncher(true);
                    enemy.SetTarget(_player);

                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    // Held enemies get their hold before Init and have their launcher switched off
                    // after it. Step1 undoes both when it releases one.
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                // Applied after all four AddEnemy calls, so it sees the full enemy list.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
               
                // For example, this stores 4 when five enemies are alive, so the first kill
                // triggers a release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);
                // Installing the step here means Update starts checking kills on the very next
                // frame, with no intro delay.
                _playStepFunction = new EventCall(Step1);
                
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
            StepFinish(2f);
        }
        else
        {
            // Reached only while the manager still holds a player; once the player is null, the
            // failure result is set instead.
            _playStepFunction();
        }
    }

    void Step1()
    {
        // Reacts once the live count reaches or drops below the expected value, which means at
        // least one kill since the last release.
        if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
            return;

        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
        else
        {
            // With 3 enemies left this becomes 2, so exactly one more kill is needed before the
            // next release.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

            // Takes the first entry in enemys at this moment, clears its hold and arms it.
            Fighter aiFighter = _playFighterManager.enemys[0];
            aiFighter.SetIntervalPreservation(false, null);
            aiFighter.EnableLauncher(true);
        }
    }  
}
