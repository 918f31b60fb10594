/*
 * Runs a 120-second duel against a single booster-using enemy, with only the defence skill slot
 * open. On the "Step1" entry, NextPlayStep spawns that enemy and keeps it in _enemy. Step1, called
 * each frame by Update, counts the timer down, makes the enemy boost whenever its gauge is full,
 * and presses the player's boost while the timer UI is visible. The mission ends when the enemy is
 * gone or the time runs out, and FinishArrange re-initialises the joystick and hides the timer.
 */
using UnityEngine;

public class Scenario58 : Scenario
{
    private PlayFighterManager _playFighterManager;                     // 전투기 관리자
    private DuelX.Fighter _player;                                      // 플레이어
    private DuelX.Fighter _enemy;                                       // 부스터킹
    /// <summary>
    /// Seconds the enemy's gauge has been full since the last forced boost. It keeps its value on
    /// frames where the gauge is not full.
    /// </summary>
    private float _boosterDelay = 0f;                                 // 부스터의 지연시간

    // 시나리오 시작
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
        Joystick.joystick.OpenOnlyDefenceSkillTypeSlot();
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);                         // timeUI On
        _remainTime = 120f;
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

                PlaneManager planeMgr = PlaneManager.instance;              // 부스터킹 창조.
                {
                    PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
                    var ai = planeMgr.CreateAIPlane(planeInfo, new UnityEngine.Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    ai.state = FighterState.Control;
                    ai.Init();
                    ai.SetTarget(_player);
                    // The enemy's self-control flag for booster break is turned off. Step1 presses
                    // its boost button whenever the gauge is full.
                    ai._boosterBreakSelfControl = false;
                    ai.EnableLauncher(true);                          // 발사체계 발동시키기(?)
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));

                    _enemy = ai;
                }                 
                _player.EnableLauncher(true);                    // 발사체계 발동시키기(?)
                _playStepFunction = Step1;

                break;
        }
    }
    // Update:
    private void Update()
    {
        if (_playStepFunction == null) return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else  _playStepFunction();             
    }
    // Step1
    private void Step1()
    {
        _remainTime -= Time.deltaTime;
        if (_remainTime < 0f)
            _remainTime = 0f;
        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if (_remainTime > 0f)
        {
            // Example: with the gauge full, frames of 0.2 s and 0.3 s add up to 0.5 s, so the
            // boost button is pressed and the counter restarts.
            if (_enemy.boosterCoolTimePercentage >= 1f)                // 부스터가 켜져서 최대치 100일때
            {
                // 부스터킹은 초당 1의 비율로 부스터 게이지가 차게된다.
                _boosterDelay += Time.deltaTime;
                if (_boosterDelay >= 0.5f)
                {
                    _enemy._boostbutton = 1f;    // 부스터를 계속 작동시킨다.
                    _boosterDelay = 0f;
                }                
            }

            // Losing the enemy before time runs out wins, with a 1-second finish delay instead of
            // the 2 s used when the player is lost.
            if (_enemy == null)      // 적기가 파괴되면 승리한다.
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(1f);
            }
        }
        else
        {
            // At timeout, the outcome depends only on whether _enemy still exists.
            if (_enemy != null)
                _successResult = false;
            else
                _successResult = true;

            SetResultScenario();
            StepFinish(1f);
        }

        // The player's boost button is set every frame Step1 runs while the timer UI is active.
        if (DuelX.PlayGUI.playGUI._timeUI.activeSelf)
        {
            // 플레이어는 부스터를 반복해서 사용하도록 설정한다.
            _player._boostbutton = 1f;
        }
    }
    // FinishArrange:
    public override void FinishArrange() { Joystick.joystick.Init(); DuelX.PlayGUI.playGUI.ShowTimeUI(false); }      // timeUI Off
}
