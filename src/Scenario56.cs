/*
 * Runs a timed mission in which four bombers must be destroyed within 150 seconds while the player
 * survives. On the "Step1" dialogue entry, NextPlayStep spawns the bombers and installs Step1,
 * which Update calls each frame. Step1 counts the time down on the HUD and fails the mission when
 * it reaches zero. Otherwise it releases one held bomber per kill until none remain. FinishArrange
 * hides the timer that ScenarioStart shows.
 */
using UnityEngine;

public class Scenario56 : Scenario
{
    private PlayFighterManager _playFighterManager;                     // 전투기 관리자
    private DuelX.Fighter _player;                                      // 플레이어
    /// <summary>
    /// Live-count threshold checked by Step1 and lowered after every release.
    /// </summary>
    private int _enemyNextKillCount;                                    // 적을 처치할 수 있는 잔여 적개수.

    // 시나리오 시작
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);                         // timeUI On
        // _remainTime is declared outside this class. Step1 counts it down from this 150-second
        // start.
        _remainTime = 150f;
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
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // Each coordinate sign is picked 50/50 by Random.Range(0, 2), so the bomber
                    // appears at one of four corners around the player's forward gap.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    // The first two arguments are the same state here, so NoControlAttack is
                    // offered where the other missions offer ContinueAttack.
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(true);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}1", TextLanguage.GetText("Bomber"))));
                }

                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    // Bombers two to four start held, with interval preservation on and launchers
                    // off, until Step1 releases them.
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}2", TextLanguage.GetText("Bomber"))));
                }

                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    // The last two bombers use gap argument 2, while the first two use 1.
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack,
                        FighterState.NoControlAttack, FighterState.Control);
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}3", TextLanguage.GetText("Bomber"))));
                }

                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack,
                        FighterState.NoControlAttack, FighterState.Control);       
                    ai.SetIntervalPreservation(true, _player);
                    ai.Init();
                    ai.SetTarget(_player);
                    ai.EnableLauncher(false);   // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Format("{0}4", TextLanguage.GetText("Bomber"))));
                }

                SetLevelOfDifficultyEnemys(_playFighterManager, false,FighterState.Control);

                // Four bombers give 3. Each time the live count drops to or below this value, the
                // next held bomber is released.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;   // 현재 살아 있는 적개수에서 1을 뺀 값이 desireKillCount 이다.
                _player.EnableLauncher(true);                    // 발사체계 발동시키기(?)
                _playStepFunction = Step1;
                break;
        }
    }
    // Update:
    private void Update()
    {
        // Before the "Step1" entry installs a step function, neither the timer nor the player-loss
        // check runs.
        if (_playStepFunction == null)   return;
                
        // Player loss is checked first, so the timer stops counting on the frame the player is
        // gone.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else _playStepFunction();
    }
    // Step1 폭격유닛 4대 파괴
    private void Step1()
    {
        // Frame time is subtracted and then clamped at 0, which keeps the exact comparison with 0f
        // below reliable. Example: 0.01 s left and a 0.016 s frame gives -0.006, which is clamped
        // to 0 and fails the mission on that frame.
        _remainTime -= Time.deltaTime;
        if (_remainTime < 0f) _remainTime = 0f;
        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // Timeout is tested before kills, and the kill check sits in an else branch. So on the
        // frame time runs out, the mission fails even if the last bomber also died.
        if (_remainTime == 0f)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Reaching zero live bombers before the time runs out is the only success path.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Example: two bombers left after the second kill sets the threshold to 1, and the
                // manager's first listed enemy is released.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
            }
        }
    }
    // FinishArrange:
    public override void FinishArrange()  { DuelX.PlayGUI.playGUI.ShowTimeUI(false); }      // timeUI Off
}
