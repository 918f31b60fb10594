/*
 * Runs two combat waves of single AI planes. Step1 fights one spawned enemy and finishes once the
 * live enemy count reaches zero; Step2 spawns another and reports success when that wave is
 * cleared. NextPlayStep picks the wave from the dialogue label and sets _playStepFunction, which
 * Update runs each frame unless the player is gone.
 */
using UnityEngine;
using DuelX;

public class Scenario2 : Scenario {

	private PlayFighterManager _playFighterManager;
	/// <summary>
	/// Live-enemy threshold for Step1; when the live count falls to it, the first listed enemy is
	/// released to attack.
	/// </summary>
	private int _nextEnemyCount;

	public Scenario2()
	{

	}

	public override void ScenarioStart ()
	{
		_playFighterManager = PlayFighterManager.instance;
	    
	    DuelX.StateBase.SwitchState(GameState.Play);
		
		Joystick.joystick.SetJoysticCondition(true, false, false, false);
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
				//	시나리오 시작
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				
				//	플레이어 셋팅
				PlayFighterManager.instance.player.state = FighterState.Control;
				
				_playStepFunction = Step1;
				
		        CreateEnemy(1);
		        
		        SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
		        // Step1 waits until the live count reaches this value, then sets it one below the
		        // live count.
		        _nextEnemyCount = _playFighterManager.lifeEnemyCount;
		        _playFighterManager.player.EnableLauncher(true);
	            
	            break;
	         }
	         case "Step2":
	         {
		         _playStepFunction = Step2;
	             
		         CreateEnemy(1);
	             
	             break;
	         }
		}   	
	}

	
	private void Update()
	{
		//	현재 아무 처리 없으므로 넘어간다.
		if (_playStepFunction == null)
			return;

	   	// Runs before the step function, so a loss found on the same frame as a win ends the
	   	// mission once, as lost.
	   	if(_playFighterManager.player == null)
    	{
			SetResultScenario();
			StepFinish(2f);
			return;
	    }

	   	//	현재 명령 실행
		_playStepFunction();
	}
	
    /// <summary>
    /// Because _nextEnemyCount starts equal to the live count, the first call passes the check at
    /// once. With one enemy alive, it sets the threshold to 0 and frees that enemy to attack, and
    /// the enemy's death later ends the step.
    /// </summary>
    private void Step1()
    {
        //	적이 다 죽으면 끝
        if (_playFighterManager.lifeEnemyCount <= _nextEnemyCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                StepFinish(1f);
            }
            else
            {     
                //	다음 공격 지정
                _nextEnemyCount = _playFighterManager.lifeEnemyCount - 1;
                
                DuelX.Fighter behaviour = _playFighterManager.enemys[0];
                behaviour.SetIntervalPreservation(false, null);
                behaviour.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.Continue,
																FighterState.HitToMove,
																FighterState.Control);
                behaviour.EnableLauncher(true);

            }
        }
    }
    
    private void Step2()
    {
        //	적이 다 죽으면 끝
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            // Cleared so Update stops calling Step2 and StepFinish runs only once.
            _playStepFunction = null;
            StepFinish(2f);
        }
    }
    
    private void CreateEnemy(int dirGap)
    {      	
        //	적 비행기 생성     
	    PlaneInfo planeinfo = new PlaneInfo(
									PlaneManager.instance.GetPlaneInfo(GetPlaneKind()));

	    
	    
	    // Spawns at a random corner of CenterSquare, offset along z from the player by
	    // GetPlaneGapDistance(dirGap).
	    Fighter behaviour = PlaneManager.instance.CreateAIPlane(
												planeinfo,
						         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
	                             					(Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
	                     			                _playFighterManager.player.thisTrans.position.z + Calculator.GetPlaneGapDistance(dirGap)),
						         				true,
						         				null);
	 	                             
		behaviour.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.Continue,
																FighterState.HitToMove,
																FighterState.Control);
		behaviour.Init(false);
		behaviour.EnableLauncher(true);
	    // Starts linked to the player through interval preservation; Step1 lifts this link when it
	    // frees the enemy.
	    behaviour.SetIntervalPreservation(true, _playFighterManager.player);
	    
		// The cast fixes the type of the null play-info argument.
		_playFighterManager.AddEnemy(behaviour, (FighterPlayInfo)null);
    }  
}
