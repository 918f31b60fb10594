/*
 * Spawns six enemies at once and lets them attack in turn. The "Step1" dialogue places all six at
 * y = -25 and arms only the first. It holds the other five with interval preservation and their
 * launchers off, applies SetLevelOfDifficultyEnemys and installs Step1. Update then calls Step1
 * each frame and fails the scenario if the player is gone. Step1 releases the first enemy in the
 * list each time the live count reaches the target, and reports success when none remain.
 */
using UnityEngine;
using DuelX;
using Language;

public class Scenario162 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;
    /// <summary>
    /// Live count at which the next release happens; it is set once all enemies exist and drops by
    /// one after each release.
    /// </summary>
    private int _enemyNextKillCount = 0;

    //=============================================================
    //	Override public function 
    //=============================================================
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo info = this._scenario[this._scenarioIndex];
        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;

                PlaneInfo info1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // x is plus or minus Content.CenterSquare.x, picked by Random.Range(0, 2), which
                // returns 0 or 1. z is the player's z plus GetPlaneGapDistance of 1, 2, 2, 3, 3
                // and 3 across the six enemies.
                Vector3 startPos1 = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
                Fighter fighter1 = planeManager.CreateAIPlane(info1, startPos1, true);
                fighter1.state = FighterState.Control;
                fighter1.Init(false);
                // Only this first enemy is spawned with its launcher on; the other five wait until
                // Step1 picks them.
                fighter1.EnableLauncher(true);
                this._playFighterManager.AddEnemy(fighter1, new FighterPlayInfo(fighter1, string.Empty, 0));

                PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 startPos2 = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                Fighter fighter2 = planeManager.CreateAIPlane(info2, startPos2, true);
                fighter2.state = FighterState.Control;
                // Held enemies get interval preservation towards the player before Init and keep
                // their launchers off. Step1 reverses both settings when it releases one.
                fighter2.SetIntervalPreservation(true, _player);
                fighter2.Init(false);
                fighter2.EnableLauncher(false);
                this._playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));

                PlaneInfo info3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 startPos3 = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                Fighter fighter3 = planeManager.CreateAIPlane(info3, startPos3, true);
                fighter3.state = FighterState.Control;
                fighter3.SetIntervalPreservation(true, _player);
                fighter3.Init(false);
                fighter3.EnableLauncher(false);
                this._playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));

                PlaneInfo info4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 startPos4 = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3));
                Fighter fighter4 = planeManager.CreateAIPlane(info4, startPos4, true);
                fighter4.state = FighterState.Control;
                fighter4.SetIntervalPreservation(true, _player);
                fighter4.Init(false);
                fighter4.EnableLauncher(false);
                this._playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));

                PlaneInfo info5 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 startPos5 = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3));
                Fighter fighter5 = planeManager.CreateAIPlane(info5, startPos5, true);
                fighter5.state = FighterState.Control;
                fighter5.SetIntervalPreservation(true, _player);
                fighter5.Init(false);
                fighter5.EnableLauncher(false);
                this._playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, string.Empty, 0));

                PlaneInfo info6 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 startPos6 = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, -25f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3));
                Fighter fighter6 = planeManager.CreateAIPlane(info6, startPos6, true);
                fighter6.state = FighterState.Control;
                fighter6.SetIntervalPreservation(true, _player);
                fighter6.Init(false);
                fighter6.EnableLauncher(false);
                this._playFighterManager.AddEnemy(fighter6, new FighterPlayInfo(fighter6, string.Empty, 0));

                // The group call runs after all six are added, so the target below counts whatever
                // is alive after it.
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                // Six enemies alive gives 5; each release sets it to the live count minus one.
                _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
                _player.EnableLauncher(true);
                this._playStepFunction = Step1;

                break;
            default:
                break;
        }
    }

    void Update()
    {
        // シナリオ
        if (this._playStepFunction == null) return;
        // A missing player fails the scenario through StepFinish(2f) before any kill check runs.
        if (_playFighterManager.player == null)
        {
            this._successResult = false;
            this.SetResultScenario();
            this.StepFinish(2f);
            return;
        }

        this._playStepFunction();
    }

    //=============================================================
    //	死亡カウント
    //=============================================================
    void Step1()
    {
        // This triggers when the live count falls to or below the target. A live count of 0 is
        // the win.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // No enemies left means the player has won.
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Retarget to one below the new live count before releasing. For example, 5 alive
                // after a kill gives a target of 4, so the next kill triggers the next release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // Releases whichever enemy is first in enemys by turning off its interval
                // preservation and enabling its launcher.
                Fighter enemy = _playFighterManager.enemys[0] as Fighter;
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
