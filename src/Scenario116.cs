/*
 * Tutorial for the booster and brake buttons. Each step lifts the button's sprites above the
 * overlay, rings and points at the button, and waits through Update until the player's boosterOn
 * or breakOn flag is set. On that frame the step clears _playStepFunction so its cleanup runs
 * once, drops the lifted sprites back by 200, hides the guides and dialogue, and calls
 * StepFinish(3.0). Only the brake step marks success.
 */
using UnityEngine;
using DuelX;

public class Scenario116 : Scenario
{
    #region Scenario

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.HideDialogueBox();

        DialogueInfo dialogue = this._scenario[this._scenarioIndex];
        switch (dialogue._dialogue)
        {
            case "Step1":
                // Only the third condition flag is on while the booster is taught; Step2 turns on
                // only the fourth, for the brake.
                Joystick.joystick.SetJoysticCondition(false, false, true, false);
                    // Every sprite under the booster's parent is raised by 200 to sit above the
                    // overlay.
                    foreach (UISprite widget in Joystick.joystick._booster.transform.parent.GetComponentsInChildren<UISprite>())
                    {
                        widget.depth += 200;
                    }

                    TutorialGUI.instance._skillBtnAround.transform.position = Joystick.joystick._booster.transform.position;
                    TutorialGUI.instance._skillBtnAround.SetActive(true);
                    TutorialGUI.instance.ShowBtnArrow(Joystick.joystick._booster.transform);
                CamControl.camControl.camMode = CamMode.Normal;
                PlayFighterManager.instance.player.state = FighterState.Control;
                this._playStepFunction = this.Step1;
                break;

            case "Step2":
                Joystick.joystick.SetJoysticCondition(false, false, false, true);
                    foreach (UISprite widget in Joystick.joystick._break.transform.parent.GetComponentsInChildren<UISprite>())
                    {
                        widget.depth += 200;
                    }

                    TutorialGUI.instance._skillBtnAround.transform.position = Joystick.joystick._break.transform.position;
                    TutorialGUI.instance._skillBtnAround.SetActive(true);
                    TutorialGUI.instance.ShowBtnArrow(Joystick.joystick._break.transform);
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
        this._playStepFunction();
    }

    private void Step1()
    {
        if (PlayFighterManager.instance.player.boosterOn)
        {
            // Clearing the step function first stops Update from repeating this block while
            // boosterOn stays true.
            this._playStepFunction = null;
            UISprite[] widgets = Joystick.joystick._booster.transform.parent.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < widgets.Length; i++)
            {
                // Only sprites at 200 or above are lowered, so a sprite raised from 10 to 210
                // returns to 10 and one below 200 is left as it is.
                if (widgets[i].depth >= 200)
                {
                    widgets[i].depth -= 200;
                }
            }
            TutorialGUI.instance.HideAll();
            if (DialogueGUI.instance.isOpenDialogue)
            {
                DialogueGUI.instance.CloseDialogue();
            }
            this.StepFinish(3.0f);
        }
    }
    private void Step2()
    {
        if (PlayFighterManager.instance.player.breakOn)
        {
            // Same single-run guard as Step1, here for breakOn.
            this._playStepFunction = null;

            UISprite[] widgets = Joystick.joystick._break.transform.parent.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < widgets.Length; i++)
            {
                if (widgets[i].depth >= 200)
                {
                    widgets[i].depth -= 200;
                }
            }



            TutorialGUI.instance.HideAll();
            if (DialogueGUI.instance.isOpenDialogue)
            {
                DialogueGUI.instance.CloseDialogue();
            }
            this.StepFinish(3.0f);

            // Success is set on the same frame, after StepFinish has been called.
            this._successResult = true;
        }
    }
    #endregion
}
