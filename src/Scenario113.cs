/*
 * Runs a scripted flight tutorial. ScenarioStart enters play with a fixed plane. Each NextPlayStep
 * call then reads the current dialogue entry's step name, sets up the joystick, guide graphics and
 * fighters for that step, and stores a per-frame check in _playStepFunction. Update runs that
 * check every frame until it calls StepFinish, so a step advances only when the player meets its
 * goal. Steps 1–4 ask for a held stick push left, right, up and down; Step5 brings in an enemy and
 * moves both planes into place; later steps teach aiming, firing until the enemy is gone, and
 * point at the button holding _autobuttonsprite. Highlighted controls are lifted by fixed depth
 * offsets, which a later check or FinishArrange takes off again.
 */
using System;
using UnityEngine;
using DuelX;

public class Scenario113 : Scenario
{
    /// <summary>
    /// Seconds the current direction has been held. ControlStateUpdate adds to it, and Steps 2–4
    /// set it back to 0 whenever the stick leaves the target direction.
    /// </summary>
    private float _controlTime;
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Set only in Step5. Steps 6 and 8 read it, so they need Step5 to have run first.
    /// </summary>
    private Fighter _enemy;

    #region Scenario
    /// <summary>
    /// Must run before the first NextPlayStep, because it caches the manager and player that every
    /// step uses. The player's plane info is a new PlaneInfo built from PlaneManager entry 1, and
    /// the joystick is reset with only its first condition flag on.
    /// </summary>
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        CamControl.camControl.camMode = CamMode.Acceleration;

        this._playFighterManager = PlayFighterManager.instance;
        PlaneManager planeMgr = PlaneManager.instance;
        // 2차 튜토리얼을 위해 적당히 플레인을 지정.
        PlayFighterManager.instance.player.planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(1));
        this._player = PlayFighterManager.instance.player;

        // 초기화
        PlayGUI.playGUI.InitPlayerInfoGUI(this._playFighterManager.playerPlayInfo);
        Joystick.joystick.Init();
        Joystick.joystick.SetJoysticCondition(true, false, false, false);
    }
    /// <summary>
    /// Each call sets up the one step named by the dialogue entry at _scenarioIndex; a name
    /// matching no case does nothing here. Cases that set _playStepFunction leave completion to
    /// Update, while Step7 and Step9 call StepFinish themselves at once with a 0 delay.
    /// </summary>
    public override void NextPlayStep()
    {
        DialogueGUI.instance.HideDialogueBox();

        DialogueInfo dialogue = this._scenario[this._scenarioIndex];
        switch (dialogue._dialogue)
        {
            case "Step1":
                // The player is slowed to 7 and every joystick condition flag is off while the
                // player is put into Control state below.
                this._player._speed = 7.0f;
                Joystick.joystick.SetJoysticCondition(false, false, false, false);

                // Absolute depths 201 and 202 lift the stick base and knob above the tutorial
                // overlay; ControlStateUpdate later subtracts 200, leaving them at 1 and 2.
                Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth = 201;
                Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth = 202;
                GameObject moveBtnAround = TutorialGUI.instance._moveBtnAround.gameObject;
                moveBtnAround.SetActive(true);
                moveBtnAround.transform.position = Joystick.joystick._moveCenterTrans.position;
                // The arrow points left, the direction Step1 checks for.
                TutorialGUI.instance.ShowMoveBtnArrow(-Vector2.right, Joystick.joystick._moveCenterTrans, 100.0f);

                CamControl.camControl.camMode = CamMode.Normal;
                this._player.state = FighterState.Control;
                this._playStepFunction = this.Step1;
                break;

            case "Step2":
                Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth = 201;
                Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth = 202;
                TutorialGUI.instance._moveBtnAround.SetActive(true);
                TutorialGUI.instance.ShowMoveBtnArrow(Vector2.right, Joystick.joystick._moveCenterTrans, 100.0f);
                this._playStepFunction = this.Step2;
                break;

            case "Step3":
                Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth = 201;
                Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth = 202;

                TutorialGUI.instance._moveBtnAround.SetActive(true);
                TutorialGUI.instance.ShowMoveBtnArrow(Vector2.up, Joystick.joystick._moveCenterTrans, 100.0f);
                this._playStepFunction = this.Step3;
                break;

            case "Step4":
                Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth = 201;
                Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth = 202;
                TutorialGUI.instance._moveBtnAround.SetActive(true);
                TutorialGUI.instance.ShowMoveBtnArrow(-Vector2.up, Joystick.joystick._moveCenterTrans, 100.0f);
                this._playStepFunction = this.Step4;
                break;

            case "Step5":
                DialogueGUI.instance.CloseDialogue();
                // 엔카운터Enemy 추가.
                PlaneInfo myPlaneInfo1 = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(1));
                // The enemy starts at x = -30, at a random height between minus and plus
                // Content.CenterSquare.y, and offset on z from the player by
                // GetPlaneGapDistance(1); it is then sent toward (0, 0).
                Fighter initEnemy1 = PlaneManager.instance.CreateAIPlane(myPlaneInfo1, new Vector3(-30.0f, UnityEngine.Random.Range(-Content.CenterSquare.y, Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                initEnemy1.SetMoveTarget(Vector2.zero);
                initEnemy1.Init();
                this._enemy = initEnemy1;
                this._playFighterManager.AddEnemy(initEnemy1);

                // The joystick is off while both planes fly to their targets; Step5 waits until
                // both report MoveTargetFinish.
                Joystick.joystick.EnableJoystick(false);

                this._player.SetMoveTarget(Vector2.right * -10.0f);
                this._playStepFunction = this.Step5;
                break;
                
            case "Step6":
                DialogueGUI.instance.CloseDialogue();
                Joystick.joystick.EnableJoystick(true);
                Joystick.joystick.SetJoysticCondition(true, false, false, false);

                this._player._speed = 7.0f;
                this._player.state = FighterState.Control; //enemy가 멈춘 후부터 사용할 수 있도록하기 위해
                // The enemy's _isPlayDataCalculator stays false through Steps 6 and 7 and is set
                // back to true in Step8.
                this._enemy._isPlayDataCalculator = false;

                // Unlike Steps 1–4, this lifts the depths by a relative 200. Step6's check
                // subtracts the same 200, so the stick returns to whatever depth it had before.
                Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth += 200;
                Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth += 200;
                
                TutorialGUI.instance._moveBtnAround.gameObject.SetActive(true);
                TutorialGUI.instance._moveBtnAround.transform.position = Joystick.joystick._moveCenterTrans.position;
                TutorialGUI.instance.ShowMoveBtnArrow(Vector2.right, Joystick.joystick._moveCenterTrans, 100.0f);
                this._playStepFunction = this.Step6;
                break;

            case "Step7":
                Joystick.joystick.SetJoysticCondition(true, false, false, false);

                // The attack sprite is set to 202 and each widget returned by GetChildrenComponent
                // gains 203. Step8 undoes this by setting the attack widget to 2 and subtracting
                // 203 from the same children.
                Joystick.joystick._attack.GetComponent<UISprite>().depth = 202;
                UIWidget[] attackBtns1 = Joystick.joystick._attack.gameObject.GetChildrenComponent<UIWidget>();
                foreach (UIWidget btn in attackBtns1)
                {
                    btn.depth += 203;
                }

                TutorialGUI.instance._attackBtnAround.SetActive(true);
                TutorialGUI.instance._attackBtnAround.transform.localScale = Joystick.joystick._attack.transform.localScale;
                TutorialGUI.instance._attackBtnAround.transform.position = Joystick.joystick._attack.transform.position;
                // The ring's scale is flipped on x unless Option.isTouchLeft is true.
                if (Option.isTouchLeft)
                {
                    TutorialGUI.instance._attackBtnAround.transform.localScale = Vector3.one;
                }
                else
                {
                    TutorialGUI.instance._attackBtnAround.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                }
                TutorialGUI.instance.ShowBtnArrow(Joystick.joystick._attack.transform);

                // No per-frame check is set here; StepFinish(0) moves on right away, and the
                // attack button stays highlighted for Step8.
                this.StepFinish(0.0f);
                break;

            case "Step8":
                DialogueGUI.instance.CloseDialogue();
                this._enemy._isPlayDataCalculator = true;
                this._player.EnableLauncher(true);

                // Speed 15 is the same value FinishArrange restores.
                this._player._speed = 15.0f;

                this._playStepFunction = this.Step8;
                break;

            case "Step9":
                this._player.EnableLauncher(false);

                // The button is shown, but its BoxCollider is turned off, so it is only pointed at
                // and cannot be pressed. FinishArrange turns the collider back on and hides the
                // button again.
                Joystick.joystick._autobuttonsprite.transform.parent.gameObject.SetActive(true);
                GameObject soulBoosterButton = Joystick.joystick._autobuttonsprite.transform.parent.gameObject;
                soulBoosterButton.GetComponent<BoxCollider>().enabled = false;
                UIWidget[] widgets1 = soulBoosterButton.GetChildrenComponent<UIWidget>();
                foreach (UIWidget btn in widgets1)
                {
                    btn.depth += 203;
                }
                TutorialGUI.instance.ShowBtnArrow(Joystick.joystick._autobuttonsprite.transform);
                // Step9 is the last step handled here and the only place this scenario marks
                // success.
                this._successResult = true;
                this.StepFinish(0.0f);
                break;
        }
    }
    /// <summary>
    /// Calls the current step's check once per frame; nothing runs while _playStepFunction is null.
    /// </summary>
    private void Update()
    {
        if (this._playStepFunction != null)
        {
            this._playStepFunction();
        }
    }

    /// <summary>
    /// Adds toward ControlStateUpdate's 0.8 s only while the stick's x is below -0.95, nearly full
    /// left. The open dialogue closes on the first such frame.
    /// </summary>
    private void Step1()
    {
        if (Joystick.joystick.moveValue.x < -0.95f)
        {
            if (DialogueGUI.instance.isOpenDialogue)
            {
                DialogueGUI.instance.CloseDialogue();
            }
            this.ControlStateUpdate();
        }
    }
    /// <summary>
    /// Same pattern for a push right (x &gt; 0.95), but any frame outside that range sets
    /// _controlTime back to 0, so the 0.8 s must be held without a break.
    /// </summary>
    private void Step2()
    {
        if (Joystick.joystick.moveValue.x > 0.95f)
        {
            if (DialogueGUI.instance.isOpenDialogue)
            {
                DialogueGUI.instance.CloseDialogue();
            }
            this.ControlStateUpdate();
        }
        else
        {
            this._controlTime = 0.0f;
        }
    }
    /// <summary>
    /// Up push, y above 0.95, with the same reset when the stick leaves that range.
    /// </summary>
    private void Step3()
    {
        if (Joystick.joystick.moveValue.y > 0.95f)
        {
            if (DialogueGUI.instance.isOpenDialogue)
            {
                DialogueGUI.instance.CloseDialogue();
            }
            this.ControlStateUpdate();
        }
        else
        {
            this._controlTime = 0.0f;
        }
    }
    /// <summary>
    /// Down push, y below -0.95, with the same reset.
    /// </summary>
    private void Step4()
    {
        if (Joystick.joystick.moveValue.y < -0.95f)
        {
            if (DialogueGUI.instance.isOpenDialogue)
            {
                DialogueGUI.instance.CloseDialogue();
            }
            this.ControlStateUpdate();
        }
        else
        {
            this._controlTime = 0.0f;
        }
    }
    /// <summary>
    /// Waits until both enemy and player have reached their move targets, then finishes with a 2.0
    /// delay argument.
    /// </summary>
    private void Step5()
    {
        //이동완료
        if (this._enemy.state == FighterState.MoveTargetFinish && this._player.state == FighterState.MoveTargetFinish)
        {
            this.StepFinish(2.0f);
        }
    }
    /// <summary>
    /// While the radar's sqrAimAccuracy is above 1, the arrow is re-aimed every frame along the
    /// normalized direction from player to enemy. Once it falls to 1 or less, stick input is
    /// zeroed, speed drops to 1, the +200 depth lift is removed and the guides are hidden before
    /// StepFinish(1).
    /// </summary>
    private void Step6()
    {
        if (this._player.radar.sqrAimAccuracy > 1.0f)
        {
            TutorialGUI.instance.ShowMoveBtnArrow((_enemy.thisTrans.position - this._player.thisTrans.position).normalized, Joystick.joystick._moveCenterTrans, 100.0f);
        }
        else
        {
            Joystick.joystick.moveValue = Vector3.zero;
            this._player._speed = 1.0f;
            
            // This removes the +200 from Step6 setup.
            Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth -= 200;
            Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth -= 200;
            TutorialGUI.instance._moveBtnAround.gameObject.SetActive(false);
            // The ring is hidden in both branches; only non-touch control also calls HideAll.
            if (Option.isTouchControl)
            {
                TutorialGUI.instance._moveBtnAround.gameObject.SetActive(false);
            }
            else
            {
                TutorialGUI.instance.HideAll();
            }

            this.StepFinish(1.0f);
        }
    }
    /// <summary>
    /// Waits until _enemy compares equal to null, which ends the firing lesson, then restores the
    /// attack button depths raised in Step7.
    /// </summary>
    private void Step8()
    {
        if (this._enemy == null)
        {
            TutorialGUI.instance.HideAll();
            Joystick.joystick._attack.GetComponent<UIWidget>().depth = 2;
            UIWidget[] attackBtns1 = Joystick.joystick._attack.gameObject.GetChildrenComponent<UIWidget>();
            foreach (UIWidget child in attackBtns1)
            {
                child.depth -= 203;
            }

            this.StepFinish(1.0f);
        }
    }
    /// <summary>
    /// Adds each frame's Time.deltaTime, so at 60 frames per second roughly 49 frames of held input
    /// push the total past 0.8 s. It then hides the guides, takes 200 off the stick depths, and
    /// finishes the step with no delay.
    /// </summary>
    private void ControlStateUpdate()
    {
        this._controlTime += Time.deltaTime;

        if (this._controlTime > 0.8f)
        {

            TutorialGUI.instance.HideAll();

            Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth -= 200;
            Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth -= 200;

            this.StepFinish(0.0f);
        }
    }

    /// <summary>
    /// Runs after the scenario ends. It turns the button's collider back on, removes Step9's +203
    /// from its child widgets, hides the button and restores speed 15.
    /// </summary>
    public override void FinishArrange()
    {
        TutorialGUI.instance.HideAll();

        GameObject soulBooster = Joystick.joystick._autobuttonsprite.transform.parent.gameObject;
        soulBooster.GetComponent<BoxCollider>().enabled = true;
        UIWidget[] widgets = soulBooster.GetChildrenComponent<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
            {
                // Only depths above 203 are lowered, so a widget raised from 5 to 208 goes back to
                // 5 and no depth is taken to zero or below.
                if (widgets[i].depth > 203)
                {
                    widgets[i].depth -= 203;
                }

            }
        soulBooster.SetActive(false);

        this._player._speed = 15.0f;
    }
    #endregion
}
