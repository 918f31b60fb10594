/*
 * Runs a mission in which three basic fighters must be destroyed while the player survives. On the
 * "Step1" dialogue entry, NextPlayStep spawns the three, with only the first attacking, and
 * installs Step1, which Update calls each frame. Step1 waits for the live enemy count to fall to a
 * threshold and releases the manager's first listed enemy on each kill. It records success when
 * none remain, while losing the player records failure.
 */
using UnityEngine;

public class Scenario59 : Scenario
{
    private PlayFighterManager _playFighterManager;                     // 전투기 관리자
    private DuelX.Fighter _player;                                      // 플레이어
    /// <summary>
    /// Threshold on the live enemy count. Step1 acts when the count is at or below it.
    /// </summary>
    private int _enemyNextKillCount;                                    // 적을 처치할 수 있는 잔여 적개수.

    // 시나리오 시작
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    // 다음 행동 수행하기??
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();    // 여기서 대화창 닫기?

        var currentDialogue = _scenario[_scenarioIndex];
        switch (currentDialogue._dialogue)
        {
            case "Step1":
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;         // 플레이어는 조작가능하게..

                PlaneManager planeMgr = PlaneManager.instance;
                // 기본유닛 3대
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Random.Range(0, 2) gives 0 or 1, so x and y each take a random sign of the
                    // CenterSquare value, with z offset by gap argument -1.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.Init();
                    // Only this first plane gets SetTarget(_player) here. The other two receive
                    // the player only through SetIntervalPreservation.
                    ai.SetTarget(_player);
                    ai.EnableLauncher(true);                        // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }

                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    // The second and third planes start held, with interval preservation on and
                    // launchers off.
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.EnableLauncher(false);                        // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }
                
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // The third plane uses gap argument -2, while the first two use -1.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.EnableLauncher(false);                        // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }

                SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);

                // Example: three fighters alive gives 2, so the first kill meets the threshold and
                // triggers a release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;   // 현재 살아 있는 적개수에서 1을 뺀 값이 desireKillCount 이다.
                _player.EnableLauncher(true);                    // 발사체계 발동시키기(?)
                _playStepFunction = Step1;
                break;
        }
    }
    // Update:
    private void Update()
    {
        // No step function means the "Step1" entry has not been handled yet, so nothing is
        // checked.
        if (_playStepFunction == null)   return;

        // Player loss is checked before the step, so it fails the mission even on a frame where
        // the last fighter also died.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else   _playStepFunction();    
    }
    // Step1 기본유닛 3대 파괴!
    private void Step1()
    {        
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Zero live fighters means all three are down, which is the only success path.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);      
            }
            else
            {
                // Example: one fighter left after the second kill sets the threshold to 0, so the
                // next kill takes the success branch.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);           
            }
        }
    }
}
