/*
 * Runs a scenario of three message popups and then returns to the scenario map. NextPlayStep shows
 * the popup text for the current dialogue entry and sets _playStepFunction to Step1. Update then
 * calls Step1 each frame, and Step1 calls StepFinish(0) once the message box is inactive.
 */
using UnityEngine;
using DuelX;

public class EventScenario44 : Scenario
{
    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        // _scenarioIndex must be a valid index into _scenario. A dialogue name other than Step1 to
        // Step3 shows nothing and leaves _playStepFunction as it was.
        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
        case "Step1":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro44-popup1"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step2":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro44-popup2"), Color.white);
            _playStepFunction = Step1;
            break;
        case "Step3":
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro44-popup3"), Color.white);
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
