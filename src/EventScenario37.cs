/*
 * Shows five localized popups, one per step, with the text key built from the step number. Every
 * step waits on the same poller until the message box is closed before finishing.
 */
using DuelX;

public class EventScenario37 : Scenario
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
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro37-popup1"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
			case "Step2":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro37-popup2"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
			case "Step3":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro37-popup3"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
			case "Step4":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro37-popup4"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
			case "Step5":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro37-popup5"), UnityEngine.Color.white);
				_playStepFunction = Step1;
			break;
		}
	}

    /// <summary>
    /// Calls whichever poller the current step installed; the null check covers frames where none
    /// is set.
    /// </summary>
    private void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	/// <summary>
	/// Shared by all five steps; it finishes the step as soon as the message box is hidden.
	/// </summary>
	private void Step1()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish();
	}

	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
