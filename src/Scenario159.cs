/*
 * Runs an elimination mission followed by an ace encounter. When the Step1 dialogue entry arrives,
 * four enemies spawn, and only the first has its launcher on. Step1 releases the next listed enemy
 * after each kill, tracked through _enemyNextKillCount. Once none remain, Step1 clears
 * _playStepFunction, spawns an ace fighter and starts the Direction coroutine, which takes the
 * joystick away and shows the ace through three timed camera shots. Direction then restores
 * control and sets Step2, which reports success when no enemy is left. Update fails the mission if
 * the player fighter is gone, but only while a step is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario159 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Threshold live count. When lifeEnemyCount falls to or below it, Step1 releases the next held
    /// enemy and resets the threshold to one below the new count.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario159()
    {
    }

    public override void ScenarioStart()
    {
        //현재 게임의 상태 Start로 변경 
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        //말풍선 종료 
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo msg = _scenario[_scenarioIndex];

        switch (msg._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                fighter.state = FighterState.Control;
                fighter.Init(false);
                fighter.EnableLauncher(true);
                _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
                PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                fighter2.state = FighterState.Control;
                fighter2.SetIntervalPreservation(true, _player);
                fighter2.Init(false);
                fighter2.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
                PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter fighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                fighter3.state = FighterState.Control;
                fighter3.SetIntervalPreservation(true, _player);
                fighter3.Init(false);
                fighter3.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
                PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // The fourth enemy is placed with gap 3; the other three use 1, 2 and 2.
                Fighter fighter4 = planeManager.CreateAIPlane(planeInfo4, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
                fighter4.state = FighterState.Control;
                fighter4.SetIntervalPreservation(true, _player);
                fighter4.Init(false);
                fighter4.EnableLauncher(false);
                _playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));

                SetLevelOfDifficultyEnemys(_playFighterManager, false);
                // With four alive the threshold starts at 3.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                _player.EnableLauncher(true);
                _playStepFunction = Step1;
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        // Because Update returns early on a null step, this loss check is skipped while Direction
        // runs.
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
                // Clearing the step first stops Update from calling Step1 again while the ace is
                // introduced. Direction sets the next step when it finishes.
                _playStepFunction = null;

                PlaneManager planeManager = PlaneManager.instance;
                ActorPlayerInfo acePlayerInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(7));
                PlaneInfo planeInfo = new PlaneInfo(acePlayerInfo.planeInfo);
                // GetPlaneGapDistance is passed -1 here, while the wave enemies use positive
                // values.
                Fighter ai = planeManager.CreateAIAcePlane(acePlayerInfo, new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                ai.state = FighterState.Control;
                ai.Init(false);
                // The ace spawns with its launcher off; Direction turns it on after the camera
                // sequence.
                ai.EnableLauncher(false);
                _playFighterManager.AddEnemy(ai, acePlayerInfo);

                StartCoroutine(Direction());
            }
            else
            {
                // Example: four spawned gives a threshold of 3. The first kill makes 3 <= 3, the
                // threshold becomes 2, and enemys[0] is released.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false);
                enemy.EnableLauncher(true);
            }
        }
    }

    IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);
        CamControl cam = CamControl.camControl;
        // This relies on enemys[0] being the ace added in Step1, the only enemy registered after
        // the wave was cleared.
        Fighter ai = _playFighterManager.enemys[0];
        Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
        // The camera is fixed on the ace from direction (0, 0.3, 1) at distance 10, rotated to
        // look back along that direction toward the ace.
        cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));

        //감독이 붉은 용병을 확대 해줌 (1초)
        yield return new WaitForSeconds(1f);
        // Sets the ace's boost input while the camera is still fixed on it.
        ai._boostbutton = 1f;   //Boost!!
        //붉은 용병이 출력됨 (3초)
        yield return new WaitForSeconds(3f);

        // The camera stops at its current position and keeps the ace in view for three more
        // seconds.
        cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
        yield return new WaitForSeconds(3f);
        //LUPIN의 비행기가 확대되어서 보임
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        // Control comes back only after about seven seconds of shots (1 + 3 + 3), and the ace
        // starts firing only at this point.
        ai.EnableLauncher(true);
        ai._isPlayDataCalculator = true;
        Joystick.joystick.EnableJoystick(true);

        // Restoring a step lets Update resume both the loss check and the success check.
        _playStepFunction = Step2;
    }

    void Step2()
    {
        // No enemy except the ace is expected to be alive here, so an empty field means the ace
        // was destroyed.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
    }
}
