/*
 * Runs a fight against four escort planes and one special ship, where the escorts engage one at a
 * time. On "Step1", NextPlayStep spawns all five, records a kill threshold one below the living
 * count and starts the Direction camera intro. Direction then sets every enemy's state, arms the
 * player and the first enemy, and installs Step1. Each frame Update reports failure if the player
 * is gone. Otherwise it runs Step1, which compares the living count with _enemyNextKillCount to
 * arm the next first enemy or declares success when none remain.
 */
using UnityEngine;
using System.Collections;

public class Scenario77 : Scenario
{
    //반드시 있어야한다
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;

    public Scenario77()
    {
        //생성시 호출되는 생성자
    }	

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch(_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    DuelX.CamControl.camControl.camMode = CamMode.Normal;
                    // The player is held out of control until the end of Direction, where it is
                    // set back to Control.
                    _player.state = FighterState.NonControl;
                    PlaneManager tempManager = PlaneManager.instance;
                    // One localized name is shared by the four escorts, each given a suffix from 1
                    // to 4 in its play info.
                    string planeName = TextLanguage.GetText("GuardingPlane");
                    PlaneInfo tempEnemy1Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    // Random.Range(0, 2) gives 0 or 1, so x and y each independently pick the
                    // positive or negative CenterSquare edge, putting the plane at one of four
                    // corners; the z gap is 2 for the first two escorts and 1 for the next two.
                    DuelX.Fighter tempEnemy1 = tempManager.CreateAIPlane(tempEnemy1Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    tempEnemy1.Init(false);
                    tempEnemy1.SetMoveTarget(Vector2.right * -4);
                    // Only this first escort starts armed and with a target; the three below keep
                    // their interval to the player with launchers off until Step1 changes that for
                    // whichever enemy is first in the list.
                    tempEnemy1.EnableLauncher(true);
                    tempEnemy1.SetTarget(_player);
                    _playFighterManager.AddEnemy(tempEnemy1, new FighterPlayInfo(tempEnemy1, planeName + "1"));

                    PlaneInfo tempEnemy2Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    DuelX.Fighter tempEnemy2 = tempManager.CreateAIPlane(tempEnemy2Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    tempEnemy2.SetIntervalPreservation(true, _player);
                    tempEnemy2.SetMoveTarget(Vector2.right * 4);
                    tempEnemy2.Init(false);
                    tempEnemy2.EnableLauncher(false);
                    _playFighterManager.AddEnemy(tempEnemy2, new FighterPlayInfo(tempEnemy2, planeName + "2"));

                    PlaneInfo tempEnemy3Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    DuelX.Fighter tempEnemy3 = tempManager.CreateAIPlane(tempEnemy3Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    tempEnemy3.SetIntervalPreservation(true, _player);
                    tempEnemy3.SetMoveTarget(Vector2.right * -4);
                    tempEnemy3.Init(false);
                    tempEnemy3.EnableLauncher(false);
                    _playFighterManager.AddEnemy(tempEnemy3, new FighterPlayInfo(tempEnemy3, planeName + "3"));

                    PlaneInfo tempEnemy4Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    DuelX.Fighter tempEnemy4 = tempManager.CreateAIPlane(tempEnemy4Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    tempEnemy4.SetIntervalPreservation(true, _player);
                    tempEnemy4.SetMoveTarget(Vector2.right * 4);
                    tempEnemy4.Init(false);
                    tempEnemy4.EnableLauncher(false);
                    _playFighterManager.AddEnemy(tempEnemy4, new FighterPlayInfo(tempEnemy4, planeName + "4"));

                    // Called after the four escorts are added and before the ship, so the ship is
                    // not yet in the enemy list at this point.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    // The ship uses a fixed plane-info entry instead of GetPlaneKind and is
                    // created with CreateAISpecialShip.
                    PlaneInfo tempEnemy5Info = new PlaneInfo(tempManager.GetPlaneInfo(127));
                    DuelX.Fighter tempEnemy5 = tempManager.CreateAISpecialShip(tempEnemy5Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    tempEnemy5.SetIntervalPreservation(true, _player);
                    tempEnemy5.SetMoveTarget(Vector2.one);
                    tempEnemy5.Init(false);
                    // Cleared here; Step1 sets _isPlayDataCalculator to true on the first list
                    // entry once only one enemy is left alive.
                    tempEnemy5._isPlayDataCalculator = false;
                    _playFighterManager.AddEnemy(tempEnemy5, new FighterPlayInfo(tempEnemy5, "BCU-AWACS"));

                    // Example: five living enemies give a threshold of 4, so Step1 acts on the
                    // first kill.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    StartCoroutine(Direction());
                }
                break;
        }
    }
	
    void Update()
    {
        if(_playStepFunction == null) return;
        if(_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario(); 
            StepFinish(2.0f);
            return;
        }
        _playStepFunction();
    }	

    System.Collections.IEnumerator Direction()
    {
        DuelX.CamControl cam = DuelX.CamControl.camControl;
        System.Collections.Generic.List<DuelX.Fighter> enemys = _playFighterManager.enemys;
        {
            const float height = 30f;
            const float moveForce = 30f;
            Vector3 targetToCamDir = new Vector3(1, 0.3f, 0).normalized;
            // The camera starts on the last list entry, 30 units out along a slightly raised
            // direction, looking back at it.
            cam.SetFiexdCam(enemys[enemys.Count - 1].thisTrans, targetToCamDir, height, Quaternion.LookRotation(-targetToCamDir));
            yield return new WaitForSeconds(1f);
            cam.SetFixedTargetMove(new Vector3(0, 0.4f, 1f).normalized, moveForce, 1.0f);
            yield return new WaitForSeconds(3f);
        }
        // Only the first four entries get the break input; the fifth, enemys[4], is the one the
        // camera then stops on.
        for( int i = 0; i < 4; ++i) enemys[i]._breakbutton = 1f;
        yield return new WaitForSeconds(2f);
        // Timeline: 1 + 3 seconds of fixed camera, 2 after the break input and 3 on the stopped
        // camera, 9 seconds in all before control returns.
        cam.SetStopCam(cam._thisTrans.position, enemys[4].thisTrans);
        yield return new WaitForSeconds(3f);
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        // Every enemy, the ship included, gets the state MissionLevelSystem chooses from the three
        // candidates.
        for( int i = 0; i < enemys.Count; ++i)
            enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
        _player.EnableLauncher(true);  
        _player.state = FighterState.Control;
        // Only the first enemy is armed here; Step1 arms the later ones as kills happen.
        enemys[0].EnableLauncher(true);
        _playStepFunction = Step1;
	}

    void Step1()
    {
        // This is true once the living count reaches the threshold, which is then set one below
        // the living count, so one or more kills move the mission on one stage.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if(_playFighterManager.lifeEnemyCount == 0)//클리어시 0
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Example: with 4 still alive the threshold becomes 3, and the first list entry
                // stops keeping its interval and is armed. At one survivor the threshold is 0, so
                // that enemy gets _isPlayDataCalculator turned on and is not armed.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter target = _playFighterManager.enemys[0];
                target.SetIntervalPreservation(false, null);
                if(_enemyNextKillCount == 0)
                {
                    target._isPlayDataCalculator = true;
                }
                else
                {
                    target.EnableLauncher(true);
                }
            }
        }
    }
}
