/*
 * Runs a 90-second survival round in which three AI enemies attack at once while the player's
 * launcher is off. The round succeeds when the timer reaches zero with the player still present.
 * ScenarioStart sets the timer and shows its UI, and NextPlayStep spawns the enemies on "Step1".
 * Update fails the round if the player is gone and otherwise calls Step1, which counts down and
 * refreshes the label. FinishArrange hides the timer UI.
 */
using UnityEngine;

public class Scenario180 : Scenario {
    PlayFighterManager _playFighterManager;
    DuelX.Fighter      _player;

    public override void ScenarioStart(){
        DuelX.StateBase                  .SwitchState(GameState.Play);
        _playFighterManager  = PlayFighterManager.instance;
        _player              = _playFighterManager.player;
        // _remainTime belongs to the base Scenario; Step1 counts it down in seconds of
        // Time.deltaTime.
        _remainTime = 90f;
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);

        Joystick.joystick.SetJoysticCondition(false, false, true, true);
    }

    public override void NextPlayStep(){
        DialogueGUI.instance.CloseDialogue();

        switch(_scenario[_scenarioIndex]._dialogue){
        case "Step1":
            DuelX.CamControl.camControl.camMode      = CamMode.Normal;
            _player.state = FighterState.Control;

            PlaneManager planeManager = PlaneManager.instance;
            var planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));

            var plane1= planeManager.CreateAIPlane(planeInfo1, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
            // All three planes fire from the start, none is held, and each has
            // _isPlayDataCalculator cleared.
            plane1.state = FighterState.Control;
            plane1.Init(false);
            plane1.EnableLauncher(true);
            plane1._isPlayDataCalculator = false;
            _playFighterManager.AddEnemy(plane1,new FighterPlayInfo(plane1,string.Empty,0));

            var planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            var plane2= planeManager.CreateAIPlane(planeInfo2, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
            plane2.state = FighterState.Control;
            plane2.Init(false);
            plane2.EnableLauncher(true);
            plane2._isPlayDataCalculator = false;
            _playFighterManager.AddEnemy(plane2,new FighterPlayInfo(plane2,string.Empty,0));

            var planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            var plane3= planeManager.CreateAIPlane(planeInfo3, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x
                                                                                                        :  Content.CenterSquare.x,
                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y
                                                                                                        :  Content.CenterSquare.y,
                                                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
            plane3.state = FighterState.Control;
            plane3.Init(false);
            plane3.EnableLauncher(true);
            plane3._isPlayDataCalculator = false;
            _playFighterManager.AddEnemy(plane3,new FighterPlayInfo(plane3,string.Empty,0));

            // Applied only after all three planes are registered with the manager.
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            // The player cannot fire, so kills do not end the round; only the timer does.
            _player.EnableLauncher(false);

            _playStepFunction    = new EventCall(Step1);
        break;

        }
    }

    void Update () {
        if(_playStepFunction == null) return;

        if(_playFighterManager.player == null){
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }

        _playStepFunction();
    }

    void Step1(){
        // Worked trace: with 0.3 s left and a delta of 0.5 s, the value becomes -0.2 and is
        // clamped to 0. The label then shows 0 and success fires in the same call.
        float delta = Time.deltaTime;
        _remainTime -= delta;

        // Clamping makes the exact float comparison below reachable and keeps the label from
        // showing a negative time.
        if(_remainTime < 0){
            _remainTime = 0;
        }

        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // Success waits 1 s before finishing, shorter than the 2 s used on failure.
        if(_remainTime == 0){
            _successResult = true;
            SetResultScenario();
            StepFinish(1f);
            return;
        }
    }
public override void FinishArrange()
    {
        // Hides the timer shown in ScenarioStart.
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);
    }
}
