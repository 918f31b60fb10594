/*
 * Runs a scenario of three message-box steps and then returns to the scenario map. NextPlayStep
 * shows the localized popup for the current entry's _dialogue. Each step installs Step1 as the
 * per-frame poll, and that poll calls StepFinish once the message box is closed.
 */
using UnityEngine;

public class EventScenario101: Scenario
{
    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo currentScenario = _scenario[_scenarioIndex];

        // A _dialogue that matches no case shows nothing and leaves _playStepFunction as it was.
        switch (currentScenario._dialogue)
        {
            case "Step1":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro101-popup1"), Color.white, null, 0.0f, 30);
                _playStepFunction = Step1;
                break;
            case "Step2":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro101-popup2"), Color.white, null, 0.0f, 30);
                _playStepFunction = Step1;
                break;
            case "Step3":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro101-popup3"), Color.white, null, 0.0f, 30);
                _playStepFunction = Step1;
                break;
        }
    }

    private void Update()
    {
        if (_playStepFunction == null)
        {
            return;
        }
			
        // Runs the current step's poll on every frame until one is set.
        _playStepFunction();
    }
			
    private void Step1()
	{
        if (MessageBox.instance._messageBox.activeSelf == false)
        {
            StepFinish();
        }
    }						

    /// <summary>
    /// Called when the scenario ends, and switches the game state to ScenarioMap.
    /// </summary>
    public override void FinishArrange()
    {
        DuelX.StateBase.SwitchState(GameState.ScenarioMap);
    }
}
