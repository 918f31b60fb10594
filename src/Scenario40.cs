/*
 * Runs a six-plane fight with no camera intro: the "Step1" entry spawns every plane, arms the
 * first plane and the player, and installs Step1 at once. Update treats a missing player fighter
 * as failure and otherwise runs Step1 each frame. Step1 compares lifeEnemyCount with
 * _nextEnemyKillCount; each drop arms whichever plane is at enemys[0] and stops its interval
 * keeping, and zero live planes reports success. Both outcomes call SetResultScenario and then
 * StepFinish(2), with _successResult telling them apart.
 */
using DuelX;
using UnityEngine;


public class Scenario40 : Scenario
{
    /// <summary>
    /// Cached in ScenarioStart; source of player, enemys and lifeEnemyCount for the other methods.
    /// </summary>
    private PlayFighterManager _playFighterManager;
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        // Read once here; NextPlayStep uses it for spawn depths and as the enemies' target.
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    private DuelX.Fighter _player;
    /// <summary>
    /// Live count that the next kill must reach, kept one below the current count.
    /// </summary>
    private int _nextEnemyKillCount;

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue) {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    var planeManager = PlaneManager.instance;

                    PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    // Random.Range(0, 2) returns 0 or 1, so x and y each flip between plus and
                    // minus CenterSquare, landing on one of four corners; z is the player's depth
                    // plus GetPlaneGapDistance of the given argument.
                    DuelX.Fighter targetEnemy1 = planeManager.CreateAIPlane(planeInfo1, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                    targetEnemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy1.Init(false);
                    // The only plane armed at spawn, and the only one given the player as a direct
                    // target.
                    targetEnemy1.EnableLauncher(true);
                    targetEnemy1.SetTarget(this._player);
                    this._playFighterManager.AddEnemy(targetEnemy1, new FighterPlayInfo(targetEnemy1, string.Empty, 0));

                    PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                    targetEnemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    // Planes 2 to 6 keep an interval to the player with launchers off until Step1
                    // arms them one at a time through enemys[0].
                    targetEnemy2.SetIntervalPreservation(true, this._player);
                    targetEnemy2.Init(false);
                    targetEnemy2.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy2, new FighterPlayInfo(targetEnemy2, string.Empty, 0));

                    PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    // Gap arguments across the six planes are 1, 1, 2, 2, 3 and -1, spreading them
                    // over several depths.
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

                    PlaneInfo planeInfo5 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy5 = planeManager.CreateAIPlane(planeInfo5, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, null);
                    targetEnemy5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy5.SetIntervalPreservation(true, this._player);
                    targetEnemy5.Init(false);
                    targetEnemy5.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy5, new FighterPlayInfo(targetEnemy5, string.Empty, 0));

                    PlaneInfo planeInfo6 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy6 = planeManager.CreateAIPlane(planeInfo6, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
                    targetEnemy6.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy6.SetIntervalPreservation(true, this._player);
                    targetEnemy6.Init(false);
                    targetEnemy6.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy6, new FighterPlayInfo(targetEnemy6, string.Empty, 0));

                    // Runs after every AddEnemy call, so all six planes are registered first.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    // Six alive gives 5. One kill: 5 <= 5, and the threshold becomes 4. Two kills
                    // in one frame from six: 4 <= 5, and the threshold becomes 3.
                    _nextEnemyKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // Armed immediately because no intro camera runs in this scenario.
                    _player.EnableLauncher(true);

                    // Installed directly, so Update starts its checks on the next frame.
                    _playStepFunction = Step1;
                    break;
                }
            default:
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        // Checked before Step1, so a lost player cannot also report success in the same frame.
        if (_playFighterManager.player == null) {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }

    private void Step1()
    {
        // Each kill, seen as the live count at or below the threshold, resets it to one below
        // the live count; several kills in one frame are handled together.
        if (_playFighterManager.lifeEnemyCount <= _nextEnemyKillCount) {
            // Only zero live planes ends the step; any other drop just advances the threshold.
            if (_playFighterManager.lifeEnemyCount == 0) {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else {
                _nextEnemyKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Whichever plane holds index 0 after the kill is armed; the rest stay passive.
                var enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
