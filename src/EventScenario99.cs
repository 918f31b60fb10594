/*
 * Runs an event scenario of up to five localized pop-ups, one for each play step named Step1
 * through Step5, with the result view hidden at start. Every step reuses the same wait, which
 * finishes the step once the pop-up is no longer active. Finishing returns to the scenario map.
 */
using UnityEngine;
using DuelX;

public class EventScenario99 : Scenario {
	public override void ScenarioStart ()
	{
		PlayResultView.Instance._view.SetActive(false);
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo scenario = _scenario[_scenarioIndex];
		switch( scenario._dialogue )
		{
		case "Step1":
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro99-popup1"), Color.white, null, 0.0f, 30);
			_playStepFunction = Step1;
			break;

		case "Step2":
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro99-popup2"), Color.white, null, 0.0f, 30);
			_playStepFunction = Step1;
			break;

		case "Step3":
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro99-popup3"), Color.white, null, 0.0f, 30);
			_playStepFunction = Step1;
			break;

		case "Step4":
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro99-popup4"), Color.white, null, 0.0f, 30);
			_playStepFunction = Step1;
			break;

		case "Step5":
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro99-popup5"), Color.white, null, 0.0f, 30);
			_playStepFunction = Step1;
			break;
		}
	}
	
	void Update()
	{
		if(_playStepFunction == null) return;
		
		_playStepFunction();
	}
	
	/// <summary>
	/// Polled from Update. Finishing with zero delay clears the step function, so Update stops
	/// calling it and the next dialogue entry is shown.
	/// </summary>
	void Step1()
	{
		if(MessageBox.instance._messageBox.activeSelf) return;
		StepFinish(0.0f);

	}
	
	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
