/*
 * Five mission scripts drive air-combat stages, polling once per frame. Each sets up play in
 * ScenarioStart. NextPlayStep then closes the dialogue and, by the name of the current dialogue
 * entry, spawns enemies and installs a step delegate in _playStepFunction. Update runs that
 * delegate each frame once it is set, and fails the mission if the player fighter is gone. Kill
 * tracking follows one pattern: _enemyNextKillCount sits one below the live enemy count, and each
 * drop to or below it releases the fighter listed first, until the count reaches zero; coroutines
 * run camera cutscenes and install the next step when they end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ManagerExtension;
using DuelX;

/// <summary>
/// A two-phase mission: clear a two-plane wave, then, after the next dialogue entry, defeat a
/// single ace introduced by a camera cutscene.
/// </summary>
public class Scenario22 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;

    /// <summary>
    /// Holds the live count at which Step1 next reacts. The field starts at 0, so it only means
    /// something once NextPlayStep has set it after spawning.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario22()
    {

    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 ScenarioStart 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void ScenarioStart()
    {
        // Cached because NextPlayStep, Update and both steps read the manager through this field
        // rather than through the singleton.
        _playFighterManager = PlayFighterManager.instance;
        StateBase.SwitchState(GameState.Play);

        // The player reference is taken once at start. Update checks the manager's player instead,
        // so a lost player is detected there and not through this cached field.
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 NextPlayStep 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        // The current dialogue entry's _dialogue string selects the phase. An entry with any other
        // name only closes the dialogue and leaves the step delegate as it was.
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    _player.state = FighterState.Control;

                    PlaneManager planeMgr = PlaneManager.instance;
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Random.Range(0, 2) with int bounds yields 0 or 1, so x and y are each picked
                    // as plus or minus the CenterSquare extent with even odds, giving one of four
                    // corners. Depth is the player's z plus the gap for slot 1.
                    Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // The first fighter gets a state that MissionLevelSystem picks from three
                    // candidates, and it is armed and aimed at the player at once, so it attacks
                    // from the start.
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                    ai.Init(false);
                    ai.EnableLauncher(true);
                    ai.SetTarget(_player);
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));

                    PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    Fighter ai2 = planeMgr.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    // The second fighter spawns at gap slot 2 with its launcher off and interval
                    // preservation tied to the player. This keeps it in reserve until Step1
                    // releases it.
                    ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                    ai2.SetIntervalPreservation(true, _player);
                    ai2.Init(false);
                    ai2.EnableLauncher(false);
                    _playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2));

                    // Difficulty setup runs before the threshold below is read, so the threshold
                    // reflects the enemy count as it stands after all setup.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.Continue, FighterState.NonControl, FighterState.Control));

                    // Kill threshold: with two enemies alive this is 1, so Step1 reacts as soon as
                    // one of them is gone. Each release sets it one below the live count.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    // Player firing is enabled here, together with installing Step1, so Update
                    // starts polling the wave in the same call.
                    _player.EnableLauncher(true);
                    _playStepFunction = new EventCall(Step1);
                }
                break;

            case "Step2":
                {
                    PlaneManager planeMgr = PlaneManager.instance;
                    ActorPlayerManager actorPlayerMgr = ActorPlayerManager.instance;
                    // Actor entry 6 supplies both the ace's plane and the play info registered
                    // with AddEnemy. The wave planes, by contrast, get a FighterPlayInfo built
                    // from the fighter.
                    ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(6));
                    PlaneInfo planeInfo = new PlaneInfo(actorPlayerInfo.planeInfo);
                    // A negative gap slot sets this ace's depth; the x and y corner is chosen at
                    // random as in Step1.
                    Fighter DarkOs = planeMgr.CreateAIAcePlane(actorPlayerInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    DarkOs.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    DarkOs.Init(false);
                    // The launcher stays off here; Direction turns it on only after the cutscene.
                    DarkOs.EnableLauncher(false);
                    DarkOs.SetTarget(_player);
                    _playFighterManager.AddEnemy(DarkOs, actorPlayerInfo);

                    // No step delegate is installed in this case. Step2 polling begins only when
                    // the Direction coroutine reaches its end.
                    StartCoroutine(Direction());
                }
                break;
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Update 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    void Update () 
	{
        // Until NextPlayStep installs a step, Update does nothing, so neither the fail check nor
        // any step logic runs during the opening dialogue.
        if (_playStepFunction == null)
            return;

        // The missing-player check runs before the step. If the player is lost in the same frame
        // as the last kill, that frame counts as a failure.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
	}
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step1 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step1()
    {
        // lifeEnemyCount is compared against the threshold, so this fires once per kill. If two
        // enemies fall in the same frame, the count is still at or below the threshold.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // No wave enemy is left. The step then ends, and Step2's spawn comes from the next
            // dialogue entry.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // StepFinish with a one-second argument closes the wave phase without touching
                // _successResult; only Step2 or a player loss sets it.
                StepFinish(1f);
                return;
            }

            // After the first kill the count is 1, not zero, so the threshold drops to 0. The
            // fighter listed first is then released with interval preservation off and launcher
            // on, and the next kill ends the step.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            // Whichever fighter the manager lists first is released; with one survivor, it is that
            // survivor.
            Fighter ai = _playFighterManager.enemys[0];
            ai.SetIntervalPreservation(false, null);
            ai.EnableLauncher(true);
        }
    }

    /// <summary>
    /// Ace cutscene: it locks the joystick, frames the ace on a fixed camera, sets its
    /// _boostbutton, then returns the camera and input and installs Step2. The waits total seven
    /// seconds.
    /// </summary>
    private IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);

        CamControl cam = CamControl.camControl;
        // enemys[0] is read as the ace spawned just before. Step1 only finishes at zero live
        // enemies, so the wave is expected to be gone by now.
        Fighter ai = _playFighterManager.enemys[0];

        // Normalizing (0, 0.3, 1) gives about (0, 0.287, 0.958), an offset mostly along +z and
        // tilted upward. LookRotation of the negated direction turns the camera back toward the
        // ace.
        Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
        cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(1f);

        ai._boostbutton = 1f;

        yield return new WaitForSeconds(3f);

        // SetStopCam is given the camera's current position and the ace's transform, and this view
        // holds for three more seconds before control returns.
        cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);

        yield return new WaitForSeconds(3f);

        // The camera goes back to the player in Normal mode before the ace is armed and the
        // joystick re-enabled, so fighting resumes with the normal view.
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        ai.EnableLauncher(true);

        Joystick.joystick.EnableJoystick(true);

        // Installing Step2 last means the victory check only starts after the cutscene.
        _playStepFunction = new EventCall(Step2);
    }

    private void Step2()
    {
        // Victory is any frame with no enemies alive. Update has already ruled out player loss in
        // that same frame.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
    }
}

//----------------------------------------------------------------------------------------------------------------------------
//〓 시나리오 012 〓
//----------------------------------------------------------------------------------------------------------------------------
public class Scenario220 : Scenario
{    
    /// <summary>
    /// A survival mission: a 360-second timer runs while three-plane waves keep respawning. The run
    /// succeeds when time runs out and fails only if the player is lost, and FinishArrange hides
    /// the timer shown at start.
    /// </summary>
    private PlayFighterManager _playFighterManager;
	private Fighter _player;

    private int _enemyNextKillCount;

    public Scenario220()
    {
        // none
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 ScenarioStart 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        // Step1 counts _remainTime down; it is set before the timer UI is shown so the first label
        // matches.
        _remainTime = 360f;
        PlayGUI.playGUI.ShowTimeUI(true);

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 NextPlayStep 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    _player.state = FighterState.Control;
                    CreateEnemy();

                    // Difficulty setup runs after CreateEnemy. The threshold is then recomputed
                    // below, replacing the value CreateEnemy set, so it reflects the count after
                    // setup.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    _player.EnableLauncher(true);
                    _playStepFunction = new EventCall(Step1);
                }
                break;
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Update 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    void Update () 
	{
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

		_playStepFunction();
	}
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step1 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step1()
    {
        // Step1 handles both the timer and the waves. The timer is checked first, so on the frame
        // time runs out no kill is processed.
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        // Clamping to exactly 0f is what makes the == 0f test below hold. Example: with 0.01 left
        // and a deltaTime of 0.016, the time becomes -0.006, is clamped to 0, and success fires
        // that frame.
        if (_remainTime < 0f)           
            _remainTime = 0f;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // Running out the clock counts as success here, not failure.
        if (_remainTime == 0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(1f);
            return;
        }

        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // A cleared wave is replaced at once by CreateEnemy, which also resets the threshold.
            // Killing enemies therefore never ends this mission; only the timer does.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                CreateEnemy();
                return;
            }

            // Release here also puts the fighter in Control and sets _isPlayDataCalculator, which
            // CreateEnemy already set on every wave plane.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            Fighter ai = _playFighterManager.enemys[0];
            ai.state = FighterState.Control;
            ai.SetIntervalPreservation(false, null);
            ai.EnableLauncher(true);
            ai._isPlayDataCalculator = true;
        }
    }

    /// <summary>
    /// Undoes the ShowTimeUI(true) from ScenarioStart.
    /// </summary>
    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// Spawns a wave of three. The first is armed and in Control at gap slot 1; the other two sit
    /// at gap slot 2 with launchers off and interval preservation on the player, waiting for
    /// release. x is plus or minus 25 and y plus or minus CenterSquare.y, each by coin flip.
    /// </summary>
    private void CreateEnemy()
    {
        PlaneManager planeMgr = PlaneManager.instance;

        PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        ai.state = FighterState.Control;
        ai.Init(false);
        ai.EnableLauncher(true);
        _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
        ai._isPlayDataCalculator = true;

        PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        Fighter ai2 = planeMgr.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
        ai2.state = FighterState.NonControl;
        ai2.Init(false);
        ai2.EnableLauncher(false);
        ai2.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2));
        ai2._isPlayDataCalculator = true;

        PlaneInfo planeInfo3 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        Fighter ai3 = planeMgr.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
        ai3.state = FighterState.NonControl;
        ai3.Init(false);
        ai3.EnableLauncher(false);
        ai3.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(ai3, new FighterPlayInfo(ai3));
        ai3._isPlayDataCalculator = true;

        // Resets the threshold from whatever is alive now. A fresh wave of three with nothing else
        // left gives 2, so the first kill releases a reserve plane.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}

//----------------------------------------------------------------------------------------------------------------------------
//〓 시나리오 013 〓
//----------------------------------------------------------------------------------------------------------------------------
public class Scenario221 : Scenario
{
    /// <summary>
    /// A two-wave mission: first a three-plane wave, then, once it is cleared, an ace from actor
    /// entry 20 plus a second three-plane wave. Clearing all of them is success.
    /// </summary>
    private PlayFighterManager _playFighterManager;
    private Fighter _player;

    private int _enemyNextKillCount;

    public Scenario221()
    {

    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 ScenarioStart 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 NextPlayStep 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    _player.state = FighterState.Control;
                    CreateEnemy();

                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    _player.EnableLauncher(true);
                    _playStepFunction = new EventCall(Step1);
                }
                break;
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Update 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    void Update()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step1 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step1()
    {
        // Uses the same threshold release as the other missions; release here also switches the
        // fighter to Control.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The boss is added before CreateEnemy runs, because CreateEnemy computes the
            // threshold from the live count. Boss first gives 4 alive and a threshold of 3, so
            // Step2 reacts to the first kill. The reverse order would give a threshold of 2 with 4
            // alive, so Step2 would react only after two kills.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Boss 생성
                PlaneManager planeMgr = PlaneManager.instance;
                ActorPlayerManager actorPlayerMgr = ActorPlayerManager.instance;

                ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(20));

                // Unlike the wave planes, the boss takes plus or minus 25 for both x and y.
                Fighter bossAI = planeMgr.CreateAIAcePlane(actorPlayerInfo, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? 25f : -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                bossAI.state = FighterState.Control;
                bossAI.Init(false);
                bossAI.EnableLauncher(true);
                bossAI._isPlayDataCalculator = true;
                _playFighterManager.AddEnemy(bossAI, actorPlayerInfo);
                CreateEnemy();
                // Switching to Step2 and returning keeps the rest of Step1 from acting on the
                // freshly spawned wave this frame.
                _playStepFunction = new EventCall(Step2);
                return;
            }

            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            Fighter ai = _playFighterManager.enemys[0];
            ai.state = FighterState.Control;
            ai.SetIntervalPreservation(false, null);
            ai.EnableLauncher(true);
            ai._isPlayDataCalculator = true;
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step2 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step2()
    {
        // The threshold logic is the same as in Step1, but reaching zero now means the boss and
        // the second wave are all down, which completes the mission.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(0f);
                return;
            }

            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            // Whichever fighter is listed first is released, which may be the boss, already armed
            // and in Control.
            Fighter ai = _playFighterManager.enemys[0];
            ai.state = FighterState.Control;
            ai.SetIntervalPreservation(false, null);
            ai.EnableLauncher(true);
            ai._isPlayDataCalculator = true;
        }
    }

    /// <summary>
    /// The same three-plane wave as in Scenario220. The threshold it sets counts every living
    /// enemy, including a boss added just before.
    /// </summary>
    private void CreateEnemy()
    {
        PlaneManager planeMgr = PlaneManager.instance;

        PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        ai.state = FighterState.Control;
        ai.Init(false);
        ai.EnableLauncher(true);
        _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
        ai._isPlayDataCalculator = true;

        PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        Fighter ai2 = planeMgr.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
        ai2.state = FighterState.NonControl;
        ai2.Init(false);
        ai2.EnableLauncher(false);
        ai2.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2));
        ai2._isPlayDataCalculator = true;

        PlaneInfo planeInfo3 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        Fighter ai3 = planeMgr.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
        ai3.state = FighterState.NonControl;
        ai3.Init(false);
        ai3.EnableLauncher(false);
        ai3.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(ai3, new FighterPlayInfo(ai3));
        ai3._isPlayDataCalculator = true;

        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
//----------------------------------------------------------------------------------------------------------------------------
//〓 시나리오 014 〓
//----------------------------------------------------------------------------------------------------------------------------
public class Scenario222 : Scenario
{    
    /// <summary>
    /// A duel against two aces from actor entries 21 and 22 inside a tunnel obstacle, with a
    /// 100-second timer. Both a timeout and downing both aces count as success; only losing the
    /// player fails.
    /// </summary>
    private PlayFighterManager _playFighterManager;
	private Fighter _player;

    private int _enemyNextKillCount;

    public Scenario222()
    {
        // none
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 ScenarioStart 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        // 100 seconds, counted down and clamped at zero in Step1.
        _remainTime = 100f;
        PlayGUI.playGUI.ShowTimeUI(true);

        BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
        BackgroundManager backgrounMgr = BackgroundManager.instance;
        backgrounMgr.SetObstacle(ObstacleKind.Tunnel);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 NextPlayStep 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    _player.state = FighterState.Control;

                    PlaneManager planeMgr = PlaneManager.instance;
                    ActorPlayerManager actorPlayerMgr = ActorPlayerManager.instance;

                    ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(21));

                    // Both aces are armed and in Control from spawn, with none held in reserve.
                    // Each goes to a random corner of plus or minus 25 at the same gap slot 1.
                    Fighter bossAI = planeMgr.CreateAIAcePlane(actorPlayerInfo, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? 25f : -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    bossAI.state = FighterState.Control;
                    bossAI.Init(false);
                    bossAI.EnableLauncher(true);
                    bossAI._isPlayDataCalculator = true;
                    _playFighterManager.AddEnemy(bossAI, actorPlayerInfo);

                    ActorPlayerInfo actorPlayerInfo2 = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(22));

                    Fighter bossAI2 = planeMgr.CreateAIAcePlane(actorPlayerInfo2, new Vector3(Random.Range(0, 2) == 0 ? 25f : -25f, Random.Range(0, 2) == 0 ? 25f : -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    bossAI2.state = FighterState.Control;
                    bossAI2.Init(false);
                    bossAI2.EnableLauncher(true);
                    bossAI2._isPlayDataCalculator = true;
                    _playFighterManager.AddEnemy(bossAI2, actorPlayerInfo2);

                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    // With two aces the threshold is 1, so the first kill releases the one listed
                    // first and the second kill reaches zero.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    _player.EnableLauncher(true);

                    _playStepFunction = new EventCall(Step1);
                }
                break;
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Update 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    void Update () 
	{
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

		_playStepFunction();
	}
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step1 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step1()
    {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        if (_remainTime < 0f)
            _remainTime = 0f;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // Running out of time is a success here, as in Scenario220.
        if (_remainTime == 0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(1f);
            return;
        }

        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Downing both aces before the timer ends also completes the mission, with no
            // finishing delay.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // 시나리오 클리어

                _successResult = true;
                SetResultScenario();
                StepFinish(0f);
                return;
            }

            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

            if (_playFighterManager.lifeEnemyCount > 0)
            {
                Fighter ai = _playFighterManager.enemys[0];
                ai.state = FighterState.Control;
                ai._isPlayDataCalculator = true;
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
            }
        }
    }
}
//----------------------------------------------------------------------------------------------------------------------------
//〓 시나리오 015 〓
//----------------------------------------------------------------------------------------------------------------------------
public class Scenario223 : Scenario
{    
    /// <summary>
    /// A staged boss mission: three aces fly into formation in a cutscene and are fought down. A
    /// fourth ace then enters for a phase that only counts hits while its hp is restored, and is
    /// finally fought for real.
    /// </summary>
    private PlayFighterManager _playFighterManager;
	private Fighter _player;    
    /// <summary>
    /// Set only by Direction2. The Step2 and Step3 cases of NextPlayStep dereference it, so those
    /// dialogue entries must follow Direction2.
    /// </summary>
    private Fighter _doctorOs;

    /// <summary>
    /// DoctorOs hp recorded right after its spawn; Step2 restores hp to this value after each
    /// counted hit.
    /// </summary>
    private int _originHp;
    /// <summary>
    /// Counted in Step2; it starts at 0 and is never reset.
    /// </summary>
    private int _hitCount;
    private int _enemyNextKillCount;

    public Scenario223()
    {
        // none
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 ScenarioStart 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 NextPlayStep 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    _player.state = FighterState.Control;

                    PlaneManager planeMgr = PlaneManager.instance;
                    ActorPlayerManager actorPlayerMgr = ActorPlayerManager.instance;

                    ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(21));

                    // Three aces are placed at top centre, left and right, all in Continue state
                    // with no launcher enabled; the cutscene arms them later.
                    Fighter bossAI = planeMgr.CreateAIAcePlane(actorPlayerInfo, new Vector3(0f, Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    bossAI.state = FighterState.Continue;
                    bossAI.Init(false);
                    _playFighterManager.AddEnemy(bossAI, actorPlayerInfo);

                    ActorPlayerInfo actorPlayerInfo2 = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(22));

                    Fighter bossAI2 = planeMgr.CreateAIAcePlane(actorPlayerInfo2, new Vector3(-Content.CenterSquare.x, 0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    bossAI2.state = FighterState.Continue;
                    bossAI2.SetIntervalPreservation(true, _player);
                    bossAI2.Init(false);
                    _playFighterManager.AddEnemy(bossAI2, actorPlayerInfo2);

                    ActorPlayerInfo actorPlayerInfo3 = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(20));

                    Fighter bossAI3 = planeMgr.CreateAIAcePlane(actorPlayerInfo3, new Vector3(Content.CenterSquare.x, 0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    bossAI3.state = FighterState.Continue;
                    bossAI3.SetIntervalPreservation(true, _player);
                    bossAI3.Init(false);
                    _playFighterManager.AddEnemy(bossAI3, actorPlayerInfo3);

                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;                    
                    // No step delegate is installed here. Direction installs Step1 once the
                    // formation is in place, so Update stays idle until then.
                    StartCoroutine(Direction());
                }
                break;

            case "Step2":
                {
                    // Step2 arms DoctorOs and the player. Step2's hit counting keeps DoctorOs at
                    // its recorded hp, so this phase cannot end by a kill.
                    _doctorOs.EnableLauncher(true);
                    _doctorOs.state = FighterState.Control;

                    _player.state = FighterState.Control;
                    _player.EnableLauncher(true);

                    Joystick.joystick.SetJoysticCondition(true, false, true, true);
                    _playStepFunction = new EventCall(Step2);
                }
                break;

            case "Step3":
                {
                    // Step3 re-arms DoctorOs and sets _isPlayDataCalculator on it and the player,
                    // undoing what Step2 switched off at its end.
                    _doctorOs.EnableLauncher(true);
                    _doctorOs._isPlayDataCalculator = true;
                    _doctorOs.state = FighterState.Control;

                    _player.state = FighterState.Control;
                    _player._isPlayDataCalculator = true;
                    _player.EnableLauncher(true);

                    Joystick.joystick.SetJoysticCondition(false, true, true, true);
                    _playStepFunction = new EventCall(Step3);
                }
                break;
        }
    }

    private IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
     
        // The player is sent toward the origin while a wide fixed camera, with a distance argument
        // of 60, frames it.
        _player.SetMoveTarget(Vector3.zero);

        Vector3 targetToCamDir = new Vector3(0f, 0.1f, 1f).normalized;
        cam.SetFiexdCam(_player.transform, targetToCamDir, 60f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(1f);
        
        // The three aces are sent to x 0, 4 and -4. Which ace goes where relies on enemys listing
        // them in the order they were added.
        List<Fighter> enemyList = _playFighterManager.enemys;
        enemyList[0].SetMoveTarget(Vector2.zero);
        enemyList[1].SetMoveTarget(Vector2.right * 4f);
        enemyList[2].SetMoveTarget(Vector2.right * -4f);

        int finishCount = 0;

        // Polls every half second, recounting from zero each pass, until all three report
        // MoveTargetFinish. If one never does, the cutscene and the mission wait here.
        while (finishCount != 3)
        {
            finishCount = 0;
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i].state == FighterState.MoveTargetFinish)
                    finishCount++;
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(1f);

        enemyList[0]._breakbutton = 1f;

        yield return new WaitForSeconds(1f);
        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);

        yield return new WaitForSeconds(2f);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        _player.EnableLauncher(true);
        _player.state = FighterState.Control;

        _playFighterManager.enemys[0].EnableLauncher(true);

        enemyList[0].EnableLauncher(true);
        enemyList[0].state = FighterState.Control;

        enemyList[1].state = FighterState.Control;
        enemyList[2].state = FighterState.Control;

        // Step1 starts only now, after all three aces have been set to Control.
        _playStepFunction = new EventCall(Step1);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Update 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    void Update () 
	{
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
	}
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step1 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step1()
    {
        // The threshold release works as in the other missions but leaves the fighter's state
        // unchanged; zero live enemies leads to the DoctorOs cutscene.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Clearing the delegate makes Update return early, so neither step logic nor the
                // player-loss check runs while Direction2 plays.
                _playStepFunction = null;
                _player.EnableLauncher(false);
                StartCoroutine(Direction2());
                return;
            }

            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            
            Fighter ai = _playFighterManager.enemys[0];
            ai._isPlayDataCalculator = true;
            ai.SetIntervalPreservation(false, null);
            ai.EnableLauncher(true);
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Direction2 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private IEnumerator Direction2()
    {
        // Introduces DoctorOs: a closer fixed camera (distance 35), a spawn from actor entry 22
        // under the name key DoctorOs, an hp baseline, and a flight to the origin. It waits for
        // arrival, then restores the normal camera and finishes the step.
        CamControl cam = CamControl.camControl;

        _player.SetMoveTarget(Vector3.zero);

        Vector3 targetToCamDir = new Vector3(0f, 0.1f, 1f).normalized;
        cam.SetFiexdCam(_player.transform, targetToCamDir, 35f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(1f);
        
        PlaneManager planeMgr = PlaneManager.instance;
        ActorPlayerManager actorPlayerMgr = ActorPlayerManager.instance;
        ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(22));
        actorPlayerInfo.SetActorNameKey("DoctorOs");
        _doctorOs = planeMgr.CreateAIAcePlane(actorPlayerInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
        _doctorOs.state = FighterState.Control;
        _doctorOs.Init(false);
        _playFighterManager.AddEnemy(_doctorOs, actorPlayerInfo);

        // Recorded before any fighting, so Step2 has a full-health baseline to compare against.
        _originHp = _doctorOs.hp;

        _doctorOs.SetMoveTarget(Vector2.zero);

        yield return new WaitForSeconds(1f);

        // Uses the same half-second polling as Direction, with no time limit.
        while(_doctorOs.state != FighterState.MoveTargetFinish)
            yield return new WaitForSeconds(0.5f);

        cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);

        yield return new WaitForSeconds(2f);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        // StepFinish(0f) ends this phase. The next dialogue entry then reaches NextPlayStep, whose
        // Step2 case arms DoctorOs.
        StepFinish(0f);
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step2 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step2()
    {
        // Any drop below the baseline counts as one hit, and hp is put back, so DoctorOs cannot be
        // brought down in this step. Example: with a baseline of 100, a hit to 80 makes _hitCount
        // 1 and hp 100 again; several hits landing in the same frame still count once.
        if (_originHp > _doctorOs.hp)
        {
            _hitCount++;
            _doctorOs.hp = _originHp;
        }

        // After two counted hits, both fighters stop setting _isPlayDataCalculator and DoctorOs
        // stops firing before the step ends.
        if (_hitCount >= 2)
        {
            _player._isPlayDataCalculator = false;
            _doctorOs._isPlayDataCalculator = false;
            _doctorOs.EnableLauncher(false);
            StepFinish(1f);
        }
    }
    //----------------------------------------------------------------------------------------------------------------------------
    //〓 Step3 메서드 〓
    //----------------------------------------------------------------------------------------------------------------------------
    private void Step3()
    {
        // Step3 no longer restores hp, so DoctorOs can be destroyed; success needs every enemy
        // down.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(1f);
        }
    }
}
