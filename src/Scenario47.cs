/*
 * Drives a two-stage dogfight mission, choosing each stage by the dialogue key at the current
 * scenario index. The "Step1" key spawns two AI fighters at random corners of
 * Content.CenterSquare, one armed and one disarmed and holding an interval, then installs Step1.
 * Step1 arms the enemy at index 0 after a kill and ends the stage with StepFinish(1). The "Step2"
 * key spawns an ace, disarms the player and runs the Direction camera coroutine, which re-arms
 * both sides and installs Step2. Update does nothing until a step function is set, fails the
 * mission if the player is gone, and otherwise calls the current step each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DuelX;

public class Scenario47 : Scenario
{
	/// <summary>
	/// Cached in ScenarioStart and read by NextPlayStep and Update, so ScenarioStart must run
	/// before any stage is started.
	/// </summary>
	PlayFighterManager _playFighterManager;
	Fighter _player;
	/// <summary>
	/// Live-enemy count at which Step1 next reacts; it is kept one below the count seen at the last
	/// reaction.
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

        DialogueInfo _dialogueInfo = _scenario[_scenarioIndex];
        switch(_dialogueInfo._dialogue)
        {
            case "Step1":
            {
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // Random.Range(0,2) on integers yields 0 or 1, so x and y each take the positive
                // or negative CenterSquare value with even odds, giving one of four corners; z is
                // the player's z plus the gap for argument 1.
                Fighter firstBack = planeManager.CreateAIPlane(planeInfo,
                new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                true, null);
                // The mission-level system picks one of these three states; every enemy in this
                // file uses the same call.
                firstBack.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                firstBack.Init(false);
                firstBack.EnableLauncher(true);
                firstBack.SetTarget(_player);
                _playFighterManager.AddEnemy(firstBack, new FighterPlayInfo(firstBack, string.Empty, 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // Uses the opposite gap argument and stays disarmed, holding its interval to the
                // player until Step1 releases it.
                Fighter firstFront = planeManager.CreateAIPlane(planeInfo,
                                                                new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                                                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                                                                true, null);
                firstFront.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                firstFront.SetIntervalPreservation(true, _player);
                firstFront.Init(false);
                firstFront.EnableLauncher(false);
                _playFighterManager.AddEnemy(firstFront, new FighterPlayInfo(firstFront, string.Empty, 0));

                // Called after both AddEnemy calls, so both planes are in the manager when it
                // runs.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                // With two enemies alive this gives 1: the first kill drops the count to 1 and
                // takes Step1's release branch, and the second drops it to 0 and ends the stage.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);
                _playStepFunction = Step1;
            }
            break;
            case "Step2":
            {
                PlaneManager planeManager = PlaneManager.instance;
                // Actor entry 12 supplies the ace, and the same info object is passed to AddEnemy
                // in place of a FighterPlayInfo.
                ActorPlayerInfo info = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(12));
                Fighter ace = planeManager.CreateAIAcePlane(info,
                new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                true, null);
                ace.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                ace.Init(false);
                ace.EnableLauncher(false);
                _playFighterManager.AddEnemy(ace, info);

                // Both sides stay disarmed while the camera presents the ace; Direction re-arms
                // them.
                _player.EnableLauncher(false);
                // Step2 is installed only at the end of this coroutine, so the win check cannot
                // run before the ace is armed.
                StartCoroutine(Direction());
            }
            break;
        }
    }
    // Update is called once per frame
    void Update ()
    {
        // Nothing runs until NextPlayStep or Direction installs a step function.
        if (_playStepFunction == null)
            return;

        // Checked before the step, so a lost player fails the mission even in a frame where the
        // last enemy also dies.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
	}
    /// <summary>
    /// Each time the live count reaches the target, the next surviving enemy is freed to attack and
    /// the target is set one below the live count; at zero the wave ends with StepFinish(1) and no
    /// result.
    /// </summary>
    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                StepFinish(1);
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
    IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);
        // Player data calculation is paused for the cutscene and restored at the end, together
        // with the joystick.
        _player._isPlayDataCalculator = false;
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(1, 0.5f, 1).normalized;
        // Index 0 is taken to be the ace, which relies on no Step1 enemy still occupying that
        // slot.
        Fighter ai = _playFighterManager.enemys[0];
        // The camera sits 10 units from the ace along the normalized (1, 0.5, 1) direction,
        // looking back at it, for 2 seconds, then holds position while tracking it for 2 more.
        cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(2);
        cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
        yield return new WaitForSeconds(2);
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        _player.EnableLauncher(true);
        ai.EnableLauncher(true);
        ai.SetTarget(_player);
        _playStepFunction = Step2;
        _player._isPlayDataCalculator = true;
        Joystick.joystick.EnableJoystick(true);
    }
    /// <summary>
    /// Wins the mission once no enemy is alive; a lost player is handled in Update.
    /// </summary>
    void Step2()
    {
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2);
        }
    }
}
