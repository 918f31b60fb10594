/*
 * Stages a two-wave fight in which the lead enemy of each wave attacks and the rest wait at an
 * interval from the player until a kill frees the next one. ScenarioStart enters play and caches
 * the manager and player. NextPlayStep places four AI planes on "Step1" and sets Step1 as the step
 * Update calls after its lost-player check. Step1 frees one waiting plane per kill and, once the
 * first wave is cleared, places three more and switches to Step2. Step2 frees the rest and marks
 * success when no enemy is left.
 */
using UnityEngine;

public class Scenario181 : Scenario {
    PlayFighterManager _playFighterManager;
    DuelX.Fighter      _player;
    /// <summary>
    /// Target count of living enemies; the active step reacts once the count falls to it or below,
    /// then resets it to the new count minus one.
    /// </summary>
    int                _enemyNextKillCount;

    public override void ScenarioStart(){
        // The cached fields are used unchecked by NextPlayStep and both steps, so this call has to
        // come first.
        DuelX.StateBase                      .SwitchState(GameState.Play);
        _playFighterManager  = PlayFighterManager.instance;
        _player              = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep(){
        DialogueGUI.instance.CloseDialogue();

        // Only the "Step1" dialogue key triggers spawning; other keys only close the dialogue.
        switch(_scenario[_scenarioIndex]._dialogue){
        case "Step1":
            DuelX.CamControl.camControl.camMode      = CamMode.Normal;
            _player.state = FighterState.Control;

            PlaneManager planeManager = PlaneManager.instance;

            /*** スタート地点からほぼ等間隔に配置 start ***/
            var planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            // Each Random.Range(0, 2) returns 0 or 1, which picks the sign of x and of y
            // separately, so the plane lands at one of four corners from CenterSquare. z is the
            // player's z plus the slot 1 gap distance.
            var plane1= planeManager.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
            // The lead plane alone fires immediately and is not tied to the player's interval.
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
            // Waiting planes hold an interval to the player with launchers disabled until Step1
            // frees them.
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
            // Slot 3 places this plane further along z than planes 2 and 3, which both use slot 2.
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
            
            // Four planes registered gives a target of 3, so the first kill is what Step1 first
            // reacts to.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            _player.EnableLauncher(true);

            
            // Installed last, so Update, which returns while this is null, starts polling only
            // after the wave is in place.
            _playStepFunction    = new EventCall(Step1);
        break;

        }
    }

    void Update () {
        if(_playStepFunction == null) return;

        // Checked before the step, so losing the player gives a failed result regardless of what
        // the step would do in that call.
        if(_playFighterManager.player == null){
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    /// <summary>
    /// Trace: four alive, target 3. A kill gives 3 &lt;= 3, so the target becomes 2 and one plane
    /// is freed. This repeats until 1 alive has a target of 0, and the final kill gives 0 alive,
    /// which places the second wave.
    /// </summary>
    void Step1(){
        // This check also holds when several enemies die in the same frame.
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
            // When the first wave is cleared, three new planes are placed and the step moves to
            // Step2; the difficulty call used in NextPlayStep is not repeated for them.
            if(_playFighterManager.lifeEnemyCount == 0){
                _playStepFunction = null;
                PlaneManager planeManager = PlaneManager.instance;

                /*** スタート地点からほぼ等間隔に配置 start ***/
                var planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // The sign of x is chosen as in the first wave, but y is plus or minus 25 rather
                // than CenterSquare.y.
                var plane1= planeManager.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                               Random.Range(0, 2) == 0 ? -25f
                                                                                                        :  25f,
                                                                               _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                plane1.state = FighterState.Control;
                plane1.Init(false);
                plane1.EnableLauncher(true);
                // The plane that starts firing gets the flag now; waiting planes receive it when
                // freed.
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

                // Replaces the null set at the start of this branch, so later Update calls run
                // Step2.
                _playStepFunction = new EventCall(Step2);
            }else{
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // The manager's first listed enemy is the one freed: its interval hold is dropped,
                // its launcher is enabled and its flag is set.
                DuelX.Fighter plane = _playFighterManager.enemys[0];
                plane.SetIntervalPreservation(false, null);
                plane.EnableLauncher(true);
                plane._isPlayDataCalculator = true;
            }
        }
    }



    /// <summary>
    /// Three alive gives a target of 2, then 1, then 0 as each kill frees the next plane. Zero
    /// alive marks success with a 2 s finish delay, the only success result in this file.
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
