using UnityEngine;
using DuelX;

/// <summary>
/// Message-only mission: two popups in a row, then success with no fighting.
/// </summary>
public class Scenario199 : Scenario {


	private DuelX.Fighter _player;


	public Scenario199()
	{

	}

	public override void ScenarioStart ()
	{
		DuelX.StateBase.SwitchState(GameState.Play);

		_player = PlayFighterManager.instance.player;
	}

	public override void NextPlayStep()
	{
		//	대화창 종료
		DialogueGUI.instance.CloseDialogue();

		//	Next플레이
		DialogueInfo curScenario = _scenario[_scenarioIndex];
		
		switch(curScenario._dialogue)
		{
			case "Step1":
			{
				// The popup's callback calls StepFinish, so the dialogue only moves on after it
				// closes.
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro199-Popup1"), Color.white,
													new EventCall(() => {
														//	끝났으니 다음 명령으로 넘어 간다
														StepFinish(0f);
									}), 0f, 40);
	         break;
		   }
	   		case "Step2":
		   	{
		   		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro199-Popup2"), Color.white,
													new EventCall(() => {
														//	끝났으니 다음 명령으로 넘어 간다
														StepFinish(0f);
									}), 0f, 40);
				break;
			}
			// No step function is ever set in this mission, so Update returns right away and the
			// player-loss check never runs.
			case "Step3":
			{
				//	시나레오 성공
				_successResult = true;
				SetResultScenario();
				
				StepFinish(1f);

				break;
			}
		}   	
	}

	private void Update()
	{
		//	현재 아무 처리 없으므로 넘어간다.
		if (_playStepFunction == null)
			return;

		//	플레이어가 없으면 시나리오 실패
	   	if(_player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
	    	
	    	return;
	  }
	   
		//	현재 명령 실행
		_playStepFunction();
	}
}
