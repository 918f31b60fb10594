/*
 * Runs a mission in which four reconnaissance planes are spawned around the player and must all be
 * destroyed while the player survives. ScenarioStart caches the fighter manager and the player. On
 * the "Step1" dialogue entry, NextPlayStep spawns the wave and installs Step1 as the per-frame
 * step function, which Update then calls each frame. Of the four planes, only the first is spawned
 * with its launcher enabled. Step1 releases the others one at a time as kills lower the live enemy
 * count, and losing the player ends the mission as a failure.
 */
using UnityEngine;

public class Scenario55 : Scenario
{
    private PlayFighterManager _playFighterManager;                     // 전투기 관리자
    private DuelX.Fighter _player;                                      // 플레이어
    /// <summary>
    /// Used as a threshold, not a running tally. Step1 acts once the live count is at or below it,
    /// then lowers it to the new live count minus one.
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

        // The entry at _scenarioIndex picks the action. An entry whose _dialogue text matches no
        // case only closes the dialogue and leaves the step function unchanged.
        var currentDialogue = _scenario[_scenarioIndex];
        switch (currentDialogue._dialogue)
        {
            case "Step1":
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;      // 플레이어는 조작가능하게..

                PlaneManager planeMgr = PlaneManager.instance;
                // 정찰유닛 1
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Random.Range(0, 2) with int arguments returns 0 or 1, so x and y each
                    // independently take the positive or negative CenterSquare value. This places
                    // the plane at one of four corners, with z offset from the player by the gap
                    // for argument 1.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, 
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.Init();
                    // This first plane is the only one here created without interval preservation
                    // and with its launcher on.
                    ai.SetTarget(_player);    
                    ai.EnableLauncher(true);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}1", TextLanguage.GetText("Reconnaissance"))));
                }             

                // 정찰유닛 2
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    // Held planes keep an interval to the player with their launchers off until
                    // Step1 releases them.
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);            // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}2", TextLanguage.GetText("Reconnaissance"))));
                }
      
                // 정찰유닛 3
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Planes two and three get the same gap argument, so any separation between
                    // them comes only from their random corners.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);            // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}3", TextLanguage.GetText("Reconnaissance"))));
                }

                // 정찰유닛 4
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);            // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}4", TextLanguage.GetText("Reconnaissance"))));
                }

                SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);

                // Example: four enemies alive gives 3, so the first kill, which leaves a live
                // count of 3, meets the threshold in Step1.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;   // 현재 살아 있는 적개수에서 1을 뺀 값이 desireKillCount 이다.
                _player.EnableLauncher(true);                    // 발사체계 발동시키기(?)
                _playStepFunction = Step1;
                break;
        }
    }
    // Update:
    private void Update()
    {
        // Until NextPlayStep installs a step function, Update does nothing, not even the
        // player-loss check.
        if (_playStepFunction == null)
            return;

        // The missing-player check runs before the step function. So if the player and the last
        // enemy are lost on the same frame, the mission records failure.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else
            _playStepFunction();
    }
    // Step1 정찰유닛 4대 파괴
    private void Step1()
    {
        // This fires once per kill, because _enemyNextKillCount is then set to one below the
        // living count. If several enemies die in the same frame, it still fires once.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // A live count of 0 means all four planes are down, which is the only success path.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Example: two planes left after the second kill sets the threshold to 1, so the
                // next kill triggers another release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Whichever enemy the manager lists first is released: its interval preservation
                // is cleared and its launcher turned on.
                var ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
            }
        }
    }
}
