/*
 * Two steps each show a localized popup and install a poller that Update runs every frame; once
 * the message box is hidden the poller finishes the step.
 */
using DuelX;

public class EventScenario23 : Scenario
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
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro23-popup1"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
			case "Step2":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro23-popup2"), UnityEngine.Color.white);
				_playStepFunction = Step2;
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
	/// Same check as Step1, finishing the step on a frame where the box is inactive.
	/// </summary>
	private void Step2()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish();
	}

	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
