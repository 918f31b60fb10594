/*
 * Runs a combat mission in which three AI planes are spawned at once but are released to attack
 * one at a time. ScenarioStart enters play mode and configures the joystick. NextPlayStep, for the
 * "Step1" entry, spawns the enemies with only the first launcher armed and records a kill
 * threshold one below the live count. Update fails the scenario if the player is gone, and
 * otherwise runs Step1. Each time the threshold is reached, Step1 arms the enemy at index 0 and
 * lowers the threshold, until no enemies remain and success is reported.
 */
using DuelX;
using UnityEngine;

public class Scenario12 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Live-enemy count at or below which the next enemy is released.
    /// </summary>
    private int _enemyNextKillCount;
    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;

        StateBase.SwitchState(GameState.Play);

        Joystick.joystick.SetJoysticCondition(true, true, false, true);

        _player = _playFighterManager.player;
    }

    public override void NextPlayStep()//シナリオの次のステップへ行く
    {
        DialogueGUI.instance.CloseDialogue();

        var scenario = _scenario[_scenarioIndex];

        switch (scenario._dialogue)
        {
            case "Step1":
                DuelX.Fighter player = PlayFighterManager.instance.player;

                CamControl.camControl.camMode = CamMode.Normal;
                player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                // Each spawn calls GetPlaneKind separately, and its x and y each pick plus or
                // minus CenterSquare from Random.Range(0, 2), which returns 0 or 1.
                var other = planeManager.CreateAIPlane(
                    new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                    new Vector3(
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true);
                // The starting state is one of the three given, as chosen by MissionLevelSystem.
                other.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                other.Init(false);
                other.EnableLauncher(true);
                // The first enemy is the only one spawned with its launcher enabled; all three get
                // SetIntervalPreservation(true, _player).
                other.SetIntervalPreservation(true, _player);
                _playFighterManager.AddEnemy(other, new FighterPlayInfo(other, string.Empty, 0));

                var other2 = planeManager.CreateAIPlane(
                  new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                  new Vector3(
                      Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                      Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                      player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                  true);
                other2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                other2.SetIntervalPreservation(true, _player);
                other2.Init(false);
                other2.EnableLauncher(false);
                _playFighterManager.AddEnemy(other2, new FighterPlayInfo(other2, string.Empty, 0));

                var other3 = planeManager.CreateAIPlane(
                 new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
                 new Vector3(
                     Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                      player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                 true);
                other3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                other3.SetIntervalPreservation(true, _player);
                other3.Init(false);
                other3.EnableLauncher(false);
                _playFighterManager.AddEnemy(other3, new FighterPlayInfo(other3, string.Empty, 0));

                // Applied after all three enemies are added, so it covers every enemy.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // Example: with 3 live enemies the threshold is 2, so Step1 reacts after the first
                // kill.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                player.EnableLauncher(true);
                _playStepFunction = Step1;
                break;
        }            
    }

    private void Update()
    {
        if (_playStepFunction == null)
        {
            return;
        }
        // A missing player ends the scenario as a failure, checked before any step runs.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2.0f);
            return;
        }
        _playStepFunction();
    }

    private void Step1()
    {
        // Example: the count falls from 3 to 2, which meets the threshold of 2, so the threshold
        // becomes 1 and enemys[0] is released. If two die in one frame, the count is 1 and the
        // threshold becomes 0.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Zero live enemies is the success condition.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2.0f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Index 0 is assumed to be a living enemy once the count is above zero.
                var fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
            }
        }
    }
}
