/*
 * Plays a duel against a single ace fighter that must be damaged by a set amount, with a special
 * ship in the scene that has a smoke effect attached. NextPlayStep spawns the ace and the ship on
 * the "Step1" entry, records the hp at which the duel ends, and starts Direction. Direction is a
 * camera intro during which the joystick is disabled and the player cannot fire. It then returns
 * control and installs Step1, which Update calls each frame while the player fighter exists. Step1
 * waits for the ace's hp to reach the target, then sets it boosting and out of control and
 * switches to Step1_Next1, which reports success after a further five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DuelX
{
    public class Scenario54 : Scenario
    {
        private PlayFighterManager _playFighterManager = null;
        private DuelX.Fighter _player = null;
        private DuelX.Fighter _enemy = null;
        private DuelX.Fighter _specialShip = null;
        /// <summary>
        /// Hp at or below which Step1 ends the duel, set to the ace's total hp minus 3.
        /// </summary>
        private int _targetHP = 0;

        /// <summary>
        /// Seconds counted down by Step1_Next1; untouched until that step is installed.
        /// </summary>
        private float _playTime = 5f;

        public Scenario54()
            : base()
        {
        }

        public override void ScenarioStart()
        {
            StateBase.SwitchState(GameState.Play);
            this._playFighterManager = PlayFighterManager.instance;
            this._player = this._playFighterManager.player;

            // ジョイスティック処理
            Joystick.joystick.SetJoysticCondition(true, true, true);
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
                    this._player.state = FighterState.NonControl;

                    PlaneManager planeMgr = PlaneManager.instance;

                    PlaneInfo info1 = new PlaneInfo(planeMgr.GetPlaneInfo(this.GetPlaneKind()));

                    // Actor info 21 is copied and used to build an ace plane rather than a regular
                    // AI plane. It spawns on a random plus or minus x side at the player's own
                    // height.
                    ActorPlayerInfo actorInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(21));
                    DuelX.Fighter ai1 = planeMgr.CreateAIAcePlane(actorInfo, new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        this._player.thisTrans.position.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                    ai1.state = FighterState.Control;
                    ai1.Init(false);
                    this._playFighterManager.AddEnemy(ai1, new FighterPlayInfo(ai1, TextLanguage.GetText("DarkGear")));
                    this._enemy = ai1;

                    // For example, a total hp of 10 gives a target of 7, so the ace is broken off
                    // after losing 3 hp. The base is planeInfo.totalHp, not the ace's current hp.
                    this._targetHP = ai1.planeInfo.totalHp - 3;


                    // 攻撃目標
                    PlaneInfo info4 = new PlaneInfo(planeMgr.GetPlaneInfo(125));
                    DuelX.Fighter ai4 = planeMgr.CreateAISpecialShip(info4, new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        UnityEngine.Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(4)), true);
                    // The ship stays NonControl, held near the player with its launcher off, and
                    // its play-data calculation is switched off below; Step1 never checks it.
                    ai4.state = FighterState.NonControl;
                    ai4.Init(false);
                    ai4.SetIntervalPreservation(true, this._player);
                    ai4.SetTarget(this._player);
                    ai4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(ai4, new FighterPlayInfo(ai4));
                    this._specialShip = ai4;
                    GameObject smokeOb = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
                    Transform smokeTrans = smokeOb.transform;
                    smokeTrans.parent = this._specialShip.thisTrans;
                    smokeTrans.localPosition = Vector3.zero;

                    this._specialShip._isPlayDataCalculator = false;

                    this._player.EnableLauncher(false);

                    // _playStepFunction stays null during the intro, so Update skips every check
                    // until Direction installs Step1.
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
            Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
            // The camera is fixed 40 units from the ship along a normalized (0, 0.5, 1) direction
            // and then stopped in place to look at the player.
            cam.SetFiexdCam(this._specialShip.transform, targetToCamDir, 40f, Quaternion.LookRotation(-targetToCamDir));
            yield return new WaitForSeconds(2f);
            cam.SetStopCam(cam._thisTrans.position, this._player.thisTrans);
            yield return new WaitForSeconds(4f);

            targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
            cam.SetFiexdCam(this._player.transform, targetToCamDir, 6f, Quaternion.LookRotation(-targetToCamDir));
            yield return new WaitForSeconds(2f);
            cam.SetFixedTargetMove(new Vector3(0f, 0.5f, 1f).normalized, 10f, 1f);
            yield return new WaitForSeconds(2f);

            // The ace's boost is set directly while the camera is on the player, after which the
            // camera stops in place to follow the ace.
            this._enemy._boostbutton = 1f;
            yield return new WaitForSeconds(1f);

            cam.SetStopCam(cam._thisTrans.position, this._enemy.thisTrans);
            yield return new WaitForSeconds(2f);

            // カメラを通常に戻す
            cam.camMode = CamMode.Normal;
            cam.SetTarget(this._player);

            // プレイヤーの発射を有効化する
            this._player.EnableLauncher(true);
            // Both launchers are enabled only here, so neither side can fire during the intro.
            this._enemy.EnableLauncher(true);

            // プレイヤーを制御有効にする
            this._player.state = FighterState.Control;

            // ジョイスティックを使えるようにする
            Joystick.joystick.EnableJoystick(true);

            // プレイ処理を開始する
            this._playStepFunction = new EventCall(this.Step1);
        }

        private void Step1()
        {
            // Checked every frame; switching the step function to Step1_Next1 makes this a
            // one-time transition.
            if (this._enemy.hp <= this._targetHP)
            {
                this._enemy._isPlayDataCalculator = false;
                this._playStepFunction = new EventCall(this.Step1_Next1);
                this._enemy._boostbutton = 1f;
                this._enemy._isPlayDataCalculator = false;
                this._enemy.state = FighterState.NonControl;
            }
        }

        private void Step1_Next1()
        {
            // Time.deltaTime makes this count real seconds, so with _playTime at 5, success comes
            // about 5 seconds after the ace breaks off, unless Update's missing-player check ends
            // the scenario first.
            this._playTime -= UnityEngine.Time.deltaTime;
            if (this._playTime <= 0f)
            {
                // ステージクリア
                this._successResult = true;
                this.SetResultScenario();
                this.StepFinish(1f);
                return;
            }
        }

    }
}
