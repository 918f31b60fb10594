/*
 * Runs a timed combat scenario: four AI fighters are spawned, one attacks while the other three
 * wait, and the player has 180 seconds to destroy them all. ScenarioStart caches the fighter
 * manager and player and shows the time display. NextPlayStep spawns the planes on the "Step1"
 * dialogue entry and installs Step1, which Update then calls every frame while the player fighter
 * exists. Step1 counts the timer down and ends the scenario when it reaches zero; otherwise it
 * releases the next waiting enemy or reports success, based on the live-enemy count. FinishArrange
 * hides the time display that ScenarioStart showed.
 */
using System;

namespace DuelX
{
    public class Scenario52 : Scenario
    {
        private PlayFighterManager _playFighterManager = null;
        private DuelX.Fighter _player = null;

        /// <summary>
        /// Live-enemy count that triggers the next release; it is reset to one below the live count
        /// at each release, so each check that passes releases exactly one enemy.
        /// </summary>
        private int _enemyNextKillCount = 0;

        public Scenario52()
            : base()
        {
        }

        public override void ScenarioStart()
        {
            StateBase.SwitchState(GameState.Play);
            this._playFighterManager = PlayFighterManager.instance;
            this._player = this._playFighterManager.player;

            // ジョイスティック処理
            Joystick.joystick.SetJoysticCondition(true, true, false);

            // The time display is shown here and hidden in FinishArrange. _remainTime starts at
            // 180 seconds but only counts down once Step1 is installed, so dialogue time before
            // that is not charged.
            PlayGUI.playGUI.ShowTimeUI(true);
            this._remainTime = 180f;
        }

        public override void NextPlayStep()
        {
            // 会話中処理
            DialogueGUI.instance.CloseDialogue();

            DialogueInfo dialogueInfo = this._scenario[this._scenarioIndex];

            switch (dialogueInfo._dialogue)
            {
                case "Step1":

                    CamControl.camControl.camMode = CamMode.Normal;
                    this._player.state = FighterState.Control;

                    PlaneManager planeMgr = PlaneManager.instance;

                    PlaneInfo info1 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    // Each Random.Range(0, 2) yields 0 or 1, choosing plus or minus CenterSquare
                    // for x and y, so each plane appears at one of four corners, with z offset
                    // from the player by the slot's gap distance.
                    DuelX.Fighter ai1 = planeMgr.CreateAIPlane(info1, new UnityEngine.Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    ai1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    ai1.Init(false);
                    // Only this first enemy targets the player with its launcher on; the three
                    // below are held with interval preservation and no launcher until Step1
                    // releases them.
                    ai1.SetTarget(this._player);
                    ai1.EnableLauncher(true);
                    this._playFighterManager.AddEnemy(ai1, new FighterPlayInfo(ai1));

                    PlaneInfo info2 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai2 = planeMgr.CreateAIPlane(info2, new UnityEngine.Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                    ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    ai2.SetIntervalPreservation(true, this._player);
                    ai2.Init(false);
                    ai2.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2));

                    PlaneInfo info3 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai3 = planeMgr.CreateAIPlane(info3, new UnityEngine.Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    ai3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    ai3.SetIntervalPreservation(true, this._player);
                    ai3.Init(false);
                    ai3.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai3, new FighterPlayInfo(ai3));

                    PlaneInfo info4 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai4 = planeMgr.CreateAIPlane(info4, new UnityEngine.Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                    ai4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    ai4.SetIntervalPreservation(true, this._player);
                    ai4.Init(false);
                    ai4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai4, new FighterPlayInfo(ai4));

                    SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);

                    // If lifeEnemyCount reports the four enemies, the threshold starts at 3, and
                    // the first kill releases the first held enemy.
                    this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;

                    this._player.EnableLauncher(true);

                    // Until this point Update returns immediately, so the timer and the
                    // missing-player check are both inactive.
                    this._playStepFunction = new EventCall(this.Step1);
                    break;
            }
        }

        private void Update()
        {
            if (this._playStepFunction == null) { return; }

            // プレイヤー機処理
            if (this._playFighterManager.player == null)
            {
                // 機体が見つからないと失敗
                this._successResult = false;
                // A missing player fighter ends the scenario as a failure with a 2-second finish
                // delay.
                this.SetResultScenario();
                this.StepFinish(2f);
                return;
            }
            
            this._playStepFunction();
        }

        private void Step1()
        {
            // 制限時間の表示
            this._remainTime -= UnityEngine.Time.deltaTime;
            if (this._remainTime < 0f) { this._remainTime = 0f; }
            PlayGUI.playGUI.SetTimeLabel(this._remainTime);

            // タイムアップ
            if (this._remainTime == 0f)
            {
                // Time-up does not set _successResult here and finishes with a 1-second delay. It
                // returns before the kill check, so kills on that frame are not evaluated.
                this.SetResultScenario();
                this.StepFinish(1f);
                return;
            }

            // With a threshold of 3 and four enemies, the first kill drops the count to 3 and
            // passes this test; each release then lowers the threshold to one below the new count.
            if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
            {
                // No live enemies left before time runs out is the success case.
                if (this._playFighterManager.lifeEnemyCount == 0)
                {
                    // クリア
                    this._successResult = true;
                    this.SetResultScenario();
                    this.StepFinish(2f);
                }
                else
                {
                    // 次の敵を有効化する
                    this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                    // The enemy at index 0 of the manager's list is released: its interval
                    // preservation is cleared and its launcher enabled.
                    DuelX.Fighter ai = this._playFighterManager.enemys[0];
                    ai.SetIntervalPreservation(false, null);
                    ai.EnableLauncher(true);
                }
            }
        }
        
        /// <summary>
        /// Undoes the ShowTimeUI(true) call made in ScenarioStart.
        /// </summary>
        public override void FinishArrange()
        {
            // 制限時間を表示しない
            PlayGUI.playGUI.ShowTimeUI(false);
        }

    }
}
