/*
 * Runs several scripted dogfight missions, one Scenario subclass each, all built on the same
 * pattern. ScenarioStart switches the game to Play and caches the fighter manager and player.
 * NextPlayStep runs when a step's dialogue is reached, spawns AI planes and installs a step
 * function in _playStepFunction. Update calls that function every frame and ends the mission as a
 * failure once the manager has no player. Each step function compares the manager's live enemy
 * count with a stored target one below the count, and on reaching it releases a held enemy, spawns
 * a new one or finishes with a success result. Scenario14 adds a second step whose camera sequence
 * runs as a coroutine.
 */
using DuelX;
using System.Collections;
using UnityEngine;

/// <summary>
/// Four-enemy mission: one enemy starts armed, and three start with launchers off and interval
/// preservation set against the player.
/// </summary>
public class Scenario139 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Live enemy count at which Step1 acts next; reset to one below the current count after the
    /// spawn and after each release.
    /// </summary>
    private int _enemyNextKillCount;

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // Only the "Step1" dialogue entry does anything; any other dialogue name just closes the
        // dialogue.
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                var planeM1 = PlaneManager.instance;
                var _info1 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                // Random.Range(0, 2) with int arguments yields 0 or 1, so x and y each take the
                // plus or minus CenterSquare value independently, placing the plane at one of four
                // corners; z is offset from the player by the gap for index 1.
                var enemy1 = planeM1.CreateAIPlane(_info1, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                enemy1.state = FighterState.Control;
                enemy1.Init(false);
                // Only this first enemy is armed at spawn; the other three are created with
                // launchers off.
                enemy1.EnableLauncher(true);
                this._playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, "", 0));
                var _info2 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy2 = planeM1.CreateAIPlane(_info2, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                enemy2.state = FighterState.Control;
                // Step1 later clears this preservation and turns the launcher on, one enemy per
                // kill.
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init(false);
                enemy2.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, "", 0));
                var _info3 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy3 = planeM1.CreateAIPlane(_info3, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                enemy3.state = FighterState.Control;
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init(false);
                enemy3.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, "", 0));
                var _info4 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy4 = planeM1.CreateAIPlane(_info4, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
                enemy4.state = FighterState.Control;
                enemy4.SetIntervalPreservation(true, _player);
                enemy4.Init(false);
                enemy4.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, "", 0));
                // Runs once, after all four enemies are registered with the manager, and before
                // the kill target is read from the live count.
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);
                // Step1 only acts when the live enemy count is at or below _enemyNextKillCount,
                // which starts one below the count just spawned. With 4 enemies the target is 3,
                // so the first kill releases a waiting enemy.
                this._playStepFunction = Step1;
                break;
        }
    }
    /// <summary>
    /// Polled every frame; stays idle until NextPlayStep installs a step function, and a missing
    /// player ends the mission as a failure before the step runs.
    /// </summary>
    void Update()
    {
        if (this._playStepFunction == null)
            return;

        if (this._playFighterManager.player == null)
        {
            this._successResult = false;
            SetResultScenario();
            // The same StepFinish(2) call closes the success path in Step1; only the result flag
            // differs.
            StepFinish(2);
            return;
        }
        this._playStepFunction();
    }

    /// <summary>
    /// Trace with four enemies: target 3; a kill gives 3 ≤ 3, the target becomes 2 and one enemy is
    /// released; this repeats at 2 and 1; the fourth kill gives 0 and a success result.
    /// </summary>
    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The count reaches 0 only after the last held enemy has been released and shot down.
            // The win is therefore checked inside this branch.
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                // The target is set one below the live count before the release so that the next
                // kill triggers the next release. Each check that passes releases one held enemy.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Releases whichever enemy is at index 0 of the manager's list; its state is left
                // as set at spawn, unlike in Scenario140.
                var fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
            }
        }
    }
}
/// <summary>
/// Two-step mission: one regular enemy first, then an ace introduced by a short camera sequence
/// before either side may fire.
/// </summary>
public class Scenario14 : Scenario
{
    private PlayFighterManager _playFighterManager;
    /// <summary>
    /// Live-count target for Step1, set to one below the count after the single spawn.
    /// </summary>
    private int _nextEnemyKillCount;
    private DuelX.Fighter _player;
    public override void ScenarioStart()
    {
        this._playFighterManager = PlayFighterManager.instance;
        this._player = _playFighterManager.player;
        StateBase.SwitchState(GameState.Play);
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                var planeM1 = PlaneManager.instance;
                var _info1 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy1 = planeM1.CreateAIPlane(_info1, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                // MissionLevelSystem chooses among NonControl, NoControlAttack and Control for
                // this enemy, so its behaviour depends on the mission level.
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                enemy1.Init();
                enemy1.EnableLauncher(true);
                // This enemy is given the player as its target directly.
                enemy1.SetTarget(_player);
                this._playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, "", 0));
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                _nextEnemyKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);

                this._playStepFunction = Step1;

                break;
            case "Step2":

                var planeM2 = PlaneManager.instance;
                // The ace is built from actor player entry 3, wrapped in a new ActorPlayerInfo
                // whose plane info is replaced by a new PlaneInfo made from its own.
                var _info2 = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(3));
                var planeInfo2 = new PlaneInfo(_info2.planeInfo);
                _info2.SetPlaneInfo(planeInfo2);
                // Uses CreateAIAcePlane with the same random corner placement as the regular
                // enemies and a gap index of -1.
                var enemy2 = planeM2.CreateAIAcePlane(_info2, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                // The mission level picks among HitToMove, NoControlAttack and Control for the
                // ace.
                enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                enemy2.Init();
                // The ace and the player both start with launchers off; Direction turns them on
                // after the camera sequence, so neither side can fire during it.
                enemy2.EnableLauncher(false);
                enemy2.SetTarget(_player);
                // The ActorPlayerInfo itself is registered as the play info, where Step1 passed a
                // new FighterPlayInfo.
                this._playFighterManager.AddEnemy(enemy2, _info2);
                this._player.EnableLauncher(false);
                // NextPlayStep returns at once; the coroutine installs Step2 only after the camera
                // sequence, about three seconds later.
                StartCoroutine(Direction());
                break;
        }
    }
    void Update()
    {
        if (this._playStepFunction == null)
            return;

        if (this._playFighterManager.player == null)
        {
            this._successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }
        this._playStepFunction();
    }

    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount <= _nextEnemyKillCount)
        {
            // A live count of 0 means the first enemy is dead. StepFinish(1) moves on to the
            // "Step2" dialogue instead of ending the mission.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                StepFinish(1);
            }
            else
            {
                _nextEnemyKillCount = _playFighterManager.lifeEnemyCount - 1;

                var fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
            }
        }
    }
    /// <summary>
    /// Camera intro for the ace: a fixed camera on enemys[0] for 2 seconds, then a stopped camera
    /// looking at it for 1 second, then normal play.
    /// </summary>
    IEnumerator Direction()
    {
        var cam = DuelX.CamControl.camControl;
        var enemy = _playFighterManager.enemys[0];

        // (0, 0.5, 1) has length about 1.118, so the normalized vector is about (0, 0.447, 0.894);
        // the rotation passed below is LookRotation of the reversed vector, facing back along it.
        var targetToCamDir = new Vector3(0, 0.5f, 1).normalized;

        cam.SetFiexdCam(enemy.thisTrans, targetToCamDir, 3, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(2);
        // Passes the camera's current position together with the enemy transform, so the camera
        // holds its place while the enemy stays its target.
        cam.SetStopCam(cam._thisTrans.position, enemy.thisTrans);
        yield return new WaitForSeconds(1f);

        // Normal mode with the player as target returns the camera to its Step1 setup before
        // firing is enabled.
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        enemy.EnableLauncher(true);
        this._player.EnableLauncher(true);

        // Step2 is installed last, so its win check cannot run during the sequence.
        _playStepFunction = Step2;
    }
    /// <summary>
    /// Clearing _playStepFunction first makes Update return early on later frames, so the result is
    /// set and StepFinish(2) is called only once.
    /// </summary>
    void Step2()
    {
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            this._playStepFunction = null;
            this._successResult = true;
            SetResultScenario();
            StepFinish(2);
        }
    }
}

/// <summary>
/// Five-enemy variant of Scenario139: the four held enemies also start in NonControl, and Step1
/// puts each released one into Control.
/// </summary>
public class Scenario140 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                var planeM1 = PlaneManager.instance;
                var _info1 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy1 = planeM1.CreateAIPlane(_info1, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                enemy1.state = FighterState.Control;
                enemy1.Init(false);
                enemy1.EnableLauncher(true);
                this._playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, "", 0));
                var _info2 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy2 = planeM1.CreateAIPlane(_info2, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                // Held enemies start NonControl with launchers off until Step1 releases them.
                enemy2.state = FighterState.NonControl;
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init(false);
                enemy2.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, "", 0));
                var _info3 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                // The five spawns use gap indexes 1, 2, -1, 2 and -1.
                var enemy3 = planeM1.CreateAIPlane(_info3, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                enemy3.state = FighterState.NonControl;
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init(false);
                enemy3.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, "", 0));
                var _info4 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy4 = planeM1.CreateAIPlane(_info4, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                enemy4.state = FighterState.NonControl;
                enemy4.SetIntervalPreservation(true, _player);
                enemy4.Init(false);
                enemy4.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, "", 0));
                var _info5 = new PlaneInfo(planeM1.GetPlaneInfo(GetPlaneKind()));
                var enemy5 = planeM1.CreateAIPlane(_info5, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                enemy5.state = FighterState.NonControl;
                enemy5.SetIntervalPreservation(true, _player);
                enemy5.Init(false);
                enemy5.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy5, new FighterPlayInfo(enemy5, "", 0));
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                // With five enemies spawned the target is 4.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);
                this._playStepFunction = Step1;
                break;
        }
    }
    void Update()
    {
        if (this._playStepFunction == null)
            return;

        if (this._playFighterManager.player == null)
        {
            this._successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        this._playStepFunction();
    }

    /// <summary>
    /// Trace: target 4; a kill brings the count to 4, the target becomes 3 and one enemy is
    /// released; the same happens at 3, 2 and 1, giving four releases; the fifth kill brings 0 and
    /// a success result.
    /// </summary>
    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var fighter = _playFighterManager.enemys[0];
                // Sets Control on the released enemy before its preservation is cleared and its
                // launcher turned on.
                fighter.state = FighterState.Control;
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
            }
        }
    }
}
/// <summary>
/// Wave mission: CreateEnemy spawns planes one after another, five spawns counted down by
/// _killCount, and Step1_1 then handles whatever enemies remain.
/// </summary>
public class Scenario141 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Starts at the int default 0, so if no enemy is alive, Step1 matches on its first frame and
    /// spawns the first plane.
    /// </summary>
    private int _enemyNextKillCount;
    /// <summary>
    /// Spawns still to make; Step1 decrements it once per CreateEnemy call, giving five spawns from
    /// 5.
    /// </summary>
    int _killCount = 5;
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            // No enemy is created here; Step1 spawns them.
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                _player.EnableLauncher(true);
                this._playStepFunction = Step1;
                break;
        }
    }
    void Update()
    {
        if (this._playStepFunction == null)
            return;

        if (this._playFighterManager.player == null)
        {
            this._successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }
        this._playStepFunction();
    }

    /// <summary>
    /// Trace with no enemy alive at start: count 0 equals target 0, _killCount goes from 5 to 4,
    /// one plane spawns and the target is 0; each kill repeats this until the kill after the fifth
    /// spawn finds _killCount at 0 and hands over to Step1_1.
    /// </summary>
    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount == _enemyNextKillCount)
        {
            if (_killCount == 0)
            {
                // Difficulty is applied once here, at the switch to Step1_1, and not at each
                // spawn.
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                // With only the spawned planes in play the count is 0 here, so nothing is released
                // and the target stays 0, which Step1_1 reads as a success on the next frame.
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    var fighter = _playFighterManager.enemys[0];
                    fighter.SetIntervalPreservation(false, null);
                    fighter.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                // Step1_1 takes over from the next Update call.
                this._playStepFunction = Step1_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    void Step1_1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                // Released enemies are also flagged _isPlayDataCalculator, as CreateEnemy does for
                // the planes it spawns.
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// Spawns one armed plane in Control and resets the target to one below the new live count, so
    /// Step1 waits for the next kill.
    /// </summary>
    void CreateEnemy()
    {
        var planeM2 = PlaneManager.instance;
        var _info2 = new PlaneInfo(planeM2.GetPlaneInfo(GetPlaneKind()));
        // x is a fixed plus or minus 25 in place of CenterSquare.x; y still takes a random
        // CenterSquare sign, and z uses gap index 1.
        var enemy2 = planeM2.CreateAIPlane(_info2, new Vector3((Random.Range(0, 2) != 0 ? 25f : -25f), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        enemy2.state = FighterState.Control;
        enemy2.Init(false);
        enemy2.EnableLauncher(true);
        this._playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, "", 0));
        enemy2._isPlayDataCalculator = true;
        // Read after AddEnemy, so the count includes the plane just added.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}

/// <summary>
/// Same flow as Scenario141 with nine spawns, and the joystick call sets its third flag true.
/// </summary>
public class Scenario142 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;
    /// <summary>
    /// Nine CreateEnemy calls happen before Step1 hands over to Step1_1.
    /// </summary>
    int _killCount = 9;
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                _player.EnableLauncher(true);
                this._playStepFunction = Step1;
                break;
        }
    }
    void Update()
    {
        if (this._playStepFunction == null)
            return;

        if (this._playFighterManager.player == null)
        {
            this._successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }
        this._playStepFunction();
    }

    /// <summary>
    /// With nothing alive at start, _killCount runs from 9 down to 0, with one new plane after each
    /// kill of the previous one.
    /// </summary>
    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount == _enemyNextKillCount)
        {
            if (_killCount == 0)
            {
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    var fighter = _playFighterManager.enemys[0];
                    fighter.SetIntervalPreservation(false, null);
                    fighter.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                // From the next frame Step1_1 checks the at-or-below target and ends with success
                // at a live count of 0.
                this._playStepFunction = Step1_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    void Step1_1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    void CreateEnemy()
    {
        var planeM2 = PlaneManager.instance;
        var _info2 = new PlaneInfo(planeM2.GetPlaneInfo(GetPlaneKind()));
        // Placement matches Scenario141: x at plus or minus 25, y at a random CenterSquare sign.
        var enemy2 = planeM2.CreateAIPlane(_info2, new Vector3((Random.Range(0, 2) != 0 ? 25f : -25f), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        enemy2.state = FighterState.Control;
        enemy2.Init(false);
        enemy2.EnableLauncher(true);
        this._playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, "", 0));
        enemy2._isPlayDataCalculator = true;
        // Taken after AddEnemy, so the target is one below a count that includes this plane.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}

/// <summary>
/// Same flow and counts as Scenario141: five sequential spawns, then Step1_1 releases any remaining
/// enemy one per kill.
/// </summary>
public class Scenario143 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;
    /// <summary>
    /// Five spawns, as in Scenario141.
    /// </summary>
    int _killCount = 5;
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                _player.EnableLauncher(true);
                this._playStepFunction = Step1;
                break;
        }
    }
    void Update()
    {
        if (this._playStepFunction == null)
            return;

        if (this._playFighterManager.player == null)
        {
            this._successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }
        this._playStepFunction();
    }

    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount == _enemyNextKillCount)
        {
            if (_killCount == 0)
            {
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    var fighter = _playFighterManager.enemys[0];
                    fighter.SetIntervalPreservation(false, null);
                    fighter.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                // If no enemy is alive at this point the target is still 0, and Step1_1 reports
                // success on its first call.
                this._playStepFunction = Step1_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    void Step1_1()
    {
        // Each pass that finds the count at or below the target releases enemys[0] and lowers the
        // target to one below the count.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    void CreateEnemy()
    {
        var planeM2 = PlaneManager.instance;
        var _info2 = new PlaneInfo(planeM2.GetPlaneInfo(GetPlaneKind()));
        var enemy2 = planeM2.CreateAIPlane(_info2, new Vector3((Random.Range(0, 2) != 0 ? 25f : -25f), (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        enemy2.state = FighterState.Control;
        enemy2.Init(false);
        enemy2.EnableLauncher(true);
        this._playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, "", 0));
        enemy2._isPlayDataCalculator = true;
        // Resetting the target here keeps Step1 from matching again until this plane is shot down.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
