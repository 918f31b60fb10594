/*
 * Shows a single localized popup and ends the step through a poller that Update runs each frame
 * until the message box is hidden.
 */
using DuelX;

public class EventScenario40 : Scenario
{
	public override void ScenarioStart()
	{
		PlayResultView.Instance._view.SetActive(false);  // 게임시작 영상 OFF
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch (dialogueInfo._dialogue)
		{
			case "Step1":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro40-popup1"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
		}
	}

    private void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	private void Step1()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish();
	}

	/// <summary>
	/// Switches the game to the scenario map state.
	/// </summary>
	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
