/*
 * Runs a mission with four AI enemies spawned at random corners of CenterSquare. It is won when
 * all four are destroyed and lost when the player is. The "Step1" entry of NextPlayStep spawns
 * them and starts Direction, a 4-second camera shot of the player, after which Step1 becomes
 * _playStepFunction. Each step method waits for one exact live count (3, 2, 1, then 0). It then
 * swaps _playStepFunction to the next step and releases and arms enemy 0, until Step1_Next3
 * reports success. Update calls whichever step is installed and reports failure once the player is
 * gone.
 */
using System.Collections;
using UnityEngine;
using DuelX;

public class Scenario36 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;

    public Scenario36() : base() { }

    public override void ScenarioStart()
    {
        _playFighterManager = PlayFighterManager.instance;
        StateBase.SwitchState(GameState.Play);
        _player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // Only "Step1" acts; other entries just close the dialogue.
        string scenarioDialogue = _scenario[_scenarioIndex]._dialogue;
        switch (scenarioDialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;                   
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));

                Fighter airFightingPlaneEnemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                airFightingPlaneEnemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                airFightingPlaneEnemy.Init(false);
                airFightingPlaneEnemy.EnableLauncher(false);
                // This first enemy is the only one aimed at the player and not held by
                // SetIntervalPreservation. Direction arms it when the intro ends.
                airFightingPlaneEnemy.SetTarget(_player);
                // Display names are the localized PatrolPlane text, numbered 1 to 4 in spawn
                // order.
                _playFighterManager.AddEnemy(airFightingPlaneEnemy, new FighterPlayInfo(airFightingPlaneEnemy, string.Format("NGC {0}1", TextLanguage.GetText("PatrolPlane"))));

                PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter patrolFighter1 = planeManager.CreateAIPlane(planeInfo1, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                patrolFighter1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                patrolFighter1.SetIntervalPreservation(true, _player);
                patrolFighter1.Init(false);
                patrolFighter1.EnableLauncher(false);
                _playFighterManager.AddEnemy(patrolFighter1, new FighterPlayInfo(patrolFighter1, string.Format("NGC {0}2", TextLanguage.GetText("PatrolPlane"))));

                PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter patrolFighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                patrolFighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                patrolFighter2.SetIntervalPreservation(true, _player);
                patrolFighter2.Init(false);
                patrolFighter2.EnableLauncher(false);
                _playFighterManager.AddEnemy(patrolFighter2, new FighterPlayInfo(patrolFighter2, string.Format("NGC {0}3", TextLanguage.GetText("PatrolPlane"))));

                PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter patrolFighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                patrolFighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                patrolFighter3.SetIntervalPreservation(true, _player);
                patrolFighter3.Init(false);
                patrolFighter3.EnableLauncher(false);
                _playFighterManager.AddEnemy(patrolFighter3, new FighterPlayInfo(patrolFighter3, string.Format("NGC {0}4", TextLanguage.GetText("PatrolPlane"))));

                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                // _playStepFunction stays null until Direction finishes, so nothing is polled
                // during the intro.
                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null) return;

        // Only the player's loss fails this scenario; no special ship is tracked.
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Parks the camera 7 units up and 100 along z from the player, pointed at the player, for
        // the 4-second wait.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(0f, 7f, 100f), _player.thisTrans);

        yield return new WaitForSeconds(4f);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        // Only enemy 0 fires at first. The three held enemies are armed one per kill by the step
        // chain.
        _playFighterManager.enemys[0].EnableLauncher(true);
        _player.EnableLauncher(true);
        _playStepFunction = Step1;
    }

    void Step1()
    {
        // Each step fires on one specific count. With the four spawned enemies, the first kill
        // drops the count to 3, and enemy[0] is released. If dead fighters leave the list,
        // enemy[0] is now the next survivor. Step1_Next1 then takes over.
        if (_playFighterManager.lifeEnemyCount == 3)
        {
            _playStepFunction = Step1_Next1;
            Fighter ai2 = _playFighterManager.enemys[0];
            ai2.SetIntervalPreservation(false, null);
            ai2.EnableLauncher(true);
        }
    }
    void Step1_Next1()
    {
        if (_playFighterManager.lifeEnemyCount == 2)
        {
            // Swapping the delegate before acting makes this block run once for this count.
            _playStepFunction = Step1_Next2;
            Fighter ai2 = _playFighterManager.enemys[0];
            ai2.SetIntervalPreservation(false, null); ;
            ai2.EnableLauncher(true);
        }
    }

    void Step1_Next2()
    {
        if (_playFighterManager.lifeEnemyCount == 1)
        {
            // With one enemy left, that last one is released and armed.
            _playStepFunction = Step1_Next3;
            Fighter ai2 = _playFighterManager.enemys[0];
            ai2.SetIntervalPreservation(false, null); ;
            ai2.EnableLauncher(true);
        }
    }

    void Step1_Next3()
    {
        // Success is reported directly, with no closing cinematic.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f);
        }
    }
}
