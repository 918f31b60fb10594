/*
 * Runs a 90-second survival fight: the player wins by outlasting the timer or by destroying every
 * enemy, and loses if the player fighter disappears. ScenarioStart caches the fighter manager and
 * player, starts the clock and builds the GArcBackground scenery. NextPlayStep spawns the wave
 * when the dialogue reaches "Step1" and installs Step1 as the per-frame step function. Update
 * forwards to that function only while one is set, and checks for player loss first.
 * _enemyNextKillCount is the live-enemy count at which the next kill is noticed, and FinishArrange
 * removes the timer UI and the background instance.
 */
using UnityEngine;

public class Scenario217 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Live-enemy threshold for the next kill. It is set to one below the current count whenever it
    /// is reached, so a drop of one or more enemies triggers Step1's kill branch.
    /// </summary>
    private int _enemyNextKillCount;
	/// <summary>
	/// Background instance created in ScenarioStart and destroyed in FinishArrange.
	/// </summary>
	private GameObject _garc;

    public Scenario217()
        : base()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);

        this._playFighterManager = PlayFighterManager.instance;
        this._player = this._playFighterManager.player;
        // Seconds left on the survival clock, counted down in Step1.
        this._remainTime = 90f;
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);
        
        Joystick.joystick.SetJoysticCondition(true , true ,true ,true);  // ジョイスティック設定
        BackgroundManager backgroundManager = BackgroundManager.instance;
        // The instance loaded from Resources is kept in _garc so that FinishArrange can destroy
        // it. SetBackground is handed the background manager's map block.
        this._garc = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/BackgroundMap/GArcBackground"));
        this._garc.GetComponent<GArcBackground>().SetBackground(backgroundManager._mapObjBlock);
        // This is a static field, so the value is shared by every GArcBackground, not only this
        // instance.
        GArcBackground._attackTarget = _player;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // Only the "Step1" entry has a case. Any other dialogue key just closes the dialogue and
        // changes nothing else.
        DialogueInfo scenario = this._scenario[this._scenarioIndex];
        switch (scenario._dialogue)
        {
            case "Step1":
            {
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                this._player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo;
                DuelX.Fighter enemy;

                // Each spawn copies the PlaneInfo for GetPlaneKind and places the plane at a
                // random corner of the centre square. Each Random.Range(0, 2) yields 0 or 1, so x
                // is -CenterSquare.x or +CenterSquare.x with even odds, and y likewise. Depth is
                // the player's z plus GetPlaneGapDistance of 1, 2, 2, -1 and -1 for the five
                // planes in order.
                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                // The second and third planes start with launchers off, while the first, fourth
                // and fifth are armed. After each kill Step1 arms whichever enemy is first in the
                // list.
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(false);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                base.SetLevelOfDifficultyEnemys(this._playFighterManager , false , FighterState.Control);
                // With five enemies alive this is 4, so the first kill, which leaves a count of 4,
                // is detected.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                this._player.EnableLauncher(true);

                this._playStepFunction = new EventCall(this.Step1);
            }
            break;
        }
    }

    /// <summary>
    /// Runs each frame and does nothing before NextPlayStep installs Step1. A missing player ends
    /// the scenario as a loss before the step function can run.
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
        this._remainTime -= Time.deltaTime;

        // The clamp lets the exact equality test below work. For example, with 0.01 s left and a
        // 0.02 s frame, the value drops to -0.01, is reset to 0, and the win branch fires.
        if (this._remainTime < 0f)
        {
            this._remainTime = 0f;
        }

        DuelX.PlayGUI.playGUI.SetTimeLabel(this._remainTime);

        if (this._remainTime == 0f) // 残り時間が無くなったら勝利
        {
            this._successResult = true;
            this.SetResultScenario();
            base.StepFinish(2f);
        }

        // Worked example: with five alive and a threshold of 4, one kill leaves 4, which is <= 4,
        // so the threshold drops to 3. Two kills in the same frame leave 3, which is still <= 4,
        // and the threshold becomes 2.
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
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                // The enemy at index 0 loses interval preservation, gets its launcher, is flagged
                // for play data and is handed control.
                DuelX.Fighter enemy = this._playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
                enemy.state = FighterState.Control;
            }
        }
    }

    // シナリオ終了時の外装の撤去処理を実行する関数
    public override void FinishArrange()
    {
        // Hides the countdown that ScenarioStart showed, then destroys the background instance
        // held in _garc.
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);
		UnityEngine.Object.Destroy(this._garc);
    }
}
