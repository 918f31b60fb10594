/*
 * Shows two localized popups in turn; each step displays its text and installs a poller that
 * Update runs every frame until the message box is hidden, then finishes the step.
 */
using DuelX;

public class EventScenario17 : Scenario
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
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro17-popup1"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
			case "Step2":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro17-popup2"), UnityEngine.Color.white);
				_playStepFunction = Step2;
			break;			
		}
	}

    private void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	/// <summary>
	/// Step1 and Step2 hold the same check; each finishes the step on a frame where the message box
	/// is inactive.
	/// </summary>
	private void Step1()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish();
	}
	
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
