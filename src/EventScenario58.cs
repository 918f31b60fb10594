/*
 * Plays four popup steps in a row and returns to the scenario map. Each dialogue name from Step1
 * to Step4 shows its own localized text and sets Step1 as the per-frame check. Update runs Step1
 * every frame, and once the message box is inactive Step1 calls StepFinish(0).
 */
using UnityEngine;
using DuelX;

public class EventScenario58 : Scenario
{
    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        // An unlisted dialogue name shows nothing and sets no new step function.
        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
        case "Step1":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro58-popup1"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step2":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro58-popup2"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step3":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro58-popup3"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step4":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro58-popup4"), Color.white);
            _playStepFunction = Step1;
            break;
        default:
            break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        _playStepFunction();
    }

    void Step1()
    {
        if (!MessageBox.instance._messageBox.activeSelf)
            StepFinish(0);
    }

    public override void FinishArrange()
    {
        StateBase.SwitchState(GameState.ScenarioMap);
    }
}
