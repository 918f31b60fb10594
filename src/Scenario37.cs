/*
 * Runs a mission with four guard fighters and a special ship, all registered as enemies. It is won
 * when the live count reaches zero and lost when the player is gone. The "Step1" entry of
 * NextPlayStep spawns the guards with sideways move targets, adds the ship last, and starts
 * Direction. Direction is a 10-second camera sequence on the last enemy-list entry. It then sets
 * every enemy's state and target, holds all but index 0 with SetIntervalPreservation, and installs
 * Step1, which Update calls each frame. Step1 frees enemy 0 each time one more enemy dies.
 */
using System.Collections;
using UnityEngine;
using DuelX;

public class Scenario37 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;
    
    /// <summary>
    /// A threshold kept one below the live count; Step1 acts when the count falls to it.
    /// </summary>
    int _enemyNextKillCount;

	public Scenario37() : base() { }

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
        string scenarioDialogue = _scenario[_scenarioIndex]._dialogue;
        switch (scenarioDialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));

                Fighter monitoringFighter1 = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                // Guards get move targets of x = -4 or +4 in alternation, since Vector2.right *
                // -4f is (-4, 0). Their state is set later, in Direction.
                monitoringFighter1.SetMoveTarget(Vector2.right * -4f);
                monitoringFighter1.Init(false);
                monitoringFighter1.EnableLauncher(false);
                _playFighterManager.AddEnemy(monitoringFighter1, new FighterPlayInfo(monitoringFighter1, string.Format("{0}1", TextLanguage.GetText("GuardingPlane"))));
                
                PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter monitoringFighter2 = planeManager.CreateAIPlane(planeInfo1, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                monitoringFighter2.SetMoveTarget(Vector2.right * 4f);
                monitoringFighter2.Init(false);
                monitoringFighter2.EnableLauncher(false);
                _playFighterManager.AddEnemy(monitoringFighter2, new FighterPlayInfo(monitoringFighter2, string.Format("{0}2", TextLanguage.GetText("GuardingPlane"))));

                PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter monitoringFighter3 = planeManager.CreateAIPlane(planeInfo2, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(4)));
                monitoringFighter3.SetMoveTarget(Vector2.right * -4f);
                monitoringFighter3.Init(false);
                monitoringFighter3.EnableLauncher(false);
                _playFighterManager.AddEnemy(monitoringFighter3, new FighterPlayInfo(monitoringFighter3, string.Format("{0}3", TextLanguage.GetText("GuardingPlane"))));

                PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter monitoringFighter4 = planeManager.CreateAIPlane(planeInfo3, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(4)));
                monitoringFighter4.SetMoveTarget(Vector2.right * 4f);
                monitoringFighter4.Init(false);
                monitoringFighter4.EnableLauncher(false);
                _playFighterManager.AddEnemy(monitoringFighter4, new FighterPlayInfo(monitoringFighter4, string.Format("{0}4", TextLanguage.GetText("GuardingPlane"))));

                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                       
                // The special ship is built differently from the guards. It comes from
                // CreateAISpecialShip, has its move target at the origin, and has
                // _isPlayDataCalculator switched off.
                PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(127));
                Fighter spyingAio = planeManager.CreateAISpecialShip(planeInfo4, new Vector3((UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (UnityEngine.Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
                spyingAio.SetMoveTarget(Vector2.zero);
                spyingAio.Init(false);
                spyingAio.EnableLauncher(false);
                spyingAio._isPlayDataCalculator = false;
                // Added as an enemy, so it counts toward lifeEnemyCount and must also be destroyed
                // for success.
                _playFighterManager.AddEnemy(spyingAio, new FighterPlayInfo(spyingAio, string.Empty));

                // If these five are the only live enemies, the threshold becomes 4.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount-1;
                
                // The player cannot fire during the intro; Direction turns the launcher back on at
                // its end.
                _player.EnableLauncher(false);
                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null) return;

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
        var enemys= _playFighterManager.enemys;
        Vector3 targetToCamDir = new Vector3(1f, 0.5f, -1f).normalized;
        // The last list entry is the ship if AddEnemy appends, because the ship was added last.
        cam.SetFiexdCam(enemys[enemys.Count-1].thisTrans, targetToCamDir, 25f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(2f);

        cam.SetFixedTargetMove(new Vector3(1f, 0.5f, 1f).normalized, 10f, 1f);

        yield return new WaitForSeconds(2f);

        cam.SetFixedTargetMove(new Vector3(0f, 0.2f, 1f).normalized, 40f, 1f);

        yield return new WaitForSeconds(3f);
        // For three seconds the player flies on boost without control while the camera stops and
        // tracks that entry.
        _player.state = FighterState.NonControl;
        _player._boostbutton = 1f;
        cam.SetStopCam(cam._thisTrans.position, enemys[enemys.Count - 1].thisTrans);

        yield return new WaitForSeconds(3f);
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        enemys[0].EnableLauncher(true);
        for (int i = 0; i < enemys.Count; i++)
        {
            // Every entry, the ship included, gets the mission-level state and the player as
            // target. All but index 0 are also held by SetIntervalPreservation.
            enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
            if (i > 0)
            {
                enemys[i].SetIntervalPreservation(true, _player);
            }
            enemys[i].SetTarget(_player);
        }
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        _playStepFunction = Step1;
    }

    void Step1()
    {
        // Trace with five enemies: the threshold starts at 4. The first kill leaves 4, the
        // threshold becomes 3, and enemy[0] is released and armed. At one left, the threshold
        // becomes 0. At 0 the mission succeeds.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                // The threshold is 0 only when one enemy remains, so that last one is released
                // from SetIntervalPreservation but its launcher is not turned on here.
                if (_enemyNextKillCount > 0)
                {
                    ai.EnableLauncher(true);
                }
            }
        }
    }
}
