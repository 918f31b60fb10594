/*
 * Runs a two-stage mission under a shared 180-second limit shown in the time UI. The "Step1" key
 * spawns two rival planes at random corners of Content.CenterSquare and installs Step1, which
 * releases the enemy at index 0 after a kill and ends the stage with StepFinish(0) when both are
 * down. The "Step2" key spawns one more plane with empty skills, stores it in _target and runs
 * Direction. Direction briefly shows that plane on camera, arms both sides and installs Step2.
 * Both steps count the same _remainTime down each frame, and running out fails the mission;
 * FinishArrange hides the timer.
 */
using System.Collections;
using System.Collections.Generic;
using DuelX;
using UnityEngine;

public class Scenario5 : Scenario {
	PlayFighterManager _playFighterManager;
	/// <summary>
	/// Set only when the Step2 plane is spawned; Step2 wins once it compares equal to null.
	/// </summary>
	Fighter _target;
	Fighter _player;
	int _enemyNextKillCount;
	public Scenario5 ()
	{
	}

    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        StateBase.SwitchState(GameState.Play);
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        PlayGUI.playGUI.ShowTimeUI(true);
        // One budget for both stages: nothing resets it when Step2 begins, so Step2 gets whatever
        // time Step1 left.
        _remainTime = 180;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo _dialogueInfo = _scenario[_scenarioIndex];
        switch (_dialogueInfo._dialogue)
        {
            case "Step1":
            {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    // Called before either rival is added, so it runs on whatever enemies the
                    // manager holds at that moment, not on these two.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    PlaneManager planeManager = PlaneManager.instance;
                    PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter firstBack = planeManager.CreateAIPlane(planeInfo,
                    new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true, null);
                    // Rivals pass HitToMove as the first state option instead of ContinueAttack.
                    firstBack.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                    firstBack.Init(false);
                    // The back rival is armed from the start but, like the front one, still keeps
                    // its interval to the player.
                    firstBack.EnableLauncher(true);
                    firstBack.SetIntervalPreservation(true, _player);
                    _playFighterManager.AddEnemy(firstBack, new FighterPlayInfo(firstBack, TextLanguage.GetText("RivalPlane") + 1, 0));

                    planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter firstFront = planeManager.CreateAIPlane(planeInfo,
                    new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                    true, null);
                    firstFront.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                    firstFront.SetIntervalPreservation(true, _player);
                    firstFront.Init(false);
                    firstFront.EnableLauncher(false);
                    _playFighterManager.AddEnemy(firstFront, new FighterPlayInfo(firstFront, TextLanguage.GetText("RivalPlane") + 2, 0));

                    // Two alive gives 1, so the first kill releases the remaining rival.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    _player.EnableLauncher(true);
                    _playStepFunction = Step1;
                }
                break;
            case "Step2":
            {
                _player.state = FighterState.Control;
                int playerLevel = _playFighterManager.playerPlayInfo._playerLevel;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // All four skill slots are emptied on the copied plane info before the plane is
                // built.
                planeInfo.SetSkillKinds(new List<SkillKind>() { SkillKind.Empty, SkillKind.Empty, SkillKind.Empty, SkillKind.Empty });
                Fighter enemy = planeManager.CreateAIPlane(planeInfo,
                new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                    true, null);
                enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                _target = enemy;
                enemy.Init(false);
                enemy.EnableLauncher(false);
                enemy._boostbutton = 1;
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, "CAL", 0));

                _player.EnableLauncher(false);
                StartCoroutine(Direction());
            }
            break;
        }
    }
    // Update is called once per frame
    void Update ()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
	}

    void Step1()
    {
        // The clamp keeps the label from going negative: 0.01 left with a 0.02 frame becomes
        // -0.01, is clamped to 0 and takes the fail branch in that same frame.
        _remainTime -= Time.deltaTime;
        if (_remainTime < 0)
            _remainTime = 0;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // The time check comes first, so a kill in the frame the timer reaches zero still fails
        // the mission.
        if (_remainTime > 0)
        {
            if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
            {
                if (_playFighterManager.lifeEnemyCount == 0)
                {
                    // No result is recorded here; the stage ends while _remainTime keeps its
                    // current value.
                    StepFinish(0);
                }
                else
                {
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    Fighter enemy = _playFighterManager.enemys[0];
                    enemy.SetIntervalPreservation(false, null);
                    enemy.EnableLauncher(true);
                }
            }
        }
        else
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
        }
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Index 0 is taken to be the Step2 plane, which relies on both rivals having left that
        // slot.
        Fighter enemy = _playFighterManager.enemys[0];

        Vector3 targetToCamDir = new Vector3(1, 0.5f, 1).normalized;
        // The camera is fixed 6 units from the enemy along the normalized (1, 0.5, 1) direction,
        // looking back at it, for 1 second, then stops and tracks it for 1 more.
        cam.SetFiexdCam(enemy.thisTrans, targetToCamDir, 6, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(1);
        cam.SetStopCam(cam._thisTrans.position, enemy.thisTrans);
        yield return new WaitForSeconds(1);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        enemy.EnableLauncher(true);
        // The interval hold is applied only now, after the camera sequence.
        enemy.SetIntervalPreservation(true, _player);
        _player.EnableLauncher(true);
        _playStepFunction = Step2;
    }

    void Step2()
    {
        _remainTime -= Time.deltaTime;
        if (_remainTime < 0)
            _remainTime = 0;

        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if (_remainTime > 0)
        {
            // The win is detected through _target rather than lifeEnemyCount.
            if (_target == null)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
        }
        else
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }
    }

    /// <summary>
    /// Hides the timer UI that ScenarioStart showed.
    /// </summary>
    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
    }
}
