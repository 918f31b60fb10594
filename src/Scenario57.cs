/*
 * Runs a two-stage mission. On the "Step1" dialogue entry, four fighters are spawned, and Step1,
 * called each frame by Update, releases held fighters one per kill and finishes the step when none
 * are left, without setting a result. On the "Step2" entry, Step2 becomes the per-frame function
 * and the Direction coroutine spawns one more plane, which fires event missiles a frame later. The
 * player then wins by surviving for _playTime seconds, and losing the player at any stage records
 * failure.
 */
using System.Collections;
using UnityEngine;

public class Scenario57 : Scenario
{
    private PlayFighterManager _playFighterManager;                     // 전투기 관리자
    private DuelX.Fighter _player;                                      // 플레이어
    /// <summary>
    /// Threshold on the live enemy count, checked by Step1 and reset after every release.
    /// </summary>
    private int _enemyNextKillCount;                                    // 적을 처치할 수 있는 잔여 적개수.
    /// <summary>
    /// Survival time in seconds for Step2. Only Step2 counts it down, and nothing in this class
    /// resets it.
    /// </summary>
    private float _playTime = 10f;

    // 시나리오 시작
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        // The timer UI is hidden even though Step2 is timed; _playTime is never written to the
        // HUD.
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);                        // timeUI Off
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
                _player.state = FighterState.Control;                // 플레이어는 조작가능하게..
 
                // 기본 전투기 4대 파괴
                PlaneManager planeMgr = PlaneManager.instance;
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Random.Range(0, 2) yields 0 or 1, so x and y each take a random sign of the
                    // CenterSquare value, giving one of four corners.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.Init();
                    ai.SetTarget(_player);                              // 플레이어를 타겟설정
                    ai.EnableLauncher(true);                   // 발사체계 발동시키기(?)
                    // These fighters are registered with only the plane and no display name.
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }

                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Planes two to four use gap arguments 2, -1 and 2, and start held with their
                    // launchers off.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }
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
                    ai.EnableLauncher(false);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }

                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
                }

                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // Example: four fighters alive gives 3, so the first kill meets the threshold.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;   // 현재 살아 있는 적개수에서 1을 뺀 값이 desireKillCount 이다.
                _player.EnableLauncher(true);                    // 발사체계 발동시키기(?)
                _playStepFunction = Step1;
                break;

            case "Step2":
                // Step2 is installed before the coroutine starts. StartCoroutine runs Direction up
                // to its yield at once, so the extra plane exists before this method returns.
                _playStepFunction = Step2;
                StartCoroutine(this.Direction());               // 유도 탄 공격하기
                break;
        }
    }
    // Update:
    private void Update()
    {
        // With no step function installed, Update skips even the player-loss check.
        if (_playStepFunction == null)   return;

        // Player loss is checked in both stages, and it is the only failure outcome in this file.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else _playStepFunction();
    }
    // Step1 기본 전투기 4대 파괴
    private void Step1()
    {
        // Reached once per threshold crossing. The live count then either is zero or triggers
        // another release.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Clearing the wave calls StepFinish without setting _successResult or calling
                // SetResultScenario. Results are set only in Step2 and Update.
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // The manager's first listed enemy is released: interval preservation is cleared
                // and its launcher enabled.
                var ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
            }
        }
    }
    // Direction 유도탄 공격해서 제거하기
    private IEnumerator Direction()
    {                
        PlaneManager planeMgr = PlaneManager.instance;                                           // 비행기관리자 PlaneManager.instance를 선언한다.
        // Uses plane info 2 directly instead of GetPlaneKind(), and places the plane with gap
        // argument -3.
        PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(2));
        var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
            (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-3)));
        // The state is set to Control directly, with no mission-level choice as in the Step1 wave.
        ai.state = FighterState.Control;    
        ai.SetIntervalPreservation(true, _player);
        ai.Init();
        ai.SetTarget(_player);                              // 플레이어를 타겟설정
        ai.EnableLauncher(true);                   // 발사체계 발동시키기(?)
        _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));

        yield return null;

        ai.FireEventMissile(BulletKind.AroundPointMissile.ToString(), 10, 0.2f, SkillType.Induction);                // 적어도 한 프레임뒤에 실행되어야 한다.( PlayFighterManager의 초기화 문제로..)
    }
    // Step2 플레이어가 10초간 버텨내기
    private void Step2()
    {           
        // Only time decides Step2; the extra plane does not have to be destroyed. Example: at 60
        // frames per second, about 600 frames pass before _playTime reaches 0 and success is
        // recorded.
        _playTime -= Time.deltaTime;
        if (_playTime <= 0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
    }
}
