/*
 * Shows one localized pop-up when the play step named Step1 runs, with the result view hidden at
 * start. Each frame it waits until the pop-up closes, then finishes the step. At the end it
 * switches to the scenario map.
 */
using UnityEngine;
using DuelX;

public class EventScenario86 : Scenario {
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
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro86-popup1"), Color.white, null, 0.0f, 30);
			_playStepFunction = Step1;
			break;
		}
		
	}
	
	void Update()
	{
		if(_playStepFunction == null) return;

		_playStepFunction();
	}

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
