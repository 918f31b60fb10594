/*
 * Runs a three-part mission driven by dialogue entries. Step1 spawns three enemies whose starting
 * state is chosen by MissionLevelSystem and releases them one kill at a time through
 * _enemyNextKillCount, finishing the step once all are down. The Step2 entry spawns an ace with a
 * move target and shows it through the Direction coroutine. Step2 then either has the ace fire a
 * missile volley when its state reads MoveTargetFinish, or finishes the step when the 20-second
 * _duelTime runs out. Step3 is a 10-second survival countdown that keeps the ace boosting. Its
 * entry subscribes StepStart to EventPlayStartStep, and FinishArrange removes that subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario16 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private FighterPlayInfo _playerPlayInfo;
    private Fighter _player;
    /// <summary>
    /// The ace spawned in the Step2 case. Direction, Step2, Step3 and StepStart all read it, so it
    /// must be set before any of them runs.
    /// </summary>
    private Fighter _enemy;
    private int _enemyNextKillCount;
    /// <summary>
    /// Seconds left in the current timed phase: 20 while Step2 waits on the ace, then 10 for the
    /// Step3 countdown.
    /// </summary>
    private float _duelTime;

    //////////////////////////////////////////////////////////////////////////////
    //		엘리트 03
    //////////////////////////////////////////////////////////////////////////////
    public Scenario16()
    {
    }

    public override void ScenarioStart()
    {
        //게임 시작
        _playFighterManager = PlayFighterManager.instance;
        StateBase.SwitchState(GameState.Play);

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
        _player = _playFighterManager.player;
        _playerPlayInfo = _playFighterManager.playerPlayInfo;
    }

    public override void NextPlayStep()
    {
        //말풍선 종료 
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo msg = _scenario[_scenarioIndex];
        switch (msg._dialogue)
        {
            case "Step1":
                {
                    Fighter player = PlayFighterManager.instance.player;
                    CamControl.camControl.camMode = CamMode.Normal;
                    player.state = FighterState.Control;

                    PlaneManager planeManager = PlaneManager.instance;
                    PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    // GetMissionLevelFighterState picks one of the three given states, so each
                    // enemy's starting state depends on the mission level.
                    fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                    fighter.Init(false);
                    fighter.EnableLauncher(true);
                    // This enemy fires from the start, yet is also held by interval preservation
                    // and aimed at the player with SetTarget.
                    fighter.SetIntervalPreservation(true, _player);
                    fighter.SetTarget(_player);
                    _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

                    PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                    fighter2.SetIntervalPreservation(true, _player);
                    fighter2.Init(false);
                    fighter2.EnableLauncher(false);
                    _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));

                    PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter fighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    fighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
                    fighter3.SetIntervalPreservation(true, _player);
                    fighter3.Init(false);
                    fighter3.EnableLauncher(false);
                    _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));

                    SetLevelOfDifficultyEnemys(_playFighterManager, false);
                    // Taken from enemys.Count right after the three additions, so the threshold is
                    // 2.
                    _enemyNextKillCount = _playFighterManager.enemys.Count - 1;

                    player.EnableLauncher(true);

                    _playStepFunction = Step1;
                    break;
                }
            //에이스2(레드 마스터) 출현
            case "Step2":
                {
                    CamControl.camControl.camMode = CamMode.Normal;

                    // The player and the ace both get Vector2.zero as a move target. Step2 waits
                    // for the ace's state to read MoveTargetFinish.
                    _player.SetMoveTarget(Vector2.zero);

                    PlaneManager planeManager = PlaneManager.instance;
                    ActorPlayerInfo acePlayerInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(22));
                    // The ace appears left or right at 35 units and above or below at the
                    // CenterSquare height, one gap distance ahead of the player.
                    Fighter ai = planeManager.CreateAIAcePlane(acePlayerInfo, new Vector3(Random.Range(0, 2) == 0 ? 35f : -35f, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    ai.Init(false);
                    ai.SetIntervalPreservation(true, _player);
                    ai.SetMoveTarget(Vector2.zero);
                    // Registered with the localized "DoubtPlane" text instead of the empty name
                    // the wave enemies get.
                    _playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, TextLanguage.GetText("DoubtPlane"), 0));
                    ai._boosterToSpeed = 100f;

                    _enemy = ai;
                    // The player's launcher stays off through the camera sequence; Direction
                    // re-enables both launchers together.
                    _player.EnableLauncher(false);

                    MessageBox.instance.PlayWarninigBox(2f);
                    // 20-second cap for Step2. It only starts counting once Direction sets Step2.
                    _duelTime = 20f;

                    _enemyNextKillCount = _playFighterManager.enemys.Count - 1;

                    StartCoroutine(Direction());
                    break;
                }
            //제한시간 살아남아라 실행
            case "Step3":
                {
                    // Subscribed here and removed in FinishArrange. Without the removal, the event
                    // would keep calling StepStart on this scenario.
                    EventFunction.EventPlayStartStep += StepStart;
                    _player._isPlayDataCalculator = true;
                    _playStepFunction = Step3;
                    _duelTime = 10f;
                    break;
                }
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        // This is checked before the step, so losing the player fails the mission in any phase,
        // including Step3's countdown.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else
            _playStepFunction();
    }

    //////////////////////////////////////////////////////////////////////////////
    //		설명         : Step1
    //------------------------------------------------------------------------------
    //		인계받는 값  : void
    //		리턴하는 값  : void 
    //////////////////////////////////////////////////////////////////////////////
    void Step1()
    {
        //다 잡았을때 
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Finishes the step without setting _successResult or calling SetResultScenario,
                // unlike the end of Step3.
                StepFinish(1f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false);
                enemy.EnableLauncher(true);
            }
        }
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
        // Close fixed shot of the ace from direction (0, 0.5, 1) at distance 4, looking back along
        // that direction.
        cam.SetFiexdCam(_enemy.thisTrans, targetToCamDir, 4f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(1f);

        // Stops the camera 40 units along world +z from where it is now and keeps the ace in view.
        cam.SetStopCam(cam._thisTrans.position + Vector3.forward * 40f, _enemy.thisTrans);
        yield return new WaitForSeconds(3f);
        //LUPIN의 비행기가 확대되어서 보임
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        _enemy.EnableLauncher(true);
        _player.EnableLauncher(true);

        _playStepFunction = Step2;

        // _isPlayDataCalculator is cleared for the ace here, and again when it fires its volley in
        // Step2.
        _enemy._isPlayDataCalculator = false;
    }

    void Step2()
    {
        // Once the ace's state reads MoveTargetFinish, it is replaced right away. The branch
        // therefore does not repeat next frame unless that state comes back.
        if (_enemy.state == FighterState.MoveTargetFinish)
        {
            _enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
            _player.state = FighterState.Control;

            // Fires an event volley whose bullet kind is passed as the name string of the
            // AroundPointMissile enum value.
            _enemy.FireEventMissile(BulletKind.AroundPointMissile.ToString(), 25, 0.1f, SkillType.Induction);

            _enemy._isPlayDataCalculator = false;
        }
        else if (_duelTime > 0f)
        {
            // _duelTime counts down only on frames where the volley branch is not taken.
            _duelTime -= Time.deltaTime;
        }
        else
        {
            _player._isPlayDataCalculator = false;
            // When the 20 seconds run out, Step2 ends with no delay and no result set.
            StepFinish(0f);
        }
    }

    void Step3()
    {
        // Starts from the 10 seconds set in the Step3 case.
        _duelTime -= Time.deltaTime;

        if (_duelTime <= 0f)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        // Reapplied every frame for as long as the countdown runs.
        _enemy._boostbutton = 1f;
    }

    void StepStart()
    {
        // Runs each time EventPlayStartStep fires while subscribed, clearing the ace's
        // _isPlayDataCalculator.
        _enemy._isPlayDataCalculator = false;
    }

    public override void FinishArrange()
    {
        // Removes the handler added in the Step3 case. Removing a handler that was never added
        // does nothing, so this also holds when Step3 was never reached.
        EventFunction.EventPlayStartStep -= StepStart;
    }
}
