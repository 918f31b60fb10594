/*
 * Steps through a timed warm-up, an ace spawn with a two-stage camera intro, and a scripted exit.
 * The "Step1" entry installs Step1 directly, which counts _playTime down and calls StepFinish(1).
 * The "Step2" entry creates the ace and starts Direction, which installs Step2 after four seconds.
 * Step2 hands off to Step2_Next1, which reuses _playTime for a second five-second countdown before
 * reporting success. Update reports failure through StepFinish(0) whenever the player fighter is
 * gone.
 */
using DuelX;
using UnityEngine;


/// <summary>
/// Duel with an ace: a 5-second free flight, an intro on the ace, then the fight ends once its hp
/// drops to 5 or below.
/// </summary>
public class Scenario39 : Scenario
{
    private PlayFighterManager _playFighterManager;
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    private DuelX.Fighter _player;
    private DuelX.Fighter _enemy;

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue) {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;
                    // The launcher stays off through the warm-up; Direction turns it back on.
                    _player.EnableLauncher(false);
                    _playStepFunction = Step1;
                    break;
                }
            case "Step2":
                {
                    var planeManager = PlaneManager.instance;
                    // Ace data comes from actor entry 22, wrapped in a new ActorPlayerInfo; its
                    // display name is looked up through TextLanguage below.
                    var enemyInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(22));
                    // Spawned at x 0, 10 up, at the player's depth plus GetPlaneGapDistance(2).
                    var enemy = planeManager.CreateAIAcePlane(enemyInfo, new Vector3(0f, 10f, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, TextLanguage.GetText("DarkGear"), 0));

                    // Kept so Direction, Step2 and Step2_Next1 reach the ace without going through
                    // enemys.
                    _enemy = enemy;

                    StartCoroutine(Direction());
                    break;
                }
            default:
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null) {
            _successResult = false;
            SetResultScenario();
            StepFinish(0);
            return;
        }

        _playStepFunction();
    }

    /// <summary>
    /// Shared countdown: five seconds for Step1, then reset to five by Step2 for Step2_Next1.
    /// </summary>
    private float _playTime = 5.0f;
    private void Step1()
    {
        _playTime -= Time.deltaTime;
        if (_playTime <= 0)
            StepFinish(1);
    }

    private System.Collections.IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // (1, 0.5, 1) normalized is about (0.667, 0.333, 0.667); the camera is placed along it 10
        // units from the ace, and LookRotation(-dir) turns it back toward the ace.
        Vector3 targetToCamDir = new Vector3(1.0f, 0.5f, 1.0f).normalized;
        cam.SetFiexdCam(_enemy.thisTrans, targetToCamDir, 10.0f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(2);
        // Holds the camera where the fixed shot left it, passing the ace transform, for the next
        // two seconds.
        cam.SetStopCam(cam._thisTrans.position, _enemy.thisTrans);
        yield return new WaitForSeconds(2);
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        _player.EnableLauncher(true);
        _enemy.EnableLauncher(true);
        _enemy.SetTarget(_player);

        _playStepFunction = Step2;
    }

    private void Step2()
    {
        // Any hp at or below 5 ends this step, even when one hit skips past 5.
        if (_enemy.hp <= 5) {
            _enemy.state = FighterState.NonControl;
            // Reset so Step2_Next1 gets a fresh five seconds.
            _playTime = 5.0f;

            _playStepFunction = Step2_Next1;
            _enemy._boosterToSpeed = 100.0f;
            _enemy._boostbutton = 1.0f;
        }
    }

    private void Step2_Next1()
    {
        _playTime -= Time.deltaTime;
        if (_playTime <= 0) {
            _successResult = true;
            SetResultScenario();
            StepFinish(1);
        } else if (_enemy.boosterOn == false) {
            _enemy._boostbutton = 1.0f;
        }
    }
}
