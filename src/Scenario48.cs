/*
 * Runs a single-stage escort mission. Three guard planes and a special ship built from plane entry
 * 129 are spawned at random corners of Content.CenterSquare. The Direction coroutine then shows
 * the ship before the fight starts. At its end, Direction arms the player and whichever enemy is
 * at index 0, then installs Step1, which releases one more enemy after each kill and wins the
 * mission once none are left. Update stays idle until Step1 is installed, fails the mission if the
 * player is gone, and otherwise calls the step each frame. NextPlayStep seeds _enemyNextKillCount
 * and Step1 lowers it.
 */
using System.Collections;
using System.Collections.Generic;
using DuelX;
using UnityEngine;

public class Scenario48 : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;
	/// <summary>
	/// Live-enemy threshold for Step1, seeded to one below the full count of four after every
	/// spawn.
	/// </summary>
	int _enemyNextKillCount;

	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        PlaneManager planeManager = PlaneManager.instance;
        DialogueInfo _dialogueInfo = _scenario[_scenarioIndex];
        switch (_dialogueInfo._dialogue)
        {
            case "Step1":
            {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    // Each escort takes a random x and y sign from CenterSquare and a z offset
                    // from the player; only the gap argument differs between them.
                    PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter firstBack = planeManager.CreateAIPlane(planeInfo1,
                    new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true, null);
                    firstBack.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    firstBack.Init(false);
                    firstBack.SetTarget(_player);
                    // All three escorts start disarmed; Direction arms only index 0, and the rest
                    // wait for Step1.
                    firstBack.EnableLauncher(false);
                    // Adding an int to the localized text appends the digit, so the escorts are
                    // numbered 1, 2 and 3.
                    _playFighterManager.AddEnemy(firstBack, new FighterPlayInfo(firstBack, TextLanguage.GetText("GuardingPlane") + 1, 0));

                    PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter firstFront = planeManager.CreateAIPlane(planeInfo2,
                                                                new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                                                                true, null);
                    firstFront.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    firstFront.SetIntervalPreservation(true, _player);
                    firstFront.Init(false);
                    firstFront.SetTarget(_player);
                    firstFront.EnableLauncher(false);
                    _playFighterManager.AddEnemy(firstFront, new FighterPlayInfo(firstFront, TextLanguage.GetText("GuardingPlane") + 2, 0));

                    PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    Fighter firstFront3 = planeManager.CreateAIPlane(planeInfo3,
                                                                new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                                                                true, null);
                    firstFront3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    firstFront3.SetIntervalPreservation(true, _player);
                    firstFront3.Init(false);
                    firstFront3.SetTarget(_player);
                    firstFront3.EnableLauncher(false);
                    _playFighterManager.AddEnemy(firstFront3, new FighterPlayInfo(firstFront3, TextLanguage.GetText("GuardingPlane") + 3, 0));
                    // Called before the special ship is added, so the ship is not among the
                    // manager's enemies at that point.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                    
                    // The ship uses fixed plane entry 129 rather than GetPlaneKind and is placed
                    // with gap argument 2 instead of 1 or -1.
                    PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(129));
                    AIFighter enemyAI = planeManager.CreateAISpecialShip(planeInfo4,
                                                                new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                 _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                                                                true, null);
                    // Unlike the escorts, the ship's state is fixed to NonControl instead of being
                    // chosen by the mission level, and it is armed at once while keeping its
                    // interval to the player.
                    enemyAI.state = FighterState.NonControl;
                    enemyAI.Init(false);
                    enemyAI.EnableLauncher(true);
                    enemyAI.SetIntervalPreservation(true, _player);
                    enemyAI.SetTarget(_player);
                    _playFighterManager.AddEnemy(enemyAI, new FighterPlayInfo(enemyAI, string.Empty, 0));
                    Fighter specialShip = enemyAI;
                    // Play data calculation stays off for the ship here; Step1 turns it on for
                    // whichever enemy is last alive.
                    enemyAI._isPlayDataCalculator = false;

                    // Four enemies alive gives 3.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    // The player stays disarmed until Direction finishes.
                    _player.EnableLauncher(false);

                    StartCoroutine(Direction(specialShip));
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
    IEnumerator Direction(Fighter specialShip)
    {
        Joystick.joystick.EnableJoystick(false);
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(1, 0.3f, 1).normalized;
        // The camera is fixed 25 units from the ship along the normalized (1, 0.3, 1) direction,
        // with an added fixed-target move, for 2 seconds; it then stops and tracks the ship for 4
        // more.
        cam.SetFiexdCam(specialShip.thisTrans, targetToCamDir, 25, Quaternion.LookRotation(-targetToCamDir));
        cam.SetFixedTargetMove(new Vector3(0, 0.5f, 1).normalized, 40, 1f);
        yield return new WaitForSeconds(2);
        cam.SetStopCam(cam._thisTrans.position, specialShip.thisTrans);
        yield return new WaitForSeconds(4);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        // Arms whatever sits at index 0; the other escorts stay disarmed until Step1 reaches them.
        Fighter enemyAI = _playFighterManager.enemys[0];
        enemyAI.EnableLauncher(true);
        _player.EnableLauncher(true);
        Joystick.joystick.EnableJoystick(true);
        _playStepFunction = Step1;
    }

    /// <summary>
    /// Worked through with four alive and a threshold of 3: a kill leaves 3, the threshold becomes
    /// 2 and enemys[0] is released and armed; the next leaves 2, threshold 1, with the same
    /// release; the next leaves 1, threshold 0, and the last enemy gets play data calculation and
    /// _breakbutton = 1 instead of its launcher; the final kill reaches 0 and wins.
    /// </summary>
    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                // A threshold of 0 means exactly one enemy is still alive.
                if (_enemyNextKillCount > 0)
                {
                    enemy.EnableLauncher(true);
                }
                else
                {
                    enemy._isPlayDataCalculator = true;
                    enemy._breakbutton = 1;
                }
            }
        }
    }
}
