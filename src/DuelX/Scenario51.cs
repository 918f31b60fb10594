/*
 * Runs a combat scenario in which four AI fighters are spawned but only one attacks at a time.
 * When the dialogue entry "Step1" is reached, NextPlayStep spawns the planes, stores a kill
 * threshold and installs Step1 as the per-frame step. Update then calls that step every frame
 * while the player fighter exists. Step1 compares the live-enemy count with the threshold, either
 * releasing the next waiting enemy or reporting success once no enemy is left. ScenarioStart must
 * run first, because it caches the fighter manager and player that the other methods dereference.
 */
using System;

namespace DuelX
{
    public class Scenario51 : Scenario
    {
        private PlayFighterManager _playFighterManager = null;
        private DuelX.Fighter _player = null;

        /// <summary>
        /// Live-enemy count at which the next waiting enemy is released; after each release it
        /// is set one below the live count.
        /// </summary>
        private int _enemyNextKillCount = 0;

        public Scenario51()
            : base()
        {
        }

        /// <summary>
        /// Caches the manager and player once; NextPlayStep and Update read these fields, so both
        /// would hit null references if this had not run.
        /// </summary>
        public override void ScenarioStart()
        {
            StateBase.SwitchState(GameState.Play);
            this._playFighterManager = PlayFighterManager.instance;
            this._player = this._playFighterManager.player;

            // ジョイスティック処理
            Joystick.joystick.SetJoysticCondition(true, true, false);
        }

        /// <summary>
        /// Called for each dialogue entry; only the entry named "Step1" does anything beyond
        /// closing the dialogue, and any other name leaves the play step as it was.
        /// </summary>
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
                    // Random.Range(0, 2) with int arguments returns 0 or 1, so x and y are each
                    // chosen as plus or minus the CenterSquare value, putting the plane at one of
                    // four corners; z is the player's z plus the gap distance for slot 1.
                    DuelX.Fighter ai1 = planeMgr.CreateAIPlane(info1, new UnityEngine.Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    ai1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    ai1.Init(false);
                    // Only this first enemy gets the player as its target and an enabled launcher,
                    // so it is the one attacking from the start.
                    ai1.SetTarget(this._player);
                    ai1.EnableLauncher(true);
                    this._playFighterManager.AddEnemy(ai1, new FighterPlayInfo(ai1));

                    PlaneInfo info2 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai2 = planeMgr.CreateAIPlane(info2, new UnityEngine.Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    // The other three are held with interval preservation against the player and a
                    // disabled launcher until Step1 releases them one by one.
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
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
                    ai4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    ai4.SetIntervalPreservation(true, this._player);
                    ai4.Init(false);
                    ai4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai4, new FighterPlayInfo(ai4));

                    SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);

                    // If lifeEnemyCount reports the four enemies added above, the threshold
                    // becomes 3, so the first kill triggers the first release.
                    this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;

                    this._player.EnableLauncher(true);

                    // Update returns early until this assignment, so neither the missing-player
                    // check nor any release runs before the planes exist.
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
                // A lost player fighter is reported as failure, with a 2-second delay passed to
                // StepFinish.
                this.SetResultScenario();
                this.StepFinish(2f);
                return;
            }

            this._playStepFunction();
        }

        private void Step1()
        {
            // Tested every frame; each release sets the threshold one below the live count, so
            // each check that passes releases exactly one enemy.
            if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
            {
                // Zero live enemies is the success case; because it is tested first, the release
                // branch below never reads the enemy list when the count is zero.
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
                    // The released fighter is whichever sits at index 0 of the manager's enemy
                    // list; clearing its interval preservation and enabling its launcher lets it
                    // engage. After the first kill, a count of 3 against a threshold of 3 sets the
                    // threshold to 2, so the next kill is the next trigger.
                    DuelX.Fighter ai = this._playFighterManager.enemys[0];
                    ai.SetIntervalPreservation(false, null);
                    ai.EnableLauncher(true);
                }
            }
        }
    }
}
