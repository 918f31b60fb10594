/*
 * Runs a four-plane fight that the player wins by destroying every enemy and loses if the player
 * fighter is gone. NextPlayStep spawns the planes on the "Step1" dialogue entry with every
 * launcher off, records a kill threshold and starts the Direction coroutine. The coroutine holds a
 * stopped camera for four seconds, then arms the player and enemys[0] and installs Step1 as
 * _playStepFunction. Update does nothing until that moment; after it, each frame checks for a lost
 * player before running Step1, where each kill arms whichever fighter sits at enemys[0].
 */
using DuelX;
using UnityEngine;

public class Scenario38 : Scenario
{
    /// <summary>
    /// Cached from PlayFighterManager.instance in ScenarioStart; NextPlayStep, Update, Direction
    /// and Step1 all read player, enemys and lifeEnemyCount through it.
    /// </summary>
    private PlayFighterManager _playFighterManager;
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        // The player is cached here, so NextPlayStep relies on ScenarioStart having run first to
        // have a fighter to position enemies against.
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    private DuelX.Fighter _player;
    /// <summary>
    /// Live-enemy count that the next kill must bring the total down to; it is set one below the
    /// count after spawning and again after each kill.
    /// </summary>
    private int _enemyNextKillCount;

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // Only the "Step1" dialogue entry triggers setup; any other entry just closes the
        // dialogue.
        switch (_scenario[_scenarioIndex]._dialogue) {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    var planeManager = PlaneManager.instance;

                    PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    // Random.Range(0, 2) with int arguments yields 0 or 1, so x and y each take
                    // plus or minus the CenterSquare value independently, placing the plane at one
                    // of four corners. For example, draws of 1 then 0 give (CenterSquare.x,
                    // -CenterSquare.y). Depth is the player's z plus GetPlaneGapDistance(1).
                    DuelX.Fighter targetEnemy1 = planeManager.CreateAIPlane(planeInfo1, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                    targetEnemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy1.Init(false);
                    targetEnemy1.EnableLauncher(false);
                    // Only this first plane is given the player as a target; planes 2 to 4 instead
                    // keep an interval to the player until Step1 turns that off.
                    targetEnemy1.SetTarget(this._player);
                    this._playFighterManager.AddEnemy(targetEnemy1, new FighterPlayInfo(targetEnemy1, string.Empty, 0));

                    PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                    targetEnemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy2.SetIntervalPreservation(true, this._player);
                    targetEnemy2.Init(false);
                    targetEnemy2.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy2, new FighterPlayInfo(targetEnemy2, string.Empty, 0));

                    PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
                    targetEnemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy3.SetIntervalPreservation(true, this._player);
                    targetEnemy3.Init(false);
                    targetEnemy3.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy3, new FighterPlayInfo(targetEnemy3, string.Empty, 0));

                    PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy4 = planeManager.CreateAIPlane(planeInfo4, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
                    targetEnemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy4.SetIntervalPreservation(true, this._player);
                    targetEnemy4.Init(false);
                    targetEnemy4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy4, new FighterPlayInfo(targetEnemy4, string.Empty, 0));

                    // Called after all four AddEnemy calls, so every spawned plane is registered
                    // when it runs.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    // Read after the adds so the count includes the new planes: four alive gives
                    // 3, and the first kill (count 3) trips Step1.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // The player starts unarmed; Direction turns the launcher back on when the
                    // intro camera ends.
                    _player.EnableLauncher(false);

                    StartCoroutine(Direction());
                    break;
                }
            default:
                break;
        }
    }

    void Update()
    {
        // Null until Direction finishes, so neither player loss nor kills are checked during the
        // intro.
        if (_playStepFunction == null)
            return;

        // Loss is checked before the step function, so a frame where the player is gone never
        // reaches Step1's success branch.
        if (_playFighterManager.player == null) {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }

    private System.Collections.IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Stops the camera at the player's position offset by (10, 0.5, 120), passing the player
        // transform, for the four-second wait.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(10, 0.5f, 120), _player.thisTrans);
        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        // Only enemys[0] is armed here; the other planes keep their launchers off until a kill
        // moves Step1 to arm the one then at index 0.
        _playFighterManager.enemys[0].EnableLauncher(true);
        _player.EnableLauncher(true);

        // Installed last, so Update starts its checks only once the intro is over.
        _playStepFunction = Step1;
    }

    private void Step1()
    {
        // Fires once the live count reaches or passes the threshold, which is then reset one below
        // the live count, so several kills in one frame are handled together.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            if (_playFighterManager.lifeEnemyCount == 0) {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else {
                // Planes other than the one at enemys[0] keep their current settings.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var enemy = _playFighterManager.enemys[0];
                enemy.EnableLauncher(true);
                enemy.SetIntervalPreservation(false, null);
            }
        }
    }
}
