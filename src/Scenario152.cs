/*
 * Runs a 120-second timed stage where the player faces waves of three enemy planes and succeeds by
 * still being present when the clock hits zero. NextPlayStep builds the first wave on the "Step1"
 * dialogue entry and installs Step1, which Update calls each frame. Each wave has one armed lead
 * and two escorts trailing the player unarmed. When the manager's live count falls to
 * _enemyNextKillCount, the next escort is released, or a new wave spawns if none is left.
 */
using UnityEngine;

public class Scenario152 :Scenario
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
        _remainTime = 120f;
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

            CreateEnemys();
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            // Recomputed after the difficulty call; with the three new planes live it is 2.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

            _player.EnableLauncher(true);
            _playStepFunction = Step1;
            break;
        default:
            break;
        }
    }

    void Update()
    {
        // Null until the "Step1" entry installs the routine, so nothing runs during earlier
        // dialogue.
        if(_playStepFunction == null) return;

        // Tested first, so a lost player ends the stage as a failure even in a frame where the
        // timer also runs out.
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
        // The clamp makes the exact test below dependable: 0.01 s left and a 0.016 s frame give
        // -0.006, stored as 0, so the stage ends as a success.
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
            // No enemy is left, so the whole wave is dead. CreateEnemys spawns a new wave and
            // resets the target itself.
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                //적들을 다시 소환한다.
                CreateEnemys();
            }
            else
            {
                // Set the target one below the live count first, so the next kill releases the
                // following escort. With 3 spawned, the targets go 2, 1, then 0 for the respawn.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // The plane at index 0 of the enemy list is released: its spacing hold is cleared
                // and it gets its launcher, Control state and the same flag the lead plane has.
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
    /// Each plane gets an x of -25 or 25 and a y of plus or minus CenterSquare.y, picked by
    /// Random.Range(0, 2) returning 0 or 1. Its z is offset from the player by GetPlaneGapDistance
    /// of 1, 2 and -1.
    /// </summary>
    void CreateEnemys()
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
        // Escorts start in NonControl state, unarmed, held at their spacing from the player and
        // unflagged until Step1 releases them.
        enemy2.state = FighterState.NonControl;
        enemy2.Init(false);
        enemy2.EnableLauncher(false);
        enemy2.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));
        enemy2._isPlayDataCalculator = false;

        PlaneInfo planeInfo3 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
        DuelX.Fighter enemy3 = planeMgr.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? -25f : 25f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -1 * Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
        enemy3.state = FighterState.NonControl;
        enemy3.Init(false);
        enemy3.EnableLauncher(false);
        enemy3.SetIntervalPreservation(true, _player);
        _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));
        enemy3._isPlayDataCalculator = false;

        // With three planes live this is 2, so the first kill reaches Step1's release branch.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
