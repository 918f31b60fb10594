/*
 * Missile tutorial. The player flies a plane built from entry 122 while an AI enemy spawns at a
 * random corner and fires a missile, and the game slows while a guide marks the incoming missile.
 * Update runs the current step function each frame, but first fails the scenario if the player is
 * null. Step1 chains through Step1_Next1 and Step1_Next2 by reassigning _playStepFunction. Step2
 * then gives the player control for ten seconds against two more missiles and succeeds when that
 * time runs out.
 */
using UnityEngine;
using DuelX;

public class Scenario115 : Scenario
{
    /// <summary>
    /// Seconds of scaled game time the missile marker stays shown; it is never reset, so it serves
    /// a single pass.
    /// </summary>
    private float _delayTime = 1.0f;
    /// <summary>
    /// Countdown for Step2's survival phase.
    /// </summary>
    private float _playTiem = 10.0f;

    private PlayFighterManager _playFighterManager;

    private Fighter _player;
    private Fighter _enemy;
    private LayerMask _layer;

    private Transform _missileGUITrans;

    private Vector2 _guiViewSize;

    private GameObject _guiObj;

    #region Scenario
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        CamControl.camControl.camMode = CamMode.Acceleration;

        this._playFighterManager = PlayFighterManager.instance;
        this._player = this._playFighterManager.player;
        this._player.planeInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122));

        // 초기화
        PlayGUI.playGUI.InitPlayerInfoGUI(this._playFighterManager.playerPlayInfo);
        Joystick.joystick.Init();
        Joystick.joystick.SetJoysticCondition(false, false, false, false);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo dialogue = this._scenario[this._scenarioIndex];
        switch (dialogue._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                this._player.SetMoveTarget(Vector2.zero);
                PlaneManager planeMgr = PlaneManager.instance;
                // Each Random.Range(0, 2) returns 0 or 1 and picks the sign of x and y separately,
                // so the enemy starts at one of four corners of Content.CenterSquare.
                Fighter initEnemy1 = planeMgr.CreateAIPlane(planeMgr.GetPlaneInfo(1), new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                initEnemy1.SetMoveTarget(new Vector2(0.0f, -2.0f));
                initEnemy1.Init();
                initEnemy1.EnableLauncher(true); 
                initEnemy1.SetTarget(this._player); 
                this._enemy = initEnemy1;
                this._playFighterManager.AddEnemy(initEnemy1, new FighterPlayInfo(initEnemy1, string.Empty, 0));

                this._playStepFunction = this.Step1;
                break;

            case "Step2":
                this._player.state = FighterState.Control;

                // 적 제자리 멈춤
                this._enemy.state = FighterState.NonControl;
                this._enemy.FireEventMissile(BulletKind.NormalMissile.ToString(), 2, 1.0f, SkillType.Induction);

                this._playStepFunction = this.Step2;
                break;
        }

    }
    private void Update()
    {
        if (this._playStepFunction == null)
        {
            return;
        }

        // A null player fails the scenario: success is cleared and the result is set before
        // StepFinish(2.0).
        if (this._player == null)
        {
            this._successResult = false;
            this.SetResultScenario();
            this.StepFinish(2.0f);
            return;
        }

        this._playStepFunction();
    }

    private void Step1()
    {
        if (this._enemy.state == FighterState.MoveTargetFinish)
        {
            // 미사일 발사
            this._enemy.FireEventMissile(BulletKind.AroundPointMissile.ToString(), 1, 0.0f, SkillType.Induction);
            // Layer mask with only the Missile layer's bit set, used by the sphere test in
            // Step1_Next1.
            this._layer = 1 << LayerMask.NameToLayer("Missile");


            UIWidget bgWidget = DialogueGUI.instance._background.GetComponent<UIWidget>();
            // The dialogue background's size is the area the missile's viewport position is mapped
            // onto.
            this._guiViewSize = new Vector2(bgWidget.width, bgWidget.height);

            this._playStepFunction = this.Step1_Next1;
        }
    }
    private void Step1_Next1()
    {
        // Looks for any missile collider within 5 units of the player; the first hit halves game
        // speed and supplies the GUI transform to track.
        Collider[] missiles = Physics.OverlapSphere(this._player.thisTrans.position, 5.0f, this._layer);

        if (missiles.Length > 0)
        {
            Time.timeScale = 0.5f;
            this._missileGUITrans = missiles[0].GetComponent<Bullet>()._targetPointGUI;
            this._guiObj = TutorialGUI.instance._skillBtnAround;
            this._guiObj.SetActive(true);

            this._playStepFunction = this.Step1_Next2;
        }
    }
    private void Step1_Next2()
    {
        if (this._delayTime > 0.0f)
        {
            // Time.deltaTime is scaled, so at timeScale 0.5 the 1.0 s delay lasts about 2 real
            // seconds.
            this._delayTime -= Time.deltaTime;

            Vector2 ratePosition = CamControl.camControl.cam.WorldToViewportPoint(this._missileGUITrans.position);
            // Viewport coordinates run from 0 to 1. Scaling by the background size and subtracting
            // half of it centers them, so with width 1280 and x 0.75 the marker sits at 960 - 640
            // = 320.
            this._guiObj.transform.localPosition = new Vector3(this._guiViewSize.x * ratePosition.x - this._guiViewSize.x * 0.5f, this._guiViewSize.y * ratePosition.y - this._guiViewSize.y * 0.5f, 0.0f);
        }
        else
        {
            Time.timeScale = 1.0f;

            this._guiObj.SetActive(false);
            this.StepFinish(0.0f);
        }
    }

    private void Step2()
    {
        // Counts down the 10 s from _playTiem at normal speed, because Step1_Next2 put timeScale
        // back to 1.
        this._playTiem -= Time.deltaTime;

        if (this._playTiem <= 0.0f)
        {
            this._successResult = true;
            this._player._isPlayDataCalculator = false;
            this.StepFinish(1.0f);
        }
    }

    public override void FinishArrange()
    {
        // _guiObj is set only in Step1_Next1, so it can still be null here.
        if (this._guiObj != null)
        {
            this._guiObj.SetActive(false);
        }  
    }
    #endregion
}
