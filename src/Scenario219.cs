/*
 * Runs a three-phase scenario driven by the dialogue keys "Step1", "Step2" and "Step3". In Step1
 * the player clears five AI planes that are released one at a time, and the step ends with
 * StepFinish instead of a result. Step2 spawns three ace planes from actor data and plays the
 * Direction coroutine, which moves them into formation under a fixed camera before finishing the
 * step. Step3 arms the aces one by one from the end of the enemy list, and when a single ace
 * remains, Direction2 waits two seconds and records success. Update checks for player loss and
 * then calls the installed step function.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scenario219 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Kill threshold carried between the phases. Each spawn or detected kill sets it to the live
    /// count minus one.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario219()
        : base()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        this._playFighterManager = PlayFighterManager.instance;
        this._player = this._playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true , true, true);  // ジョイスティック設定
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo scenario = this._scenario[this._scenarioIndex];
        switch (scenario._dialogue)
        {
            case "Step1":
            {
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                // The player is frozen while the wave is built and gets control back once the wave
                // is complete.
                this._player.state = FighterState.NonControl;
                // Here the difficulty call comes before this wave is added. The Step2 case calls
                // it after spawning the aces.
                base.SetLevelOfDifficultyEnemys(this._playFighterManager , false , FighterState.Control);
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo;
                DuelX.Fighter enemy;

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                // Only the first plane starts under control with its launcher on. The other four
                // spawn NonControl and wait for Step1 to activate them. All five keep their
                // interval from the player, are flagged for play data and use a y of -25 or +25,
                // with depth gaps 1, 2, -1, 2 and 3.
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                enemy.SetIntervalPreservation(true, this._player);
                enemy._isPlayDataCalculator = true;
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.NonControl;
                enemy.Init(false);
                enemy._isPlayDataCalculator = true;
                enemy.SetIntervalPreservation(true, this._player);
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                enemy.state = FighterState.NonControl;
                enemy.Init(false);
                enemy.SetIntervalPreservation(true, this._player);
                enemy._isPlayDataCalculator = true;
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                enemy.state = FighterState.NonControl;
                enemy.Init(false);
                enemy.SetIntervalPreservation(true, this._player);
                enemy._isPlayDataCalculator = true;
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                enemy = planeManager.CreateAIPlane(planeInfo, new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -25f : 25f), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
                enemy.state = FighterState.NonControl;
                enemy.Init(false);
                enemy.SetIntervalPreservation(true, this._player);
                enemy._isPlayDataCalculator = true;
                this._playFighterManager.AddEnemy(enemy , new FighterPlayInfo(enemy , string.Empty , 0));

                // Five live enemies give a threshold of 4.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                this._player.EnableLauncher(true);
                this._player.state = FighterState.Control;

                this._playStepFunction = new EventCall(this.Step1);
            }
            break;
            case "Step2":
            {
                PlaneManager planeManager = PlaneManager.instance;
                ActorPlayerManager actorPlayerManager = ActorPlayerManager.instance;
                ActorPlayerInfo actorPlayerInfo;
                DuelX.Fighter enemy;
                // The three aces are built from actor records 22, 11 and 19 in that order, and
                // only the first is given a name key. They sit at x = 0, -CenterSquare.x and
                // +CenterSquare.x, with y = 2, all at gap distance -1.
                actorPlayerInfo = new ActorPlayerInfo(actorPlayerManager.GetActorPlayerInfo(22));
                actorPlayerInfo.SetActorNameKey("DoctorOs");
                enemy = planeManager.CreateAIAcePlane(actorPlayerInfo , new Vector3(0 , 2f , this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)) , true);
                enemy.state = FighterState.NonControl;
                enemy.SetIntervalPreservation(true , this._player);
                enemy.Init(false);
                this._playFighterManager.AddEnemy(enemy , actorPlayerInfo);
                actorPlayerInfo = new ActorPlayerInfo(actorPlayerManager.GetActorPlayerInfo(11));
                enemy = planeManager.CreateAIAcePlane(actorPlayerInfo , new Vector3(-Content.CenterSquare.x , 2f , this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)) , true);
                enemy.state = FighterState.NonControl;
                enemy.SetIntervalPreservation(true , this._player);
                enemy.Init(false);
                this._playFighterManager.AddEnemy(enemy , actorPlayerInfo);
                actorPlayerInfo = new ActorPlayerInfo(actorPlayerManager.GetActorPlayerInfo(19));
                enemy = planeManager.CreateAIAcePlane(actorPlayerInfo , new Vector3(Content.CenterSquare.x , 2f , this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)) , true);
                enemy.state = FighterState.NonControl;
                enemy.SetIntervalPreservation(true , this._player);
                enemy.Init(false);
                this._playFighterManager.AddEnemy(enemy , actorPlayerInfo);

                base.SetLevelOfDifficultyEnemys(this._playFighterManager , false , FighterState.Control);
                // Three aces give a threshold of 2. If Step1 is still the step function while the
                // cutscene runs, 3 <= 2 fails, so Step1 takes no action.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                // Direction ends this step itself by calling StepFinish once its sequence is done.
                base.StartCoroutine(this.Direction());
            }
            break;
            case "Step3":
            {
                List<DuelX.Fighter> enemyList = this._playFighterManager.enemys;
                // Step3 releases enemies from the end of the list, the opposite end from Step1.
                DuelX.Fighter enemy = enemyList[enemyList.Count - 1];
                enemy.EnableLauncher(true);
                enemy.SetIntervalPreservation(false , null);
                this._player.EnableLauncher(true);
                // The player's play-data flag, cleared when Step1 finished, is turned back on.
                this._player._isPlayDataCalculator = true;
                this._player.state = FighterState.Control;

                this._playStepFunction = new EventCall(this.Step3);
            }
            break;
        }
    }

    /// <summary>
    /// Runs each frame. Before a step function exists it does nothing, and a missing player ends
    /// the scenario as a loss before any step runs.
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
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount) // 次のタイミングで敵を倒した場合呼ばれる
        {
            // Clearing the first wave ends this step with StepFinish(1f) instead of recording a
            // result. The player's launcher and play-data flag are switched off first.
            if (this._playFighterManager.lifeEnemyCount == 0) // 全ての敵が討伐されたら次のステップへ
            {
                this._player.EnableLauncher(false);
                this._player._isPlayDataCalculator = false;
                base.StepFinish(1f);
            }
            else // まだ敵がいる場合
            {
                // Example: with five alive and a threshold of 4, one kill leaves 4. The threshold
                // becomes 3, and enemys[0] is switched to Control, flagged and armed.
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                List<DuelX.Fighter> enemyList = this._playFighterManager.enemys;
                DuelX.Fighter enemy = enemyList[0];
                enemy.state = FighterState.Control;
                enemy._isPlayDataCalculator = true;
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }

    /// <summary>
    /// Cutscene for the ace entrance. It stops the player and fixes the camera 15 units from the
    /// player along (0, 0.3, 1) normalised, looking back the opposite way. After 2 seconds it sends
    /// enemies 0, 1 and 2 to x offsets 0, +4 and -4. Indices 0 to 2 are expected to be the three
    /// aces from the Step2 case, since the first wave was cleared before it.
    /// </summary>
    private IEnumerator Direction()
    {
        DuelX.CamControl cam = DuelX.CamControl.camControl;

        this._player.SetMoveTarget(Vector2.zero);
        Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
        cam.SetFiexdCam (_player.transform, targetToCamDir, 15f, Quaternion.LookRotation (-targetToCamDir));

        yield return new WaitForSeconds(2f);

        List<DuelX.Fighter> enemyList = this._playFighterManager.enemys;

        enemyList[0].SetMoveTarget(Vector2.zero);
        enemyList[1].SetMoveTarget(Vector2.right * 4f);
        enemyList[2].SetMoveTarget(Vector2.right * -4f);

        int finishCount = 0;
        // Polls every half second until exactly three enemies report MoveTargetFinish. The count
        // is rebuilt from zero on each pass, so it reflects only the current states, and any count
        // other than three keeps the loop going.
        while (finishCount != 3)
        {
            finishCount = 0;
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i].state == FighterState.MoveTargetFinish)
                {
                    finishCount++;
                }
            }
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(1f);

        // Each ace gets a boost input of 1. A second later the camera is held at its current
        // position while tracking the player.
        enemyList[0]._boostbutton = 1f;
        enemyList[1]._boostbutton = 1f;
        enemyList[2]._boostbutton = 1f;

        yield return new WaitForSeconds(1f);
                
        cam.SetStopCam (cam._thisTrans.position, _player.thisTrans);

        yield return new WaitForSeconds(2f);

		// The camera returns to normal on the player and the aces take control. Two seconds later
		// enemies 0 and 1 boost again, then the step is finished.
		cam.camMode = CamMode.Normal;
        cam.SetTarget(this._player);

        enemyList[0].state = FighterState.Control;
        enemyList[1].state = FighterState.Control;
        enemyList[2].state = FighterState.Control;

        yield return new WaitForSeconds(2f);

        enemyList[0]._boostbutton = 1f;
        enemyList[1]._boostbutton = 1f;

        StepFinish(1f);
    }

    private void Step3()
    {
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount) // 次のタイミングで敵を倒した場合呼ばれる
        {
            // The scenario is won with one enemy left rather than zero. Example: with three aces
            // and a threshold of 2, the first kill leaves 2, so the threshold becomes 1 and the
            // last listed ace is armed. The next kill leaves 1 and starts Direction2, and two
            // kills in one frame also go straight there.
            if (this._playFighterManager.lifeEnemyCount == 1) // 残り1機になったら勝利
            {
                // Clearing the step function stops Step3 from starting Direction2 again on later
                // frames. It also means Update no longer checks for player loss during Direction2.
                this._playStepFunction = null;
                base.StartCoroutine(this.Direction2());
            }
            else
            {
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                List<DuelX.Fighter> enemyList = this._playFighterManager.enemys;
                DuelX.Fighter enemy = enemyList[enemyList.Count - 1];
                enemy.state = FighterState.Control;
                enemy._isPlayDataCalculator = true;
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }

    /// <summary>
    /// Boosts the remaining enemy at index 0, waits 2 seconds, then records success and finishes
    /// the step.
    /// </summary>
    private IEnumerator Direction2()
    {
        List<DuelX.Fighter> enemyList = this._playFighterManager.enemys;

        enemyList[0]._boostbutton = 1f;

        yield return new WaitForSeconds(2f);

        this._successResult = true;
        this.SetResultScenario();
        base.StepFinish(2f);
        yield break;
    }
}
