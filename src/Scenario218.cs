/*
 * Runs a two-wave fight with no time limit. Destroying the first wave of four AI planes brings in
 * a second wave of five, and clearing that wave wins. NextPlayStep spawns the first wave on the
 * "Step1" dialogue and installs Step1. Step1 spawns the second wave when the live count hits zero
 * and switches to Step2, which reports success once that wave is gone. Update checks for player
 * loss each frame before calling the installed step. In both steps, each detected drop in the live
 * count arms the first listed enemy.
 */
using UnityEngine;

public class Scenario218 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Kill threshold shared by Step1 and Step2. It is reset to the live count minus one after
    /// every spawn and every detected kill.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario218()
        : base()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = this._playFighterManager.player;
        // The third joystick flag is false here. No timer or background is created, and this class
        // has no FinishArrange override.
        Joystick.joystick.SetJoysticCondition(true, true , false, true);  // ジョイスティック設定
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo scenario = this._scenario[this._scenarioIndex];
        // Only "Step1" has a case. Any other dialogue key just closes the dialogue.
        switch (scenario._dialogue)
        {
            case "Step1":
            {
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                this._player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo;
                DuelX.Fighter enemy;

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                // The first plane is armed at once and has no interval preservation. It sits at a
                // random corner (±CenterSquare.x, ±CenterSquare.y) offset in depth by
                // GetPlaneGapDistance(1).
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.Control;
                // The other three planes keep their interval from the player and start with
                // launchers off. Their depth offsets are gap distances 2, 2 and -1.
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                // This runs after all four planes are added. The threshold then becomes 3 for four
                // live enemies.
                base.SetLevelOfDifficultyEnemys(this._playFighterManager , false , FighterState.Control);
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                this._player.EnableLauncher(true);

                this._playStepFunction = new EventCall(this.Step1);
            }
            break;
        }
    }

    /// <summary>
    /// Runs each frame. Before NextPlayStep installs Step1 it does nothing, and a missing player
    /// ends the scenario as a loss before any step runs.
    /// </summary>
    private void Update()
    {
        if (this._playStepFunction == null) // プレイの制御を行う関数が無い場合何もしない
        {
            return;
        }
        if (this._playFighterManager.player == null) // プレイヤーがいなくなった場合敗北
        {
            this._successResult = false;
            this.SetResultScenario();
            base.StepFinish(2f);
            return;
        }

        this._playStepFunction.Invoke();
    }

    private void Step1()
    {
        // Several kills in one frame take the live count below the expected count, which still matches.
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount) // 次のタイミングで敵を倒した場合呼ばれる
        {
            // Zero live enemies means the first wave is gone. This branch brings in the second
            // wave instead of ending the scenario.
            if (this._playFighterManager.lifeEnemyCount == 0) // 全ての敵が討伐されたら増援
            {
                // The step function stays null only until Step2 is installed at the end of this
                // branch.
                this._playStepFunction = null;

                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo;
                DuelX.Fighter enemy;

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                // Second-wave planes one to three use a fixed y of -25 or +25 instead of
                // ±CenterSquare.y; planes four and five go back to the centre-square corners. Only
                // this first plane is armed and flagged for play data at spawn. The other four
                // keep their interval from the player, with depth gaps 2, 2, -1 and 3.
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, this._player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                // Five new enemies give a threshold of 4, and Step2 then takes over kill
                // detection.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                this._playStepFunction = new EventCall(this.Step2);
            }
            else // まだ敵がいる場合
            {
                // Some enemies remain, so the threshold moves to one below the count. enemys[0]
                // loses interval preservation, gets its launcher and is flagged for play data. Its
                // state is left unchanged here.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter enemy = this._playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// Uses the same kill detection as Step1 but for the second wave. Here zero live enemies is the
    /// win: success is recorded, the result scenario is set and the step finishes after 2 seconds.
    /// </summary>
    private void Step2()
    {
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount) // 次のタイミングで敵を倒した場合呼ばれる
        {
            if (this._playFighterManager.lifeEnemyCount == 0) // 全ての敵が討伐されたら勝利
            {
                this._successResult = true;
                this.SetResultScenario();
                base.StepFinish(2f);
            }
            else // まだ敵がいる場合
            {
                // Example: with five alive and a threshold of 4, a kill leaves 4. The threshold
                // becomes 3 and the new enemys[0] is armed.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter enemy = this._playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }
}
