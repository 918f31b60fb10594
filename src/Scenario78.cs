/*
 * Runs a fight against five AI planes and one special ship. On "Step1", two planes are spawned at
 * fixed x values of -25 and 25 and three at random corners. The difficulty setting is then
 * applied, the ship is added last, a kill threshold is set and the camera intro starts. Direction
 * sends a break input to every entry but the last, hands states and weapons back, and installs
 * Step1. Update then calls Step1 every frame unless the player is gone. Step1 arms the first list
 * entry after each kill and reports success when no enemies remain.
 */
using UnityEngine;
using System.Collections;

public class Scenario78 : Scenario
{
    //반드시 있어야한다
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;

    public Scenario78()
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
                    PlaneManager tempManager = PlaneManager.instance;
                    PlaneInfo tempEnemy1Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    // The first two planes use fixed x values of -25 and 25; only y is random,
                    // with Random.Range(0, 2) returning 0 or 1 to pick the positive or negative
                    // CenterSquare.y.
                    DuelX.Fighter tempEnemy1 = tempManager.CreateAIPlane(tempEnemy1Info, new Vector3(-25, 
                                                                                     (Random.Range(0,2)!= 0 ? Content.CenterSquare.y : -Content.CenterSquare.y ),
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    tempEnemy1.SetMoveTarget(Vector2.right * -10f);
                    tempEnemy1.Init(false);  
                    // Only this first plane gets a target and no interval keeping; the others keep
                    // their interval until Step1 turns it off for whichever enemy is first in the
                    // list.
                    tempEnemy1.SetTarget(_player);
                    // string.Empty is passed as the display name for every enemy in this mission.
                    _playFighterManager.AddEnemy(tempEnemy1, new FighterPlayInfo(tempEnemy1, string.Empty)); 
                               
                    PlaneInfo tempEnemy2Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    DuelX.Fighter tempEnemy2 = tempManager.CreateAIPlane(tempEnemy2Info, new Vector3(25, 
                                                                                     (Random.Range(0,2)!= 0 ? Content.CenterSquare.y : -Content.CenterSquare.y ),
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    tempEnemy2.SetMoveTarget(Vector2.right * 10f);
                    tempEnemy2.SetIntervalPreservation(true, _player);
                    tempEnemy2.Init(false); 
                    _playFighterManager.AddEnemy(tempEnemy2, new FighterPlayInfo(tempEnemy2, string.Empty)); 
                    
                    PlaneInfo tempEnemy3Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    // These three use random corners: x and y each pick the positive or negative
                    // CenterSquare value, with a z gap of 1 instead of 2.
                    DuelX.Fighter tempEnemy3 = tempManager.CreateAIPlane(tempEnemy3Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    tempEnemy3.SetMoveTarget(Vector2.right * -4f);
                    tempEnemy3.SetIntervalPreservation(true, _player);
                    tempEnemy3.Init(false);
                    _playFighterManager.AddEnemy(tempEnemy3, new FighterPlayInfo(tempEnemy3, string.Empty)); 

                    PlaneInfo tempEnemy4Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    DuelX.Fighter tempEnemy4 = tempManager.CreateAIPlane(tempEnemy4Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    tempEnemy4.SetMoveTarget(Vector2.right * 4);
                    tempEnemy4.SetIntervalPreservation(true, _player);
                    tempEnemy4.Init(false);
                    _playFighterManager.AddEnemy(tempEnemy4, new FighterPlayInfo(tempEnemy4, string.Empty)); 

                    PlaneInfo tempEnemy5Info = new PlaneInfo(tempManager.GetPlaneInfo(GetPlaneKind()));
                    DuelX.Fighter tempEnemy5 = tempManager.CreateAIPlane(tempEnemy5Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // The planes get different move targets: -10, 10, -4 and 4 along x for the
                    // first four, and 1 along y for this one.
                    tempEnemy5.SetMoveTarget(new Vector2(0, 1));
                    tempEnemy5.SetIntervalPreservation(true, _player);
                    tempEnemy5.Init(false);
                    _playFighterManager.AddEnemy(tempEnemy5, new FighterPlayInfo(tempEnemy5, string.Empty)); 
                    
                    // Runs after the five planes and before the ship is added, so the ship is not
                    // yet in the enemy list.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

					// The ship uses a fixed plane-info entry and a zero move target, and has
					// _isPlayDataCalculator cleared after it is added.
					PlaneInfo tempEnemy6Info = new PlaneInfo(tempManager.GetPlaneInfo(129));
                    DuelX.Fighter tempEnemy6 = tempManager.CreateAISpecialShip(tempEnemy6Info, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                                                                                     Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                                     _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    tempEnemy6.SetMoveTarget(Vector2.zero);
                    tempEnemy6.SetIntervalPreservation(true, _player);
                    tempEnemy6.Init(false);  
                    _playFighterManager.AddEnemy(tempEnemy6, new FighterPlayInfo(tempEnemy6, string.Empty));
                    tempEnemy6._isPlayDataCalculator = false;

                    // Six living enemies give a threshold of 5, so the first kill triggers Step1.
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
            // The intro starts on the last list entry, 30 units out along a slightly raised
            // direction, looking back at it.
            cam.SetFiexdCam(enemys[enemys.Count - 1].thisTrans, targetToCamDir, height, Quaternion.LookRotation(-targetToCamDir));
            yield return new WaitForSeconds(1f);
            cam.SetFixedTargetMove(new Vector3(0, 0.4f, 1f).normalized, moveForce, 1.0f);
            yield return new WaitForSeconds(3f);
        }
        // Count - 1 leaves out the last entry, so with six enemies indexes 0 to 4 get the break
        // input.
        for( int i = 0; i < enemys.Count - 1; ++i) 
            enemys[i]._breakbutton = 1f;
        yield return new WaitForSeconds(2f);
        // The camera stops on enemys[4], the fifth of the six entries.
        cam.SetStopCam(cam._thisTrans.position, enemys[4].thisTrans);
        yield return new WaitForSeconds(3f);
        // Reached after 1 + 3 + 2 + 3 = 9 seconds of intro.
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        // Every enemy, the ship included, gets the state MissionLevelSystem chooses from the three
        // candidates.
        for( int i = 0; i < enemys.Count; ++i)
            enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
        _player.EnableLauncher(true);  
        _player.state = FighterState.Control;
        // Only the first enemy is armed here; Step1 arms the next first entry after each kill.
        enemys[0].EnableLauncher(true);
        _playStepFunction = Step1;
	}

    void Step1()
    {
        // This is true once the live count reaches the threshold; the threshold is then set one
        // below the live count, so a single frame cannot advance two stages.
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
                // Example: a kill taking the count from 6 to 5 makes the threshold 4, so the first
                // entry stops keeping its interval and, since 4 > 0, is armed. At one survivor the
                // threshold is 0, and that enemy gets _isPlayDataCalculator turned on instead.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter target = _playFighterManager.enemys[0];
                target.SetIntervalPreservation(false, null);
                if(_enemyNextKillCount > 0)
                {
                    target.EnableLauncher(true);
                }
                else
                {
                    target._isPlayDataCalculator = true;
                }
            }
        }
    }
}
