/*
 * Stages a fight with a camera sequence at each end. Three guard fighters and a special ship are
 * spawned, and the Direction coroutine plays an intro with the joystick disabled. Direction then
 * hands control back and installs Step1, which Update calls every frame while the player fighter
 * exists. Step1 releases guards as the live-enemy count falls, brakes the last ones and resumes
 * the ship's play-data calculation. Once the threshold reaches zero and the ship's hp is 2 or
 * less, Step1 clears itself and starts Direction2, which plays the closing camera sequence and
 * reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DuelX
{
    public class Scenario53 : Scenario
    {
        private PlayFighterManager _playFighterManager = null;
        private DuelX.Fighter _player = null;
        /// <summary>
        /// The special ship spawned in NextPlayStep; Step1 reads its hp, and Direction2 spawns a
        /// replacement if this field is null.
        /// </summary>
        private DuelX.Fighter _specialShip = null;
        /// <summary>
        /// Live-enemy count that triggers the next guard release; reset to one below the live count
        /// at each release.
        /// </summary>
        private int _enemyNextKillCount = 0;

        public Scenario53()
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
                    // The player starts as NonControl with its launcher off below; Direction
                    // restores Control and the launcher after the intro.
                    this._player.state = FighterState.NonControl;

                    PlaneManager planeMgr = PlaneManager.instance;

                    PlaneInfo info1 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai1 = planeMgr.CreateAIPlane(info1, new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    // The guards get move targets of the origin and of 10 units to the left and
                    // right of it along x. ai2 and ai3 always spawn on the matching -x and +x
                    // sides, with only y chosen at random.
                    ai1.SetMoveTarget(Vector2.zero);
                    ai1.Init(false);
                    ai1.EnableLauncher(false);
                    // Guards are registered with the localized "GuardingPlane" label from
                    // TextLanguage.
                    this._playFighterManager.AddEnemy(ai1, new FighterPlayInfo(ai1, TextLanguage.GetText("GuardingPlane")));

                    PlaneInfo info2 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai2 = planeMgr.CreateAIPlane(info2, new Vector3(-Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    ai2.SetMoveTarget(Vector2.right * -10f);
                    ai2.Init(false);
                    ai2.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2, TextLanguage.GetText("GuardingPlane")));

                    PlaneInfo info3 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter ai3 = planeMgr.CreateAIPlane(info3, new Vector3(Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    ai3.SetMoveTarget(Vector2.right * 10f);
                    ai3.Init(false);
                    ai3.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai3, new FighterPlayInfo(ai3, TextLanguage.GetText("GuardingPlane")));

                    // This runs before the special ship is added, so the ship is not yet in the
                    // enemy list when it is called.
                    SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);

                    // 攻撃目標
                    PlaneInfo info4 = new PlaneInfo(planeMgr.GetPlaneInfo(125));
                    // Plane info 125 is built as a special ship rather than a regular AI plane,
                    // held near the player with its launcher off, and kept in _specialShip for
                    // Step1 and Direction2.
                    DuelX.Fighter ai4 = planeMgr.CreateAISpecialShip(info4, new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    ai4.SetMoveTarget(Vector2.zero);
                    ai4.SetIntervalPreservation(true, this._player);
                    ai4.Init(false);
                    ai4.SetTarget(this._player);
                    ai4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai4, new FighterPlayInfo(ai4));
                    this._specialShip = ai4;

                    // If lifeEnemyCount reports the three guards and the ship, the threshold
                    // becomes 3.
                    this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;

                    this._player.EnableLauncher(false);

                    // _playStepFunction is still null, so Update does nothing, not even the
                    // missing-player check, until Direction installs Step1 at its end.
                    StartCoroutine(Direction());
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
                this.SetResultScenario();
                this.StepFinish(2f);
                return;
            }

            this._playStepFunction();
        }

        private IEnumerator Direction()
        {
            // ジョイスティックを使えなくする
            Joystick.joystick.EnableJoystick(false);

            // 演出開始
            CamControl cam = CamControl.camControl;
            // The camera is fixed 25 units from the last entry of the enemy list along a mostly +x
            // direction and is rotated to look back along that direction.
            Vector3 targetToCamDir = new Vector3(1f, 0.1f, 0f).normalized;
            List<DuelX.Fighter> enemys = this._playFighterManager.enemys;
            cam.SetFiexdCam(enemys[enemys.Count - 1].transform, targetToCamDir, 25f, Quaternion.LookRotation(-targetToCamDir));
            yield return new WaitForSeconds(2f);
            cam.SetFixedTargetMove(new Vector3(0f, 0.3f, 1f).normalized, 25f, 0.8f);
            yield return new WaitForSeconds(3f);

            // 敵を動き回らせる
            int finishCount = 0;
            while (finishCount == enemys.Count)
            {
                finishCount = 0;
                for (int i = 0; i < enemys.Count; i++)
                {
                    if (enemys[i].state == FighterState.MoveTargetFinish) { finishCount++; }
                }
                // ループ
                yield return new WaitForSeconds(0.5f);
            }

            // カメラを特定への位置で停止する
            cam.SetStopCam(cam._thisTrans.position, this._player.transform);
            yield return new WaitForSeconds(1f);

            // ブーストさせる
            this._player._boostbutton = 1f;
            // With the joystick disabled, boost is triggered for the player and the last enemy by
            // writing the button value directly.
            enemys[enemys.Count - 1]._boostbutton = 1f;
            yield return new WaitForSeconds(2f);


            // プレイヤーの発射を有効化する
            this._player.EnableLauncher(true);

            // プレイヤーを制御有効にする
            this._player.state = FighterState.Control;
            // Roles after the intro: index 0 attacks, indices 1 to Count-2 are held with interval
            // preservation, and the last entry stays NonControl and held. The loop bounds exclude
            // both ends, so with four entries it covers indices 1 and 2.
            enemys[0].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
            enemys[0].EnableLauncher(true);
            for (int i = 1; i < enemys.Count - 1; i++)
            {
                enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                enemys[i].SetIntervalPreservation(true, this._player);
            }

            enemys[enemys.Count - 1].state = FighterState.NonControl;
            enemys[enemys.Count - 1].SetIntervalPreservation(true, this._player);

            // カメラの追尾用ターゲットを更新する
            cam.SetTarget(this._player);
            cam.camMode = CamMode.Normal;

            // プレイ処理を開始する
            this._playStepFunction = new EventCall(this.Step1);

            // The ship's play-data calculation is switched off once control returns; Step1 turns
            // it back on when it brakes the final guards, and off again before Direction2.
            this._specialShip._isPlayDataCalculator = false;

            // ジョイスティックを使えるようにする
            Joystick.joystick.EnableJoystick(true);
        }

        private void Step1()
        {
            // If the count falls by one per kill from 4, the first kill sets the threshold to 2
            // and arms enemys[0]. The second kill sets it to 1 and the third to 0, and each of
            // those brakes enemys[0] instead and resumes ship calculation.
            if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
            {
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter ai = this._playFighterManager.enemys[0];
                ai.SetIntervalPreservation(false, null);
                if (this._enemyNextKillCount > 1)
                {
                    ai.EnableLauncher(true);
                }
                else
                {
                    ai._breakbutton = 1f;
                    this._specialShip._isPlayDataCalculator = true; // 計算を再開
                }
            }
            else if (this._enemyNextKillCount == 0 && this._specialShip.hp <= 2)
            {
                // This branch is reached only on frames without a release. Clearing the step
                // function stops Update from calling Step1 again, so Direction2 is started only
                // once.
                this._playStepFunction = null;

                this._specialShip._isPlayDataCalculator = false; // 計算を止める
                StartCoroutine(
                  Direction2()
                );
            }
        }

        private IEnumerator Direction2()
        {
            // Smoke is loaded from Resources and instantiated before the null check, then attached
            // to whichever ship exists afterwards.
            GameObject smokeOb = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
            Transform smokeTrans = smokeOb.transform;
            // If the ship field is null, a replacement ship is spawned with gap slot 1 and stored,
            // so the smoke and the camera below have a fighter to follow.
            if (this._specialShip == null)
            {
                PlaneManager planeMgr = PlaneManager.instance;
                PlaneInfo info4 = new PlaneInfo(planeMgr.GetPlaneInfo(125));
                DuelX.Fighter ai4 = planeMgr.CreateAISpecialShip(info4, new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                ai4.SetMoveTarget(Vector2.zero);
                ai4.Init(false);
                ai4.SetTarget(this._player);
                ai4.EnableLauncher(false);
                this._playFighterManager.AddEnemy(ai4, new FighterPlayInfo(ai4));
                this._specialShip = ai4;
            }
            // Parenting the smoke and zeroing its local position keeps it on the ship as the ship
            // moves.
            smokeTrans.parent = this._specialShip.thisTrans;
            smokeTrans.localPosition = Vector3.zero;

            yield return new WaitForSeconds(2f);

            // 演出開始
            CamControl cam = CamControl.camControl;
            yield return new WaitForSeconds(1f);
            // The camera targets the ship in FixedTarget mode and is moved along a normalized (0,
            // 0.5, 1) direction before success is reported.
            cam.SetTarget(this._specialShip);
            cam.camMode = CamMode.FixedTarget;
            cam.SetFixedTargetMove(new Vector3(0f, 0.5f, 1f).normalized, 40f, 1f);
            yield return new WaitForSeconds(3f);

            // 成功
            this._successResult = true;
            this.SetResultScenario();
            this.StepFinish(1f);
        }

    }
}
