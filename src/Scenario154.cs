/*
 * Runs a 210-second timed stage against repeating pairs of enemy planes: a lead that fights from
 * the start and an escort that holds its spacing from the player unarmed until released.
 * NextPlayStep spawns the first pair on the "Step1" entry and installs Step1. Update calls Step1
 * each frame to count down, release the escort and respawn a pair once both are gone. The clock
 * reaching zero is a success; losing the player is a failure.
 */
using UnityEngine;

public class Scenario154 :Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    //Step1
    private int _enemyNextKillCount;

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _remainTime = 210f;
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo dialogue = _scenario[_scenarioIndex];

        switch(dialogue._dialogue)
        {
        case "Step1":
            DuelX.CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;

            CreateEnemy();
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            // Keeps the target from going negative when the manager reports no live planes.
            if(_enemyNextKillCount < 0) _enemyNextKillCount = 0;

            _player.EnableLauncher(true);
            _playStepFunction = Step1;
            break;
        default:
            break;
        }
    }

    void Update()
    {
        // Null until the "Step1" entry assigns the routine.
        if(_playStepFunction == null) return;

        // Failure is checked before the step, so it wins over a timer reaching zero in the same
        // frame.
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    void Step1()
    {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        // Clamped to exactly 0 so the equality test below fires even when a frame is longer than
        // the time left.
        if(_remainTime < 0f) _remainTime = 0f;
        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
        if(_remainTime == 0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(1f);
            return;
        }

        //적을 다 터치했을때
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Respawns on a live count of 0, not on a target of 0. The target can still be above 0
            // when two enemies fall in the same frame.
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                //적들을 다시 소환한다.
                CreateEnemy();
            }
            else
            {
                // With the escort as the last one live this gives 0, so its death reaches the
                // respawn branch.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // Index 0 of the enemy list is the plane released: spacing hold cleared, launcher
                // on, Control state set.
                DuelX.Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter.state = FighterState.Control;
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange()
    {
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// Builds one pair at random corners: x of -25 or 25 and y of plus or minus CenterSquare.y. The
    /// z is offset from the player by GetPlaneGapDistance(1) for the lead and (2) for the escort.
    /// </summary>
    void CreateEnemy()
    {
        PlaneManager planeMgr = PlaneManager.instance;
        PlaneInfo planeInfo1 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        DuelX.Fighter enemy1 = planeMgr.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) == 0 ? -25f : 25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -1 * Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
        enemy1.state = FighterState.Control;
        enemy1.Init(false);
        enemy1.EnableLauncher(true);
        _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));
        enemy1._isPlayDataCalculator = true;

        PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        DuelX.Fighter enemy2 = planeMgr.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? -25f : 25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -1 * Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
        enemy2.state = FighterState.NonControl;
        enemy2.Init(false);
        enemy2.EnableLauncher(false);
        enemy2.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));
        // Unlike its hold and disabled launcher, this flag is on for the escort from the start.
        enemy2._isPlayDataCalculator = true;

        // Two live planes give 1, so the lead's death triggers the release branch.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
