/*
 * Runs an untimed stage won by clearing two waves of three enemy planes in turn. In each wave one
 * plane fights at once, while two start with launchers off and hold their spacing from the player.
 * Each time the manager's live count falls to _enemyNextKillCount, the plane at index 0 of the
 * enemy list is released. Step1 handles the first wave, then spawns the second and hands over to
 * Step1_1, which reports success once that wave is cleared. Update runs the current routine each
 * frame and reports failure if the player is gone.
 */
using UnityEngine;

public class Scenario155 :Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    //Step1
    private int _enemyNextKillCount;
    private int _killCount = 6;

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        // No timer is set or shown here, and the joystick's third flag is off.
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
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

            PlaneManager planeMgr = PlaneManager.instance;
            PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
            // Each plane spawns at a random corner of CenterSquare: x and y each take their sign
            // from Random.Range(0, 2), which returns 0 or 1.
            DuelX.Fighter enemy1 = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
            enemy1.state = FighterState.Control;
            enemy1.Init(false);
            enemy1.EnableLauncher(true);
            _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));
            
            PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
            // Both trailing planes use gap distance 2, so they share a z offset from the player.
            DuelX.Fighter enemy2 = planeMgr.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
            enemy2.state = FighterState.Control;
            enemy2.SetIntervalPreservation(true, _player);
            enemy2.Init(false);
            enemy2.EnableLauncher(false);
            _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));

            PlaneInfo planeInfo3 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
            DuelX.Fighter enemy3 = planeMgr.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
            enemy3.state = FighterState.Control;
            enemy3.SetIntervalPreservation(true, _player);
            enemy3.Init(false);
            enemy3.EnableLauncher(false);
            _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));
            
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            // With three planes live the target is 2, so the first kill reaches the release
            // branch.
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
        // Null until the "Step1" entry assigns Step1; Step1 later swaps in Step1_1.
        if(_playStepFunction == null) return;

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
        //적을 다 터치했을때
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // A live count of 0 is reached only after the last release set the target to 0. Trace:
            // three live with target 2, a kill gives 2 and target 1, another gives 1 and target 0,
            // and the last gives 0.
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                PlaneManager planeMgr = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                DuelX.Fighter enemy1 = planeMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                enemy1.state = FighterState.Control;
                enemy1.Init(false);
                enemy1.EnableLauncher(true);
                _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));
                // Unlike the first wave, the second wave's lead is flagged as soon as it spawns.
                enemy1._isPlayDataCalculator = true;
                
                PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                DuelX.Fighter enemy2 = planeMgr.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
                enemy2.state = FighterState.Control;
                enemy2.SetIntervalPreservation(true, _player);
                enemy2.Init(false);
                enemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));

                PlaneInfo planeInfo3 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                DuelX.Fighter enemy3 = planeMgr.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
                enemy3.state = FighterState.Control;
                enemy3.SetIntervalPreservation(true, _player);
                enemy3.Init(false);
                enemy3.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

                // A new wave of three puts the target back at 2.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // From the next frame Step1_1 handles kills, so this wave is not replaced when
                // cleared.
                _playStepFunction = Step1_1;
            }
            else
            {
                // Set one below the live count before releasing, so the following kill releases
                // the next escort.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // The plane released keeps the state it spawned with; only its spacing hold,
                // launcher and flag change.
                DuelX.Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// Same kill tracking as Step1, except that clearing this wave ends the stage instead of
    /// spawning another.
    /// </summary>
    void Step1_1()
    {
        //적을 다 터치했을때
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)
            {
                // Clearing the second wave is the win, and StepFinish is passed 2, the same value
                // the failure path uses.
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Because the test above uses <=, a drop of two in one frame still lands here, and
                // the target is reset from the actual count.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                DuelX.Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
            }
        }
    }
}
