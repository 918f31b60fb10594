/*
 * Runs a timed mission: four AI enemies must all be destroyed within 300 seconds, and both the
 * player and a separate special ship must stay alive. The "Step1" entry in NextPlayStep spawns the
 * fighters and starts the Direction cinematic. When Direction finishes, it installs Step1 as
 * _playStepFunction, and Update calls it each frame. Step1 counts down, releases held enemies one
 * at a time as others die, and hands off to DirectionSuccess or DirectionFail. Both of those clear
 * _playStepFunction before they report the result through SetResultScenario and StepFinish.
 * FinishArrange removes the special ship and hides the timer.
 */
using System.Collections;
using UnityEngine;
using DuelX;

public class Scenario35 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;    

    /// <summary>
    /// Kept out of the enemy list, so lifeEnemyCount ignores it and Update has to check its loss
    /// separately. FinishArrange destroys it if it still exists.
    /// </summary>
    Fighter _specialShip;    
    /// <summary>
    /// The live-enemy count Step1 waits for. It is kept one below the current count, so a single
    /// kill reaches it.
    /// </summary>
    int _enemyNextKillCount;
    public Scenario35() : base() { }
    
    public override void ScenarioStart() {
        _playFighterManager = PlayFighterManager.instance;
        StateBase.SwitchState(GameState.Play);
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
        PlayGUI.playGUI.ShowTimeUI (true);
        // Measured in seconds, since Step1 subtracts Time.deltaTime each frame, so 300 is five
        // minutes.
        _remainTime = 300f;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // Only the "Step1" entry does anything; any other dialogue value just closes the dialogue.
        string scenarioDialogue = _scenario[_scenarioIndex]._dialogue;
        switch (scenarioDialogue)
        {
            case "Step1":
                _player.SetMoveTarget(Vector2.zero);
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // Each random draw picks a sign, so the spawn lands on one of the four corners
                // (±CenterSquare.x, ±CenterSquare.y), at a z offset from the player given by
                // GetPlaneGapDistance. The three enemies below use the same pattern.
                Fighter targetPlaneEnemy = planeManager.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                targetPlaneEnemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                targetPlaneEnemy.Init(false);
                // Only this first enemy is aimed at the player without SetIntervalPreservation.
                // The other three are held with the player as reference until Step1 releases them.
                targetPlaneEnemy.SetTarget(_player);
                // Every enemy starts with its launcher off. Direction arms index 0, and Step1 arms
                // the rest one at a time.
                targetPlaneEnemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(targetPlaneEnemy, new FighterPlayInfo(targetPlaneEnemy, string.Empty));


                PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter airFightingPlaneEnemy = planeManager.CreateAIPlane(planeInfo1, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
                airFightingPlaneEnemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                airFightingPlaneEnemy.SetIntervalPreservation(true, _player);
                airFightingPlaneEnemy.Init(false);
                airFightingPlaneEnemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(airFightingPlaneEnemy, new FighterPlayInfo(airFightingPlaneEnemy, string.Empty));



                PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter targetPlaneEnemy2 = planeManager.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                targetPlaneEnemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                targetPlaneEnemy2.SetIntervalPreservation(true, _player);
                targetPlaneEnemy2.Init(false);
                targetPlaneEnemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy(targetPlaneEnemy2, new FighterPlayInfo(targetPlaneEnemy2, string.Empty));

                
                PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Fighter airFightingPlaneEnemy2 = planeManager.CreateAIPlane(planeInfo3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
                airFightingPlaneEnemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                airFightingPlaneEnemy2.SetIntervalPreservation(true, _player);
                airFightingPlaneEnemy2.Init(false);
                airFightingPlaneEnemy2.EnableLauncher(false);
                _playFighterManager.AddEnemy(airFightingPlaneEnemy2, new FighterPlayInfo(airFightingPlaneEnemy2, string.Empty));


                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                PlaneInfo transportPlaneInfo=new PlaneInfo(planeManager.GetPlaneInfo(126));
                // The ship is created at (0, 0) with a positive gap argument, while the enemies
                // use -1 and -2. It is never passed to AddEnemy.
                Fighter transportPlaneAI = planeManager.CreateAISpecialShip(transportPlaneInfo, new Vector3(0f,0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                transportPlaneAI.state = FighterState.Continue;
                transportPlaneAI.SetIntervalPreservation(true, _player);
                transportPlaneAI.Init(false);
                transportPlaneAI.EnableLauncher(false);
                _specialShip = transportPlaneAI;

                // The smoke prefab is parented to the ship so it moves with it, offset 0.8 along
                // local x and -3 along local z.
                GameObject particle = Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
                Transform tr = particle.transform;
                tr.parent = transportPlaneAI.thisTrans;
                tr.localPosition = new Vector3(0.8f, 0f, -3f);
                
                // If these four are the only live enemies, the count is 4 and the threshold
                // becomes 3, so Step1 reacts to the first kill.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Step1 is not installed yet, so Update does nothing, including its failure
                // checks, until Direction ends about 12 seconds later.
                StartCoroutine(Direction());
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null) return;
        // Because the ship is outside the enemy list, its destruction is caught only here. Unity's
        // overloaded == makes a destroyed Fighter compare equal to null.
        if (_playFighterManager.player == null || _specialShip==null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }
        _playStepFunction();
    }

    /// <summary>
    /// Plays an intro of about 12 seconds with the joystick off. The camera alternates between a
    /// fixed shot of the ship, 15 units away along (0, 0.5, 1), and a stopped camera that keeps
    /// tracking it. At the 6-second mark every enemy gets _boostbutton 1. At the end, the camera,
    /// control and launchers return to the player and to enemy 0.
    /// </summary>
    IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);


        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
        // LookRotation of the negated offset turns the camera back along that offset, toward the
        // ship.
        cam.SetFiexdCam(_specialShip.transform, targetToCamDir, 15f, Quaternion.LookRotation(-targetToCamDir));

        yield return new WaitForSeconds(2f);

        cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);

        yield return new WaitForSeconds(4f);
        
        cam.SetFiexdCam(_specialShip.transform, targetToCamDir, 15f, Quaternion.LookRotation(-targetToCamDir));

        var aiAll = _playFighterManager.enemys;
        for (int i = 0; i < aiAll.Count; i++)
        {
            aiAll[i]._boostbutton = 1f;
        }
        
        yield return new WaitForSeconds(3f);

        cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);

        yield return new WaitForSeconds(3f);
        
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        // Only index 0 is armed; the held enemies wait for kills in Step1.
        aiAll[0].EnableLauncher(true); ;
        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        Joystick.joystick.EnableJoystick(true);
        // Installing Step1 last is also what turns on Update's failure checks.
        _playStepFunction = Step1;
    }

    void Step1()
    {
        _remainTime -= Time.deltaTime;
        // Expiry is checked before kills in the same frame. DirectionFail clears
        // _playStepFunction, so Step1 does not run again.
        if (_remainTime <= 0f)
        {
            _remainTime = 0f;
            StartCoroutine(DirectionFail());
            return;
        }
        else
        {
            PlayGUI.playGUI.SetTimeLabel(_remainTime);
        }
        // Nothing happens until the live count drops to or below the threshold. Then the
        // threshold is set one below the live count and the next enemy at index 0 is released,
        // which assumes the list has already lost the dead fighter.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // The success cinematic starts once the last enemy dies.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // DirectionSuccess clears _playStepFunction at once, so this coroutine is started
                // only once.
                StartCoroutine(DirectionSuccess());
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Trace with four enemies: the threshold starts at 3. The first kill leaves 3, the
                // threshold becomes 2, and enemy[0] is freed from SetIntervalPreservation and
                // armed. At 0 the branch above runs instead.
                Fighter ai = _playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                ai.EnableLauncher(true);
            }
        }
    }

    public override void FinishArrange()
    {
        // The ship is not in the enemy list, so it is removed here. The null check covers a ship
        // that was already destroyed during play.
        if (_specialShip != null)
            Destroy(_specialShip.gameObject);
        PlayGUI.playGUI.ShowTimeUI(false);

    }


    /// <summary>
    /// Clearing _playStepFunction first stops both Step1 and Update's checks. Losing the player or
    /// ship during this 3-second sequence therefore no longer turns the result into a failure.
    /// </summary>
    IEnumerator DirectionSuccess()
    {
        _playStepFunction = null;
        Joystick.joystick.EnableJoystick(false);
        _player._isPlayDataCalculator = false;
        CamControl cam = CamControl.camControl;
        cam.SetTarget(_specialShip);
        yield return new WaitForSeconds(1f);
        cam.camMode = CamMode.FixedTarget;
        cam.SetFixedTargetMove(new Vector3(0f, 0.5f, 1f).normalized, 10f, 1f);
        yield return new WaitForSeconds(2f);
        _successResult = true;
        SetResultScenario();
        StepFinish(2f);
    }

    /// <summary>
    /// Runs when time runs out. The enemy at index lifeEnemyCount - 1 is turned on the special ship
    /// and fires a missile at it while the camera follows. Failure is reported about 9 seconds
    /// later.
    /// </summary>
    IEnumerator DirectionFail()
    {
        _playStepFunction = null;
        Joystick.joystick.EnableJoystick(false);
        // Releases the ship from the player-linked SetIntervalPreservation set in NextPlayStep.
        _specialShip.SetIntervalPreservation(false, null);
        _player.state = FighterState.NonControl;
        _player.EnableLauncher(false);
        // Picks the last live entry, assuming dead fighters have left the enemys list.
        Fighter ai = _playFighterManager.enemys[_playFighterManager.lifeEnemyCount -1];
        CamControl cam = CamControl.camControl;
        cam.SetTarget(ai);
        ai.EnableLauncher(true);
        ai.SetTarget(_specialShip);
        ai.FireEventMissile(BulletKind.RocketMissile.ToString(), 20, 0.5f, SkillType.StraightLine);
        // The enemy boosts only when the ship leads it by more than 15 units along z.
        if (_specialShip.thisTrans.position.z - ai.thisTrans.position.z > 15f)
        {
            ai._boostbutton = 1f;
        }
        yield return new WaitForSeconds(3f);
        cam.camMode = CamMode.FixedTarget;
        Vector3 targetToCamDir = new Vector3(-0.6f, 0.9f, 1f).normalized;
        cam.SetFixedTargetMove(targetToCamDir, 35f, 1f);
        yield return new WaitForSeconds(2f);
        targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 20f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(1f);
        _specialShip._isPlayDataCalculator = true;
        yield return new WaitForSeconds(3f);
        _successResult = false;
        SetResultScenario();
        StepFinish(1f);
    }

}
