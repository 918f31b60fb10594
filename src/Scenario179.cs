/*
 * Runs a two-wave dogfight in which only the lead enemy fires while the others hold back until a
 * kill releases one. ScenarioStart switches to play and caches the fighter manager and player.
 * NextPlayStep spawns four AI planes on the "Step1" entry and installs Step1 as the polled step.
 * Update checks for a lost player before each step call. Step1 releases one held plane per kill,
 * and when the first wave is gone it spawns three more planes and hands over to Step2, which
 * releases the rest and reports success at zero.
 */
using UnityEngine;

public class Scenario179 : Scenario {
    PlayFighterManager _playFighterManager;
    DuelX.Fighter      _player;
    /// <summary>
    /// Living-enemy count at or below which the current step reacts. It is kept one below the count
    /// seen after each change, so with four planes alive it is 3.
    /// </summary>
    int                _enemyNextKillCount;

    public override void ScenarioStart(){
        // The fields are filled here, and NextPlayStep and the steps use _player and
        // _playFighterManager without null checks, so this must run before them.
        DuelX.StateBase                      .SwitchState(GameState.Play);
        _playFighterManager  = PlayFighterManager.instance;
        _player              = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep(){
        DialogueGUI.instance.CloseDialogue();

        // Only the "Step1" entry has work here; any other dialogue key just closes the dialogue.
        switch(_scenario[_scenarioIndex]._dialogue){
        case "Step1":
            DuelX.CamControl.camControl.camMode      = CamMode.Normal;
            _player.state = FighterState.Control;

            PlaneManager planeManager = PlaneManager.instance;

            /*** スタート地点からほぼ等間隔に配置 start ***/
            var planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            // Random.Range with int bounds excludes the upper bound, so each test yields 0 or 1.
            // That picks x and y independently from plus or minus CenterSquare.x and .y, placing
            // the plane at one of four corners, with z offset from the player by the gap distance
            // for slot 1.
            var plane1= planeManager.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
            // The first plane is the only one able to fire from the start; it gets no interval
            // preservation.
            plane1.state = FighterState.Control;
            plane1.Init(false);
            plane1.EnableLauncher(true);
            _playFighterManager.AddEnemy(plane1,new FighterPlayInfo(plane1,string.Empty,0));

            var planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            var plane2= planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
            plane2.state = FighterState.Control;
            // Planes 2 to 4 keep an interval to the player and have their launchers off until
            // Step1 releases them one at a time.
            plane2.SetIntervalPreservation(true, _player);
            plane2.Init(false);
            plane2.EnableLauncher(false);
            _playFighterManager.AddEnemy(plane2,new FighterPlayInfo(plane2,string.Empty,0));

            var planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            var plane3= planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
            plane3.state = FighterState.Control;
            plane3.SetIntervalPreservation(true, _player);
            plane3.Init(false);
            plane3.EnableLauncher(false);
            _playFighterManager.AddEnemy(plane3,new FighterPlayInfo(plane3,string.Empty,0));

            var planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            // Plane 4 uses gap slot 3, while planes 2 and 3 share slot 2 and differ only in their
            // random corner.
            var plane4= planeManager.CreateAIPlane(planeInfo4, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
            plane4.state = FighterState.Control;
            plane4.SetIntervalPreservation(true, _player);
            plane4.Init(false);
            plane4.EnableLauncher(false);
            _playFighterManager.AddEnemy(plane4,new FighterPlayInfo(plane4,string.Empty,0));

            /*** スタート地点からほぼ等間隔に配置 end ***/

            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            
            // This is taken after all four planes are registered, so the target is 4 - 1 = 3 and
            // the first kill triggers Step1.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            _player.EnableLauncher(true);

            
            // Update returns early while the step function is null, so polling begins only once
            // the wave exists.
            _playStepFunction    = new EventCall(Step1);
        break;

        }
    }

    void Update () {
        if(_playStepFunction == null) return;

        // The player check runs before the step, so a lost player ends the run as a failure even
        // in a call where a step would report success.
        if(_playFighterManager.player == null){
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    /// <summary>
    /// Worked trace: the target is 3. A kill leaves 3 alive, 3 &lt;= 3 and the count is not zero,
    /// so the target becomes 2 and enemys[0] is released. Repeating down to 1 alive sets the target
    /// to 0, and the last kill gives 0 &lt;= 0 and takes the zero branch.
    /// </summary>
    void Step1(){
        // This fires once the count is at or below the target, so it still matches when more than
        // one enemy dies between frames.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
            // The first wave is empty, so a second wave of three is placed and control moves to
            // Step2. SetLevelOfDifficultyEnemys is not called for this wave.
            if(_playFighterManager.lifeEnemyCount == 0){
                _playStepFunction = null;
                PlaneManager planeManager = PlaneManager.instance;

                /*** スタート地点からほぼ等間隔に配置 start ***/
                var planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // x uses the same corner pick as the first wave, but y is plus or minus 25 instead
                // of CenterSquare.y.
                var plane1= planeManager.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                               Random.Range(0, 2) == 0 ? -25f
                                                                                                        :  25f,
                                                                               _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                plane1.state = FighterState.Control;
                plane1.Init(false);
                plane1.EnableLauncher(true);
                // Only the plane that fires at once gets _isPlayDataCalculator here; held planes
                // get it when they are released.
                plane1._isPlayDataCalculator = true;
                _playFighterManager.AddEnemy(plane1,new FighterPlayInfo(plane1,string.Empty,0));

                var planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                var plane2= planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                               Random.Range(0, 2) == 0 ? -25f
                                                                                                        :  25f,
                                                                               _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                plane2.state = FighterState.Control;
                plane2.SetIntervalPreservation(true, _player);
                plane2.Init(false);
                plane2.EnableLauncher(false);
                _playFighterManager.AddEnemy(plane2,new FighterPlayInfo(plane2,string.Empty,0));

                var planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                var plane3= planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                               Random.Range(0, 2) == 0 ? -25f
                                                                                                        :  25f,
                                                                               _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                plane3.state = FighterState.Control;
                plane3.SetIntervalPreservation(true, _player);
                plane3.Init(false);
                plane3.EnableLauncher(false);
                _playFighterManager.AddEnemy(plane3,new FighterPlayInfo(plane3,string.Empty,0));

                /*** スタート地点からほぼ等間隔に配置 end ***/
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // This is assigned after the reset to null above, so the next Update call polls
                // Step2 instead of Step1.
                _playStepFunction = new EventCall(Step2);
            }else{
                // The target is set one below the living count, so the next kill releases the next
                // held plane in turn.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // Releasing the manager's first listed enemy clears its hold, turns its launcher
                // on and sets its flag, matching how the lead plane of the second wave starts.
                DuelX.Fighter plane = _playFighterManager.enemys[0];
                plane.SetIntervalPreservation(false, null);
                plane.EnableLauncher(true);
                plane._isPlayDataCalculator = true;
            }
        }
    }



    /// <summary>
    /// Step2 uses the same release rule for the second wave. Three alive gives a target of 2, then
    /// 1, then 0, and reaching zero here is the only success result in this file.
    /// </summary>
    void Step2(){
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
            if(_playFighterManager.lifeEnemyCount == 0){
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }else{
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                DuelX.Fighter plane = _playFighterManager.enemys[0];
                plane.SetIntervalPreservation(false, null);
                plane.EnableLauncher(true);
                plane._isPlayDataCalculator = true;
            }
        }
    }
}
