/*
 * Shows one localized popup and, once the message box is hidden, finishes the step with the
 * argument 2.
 */
using DuelX;

public class EventScenario39 : Scenario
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
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro39-popup1"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
		}
	}

    private void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	/// <summary>
	/// Polled from Update every frame while the popup is open.
	/// </summary>
	private void Step1()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish(2);
	}

	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
