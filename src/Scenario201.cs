/*
 * Runs two waves of four AI planes each. Step1 of the dialogue spawns the first wave and installs
 * Step1, which frees the first listed enemy after each kill. When all are dead, Step1 spawns the
 * second wave and hands over to Step2. Step2 repeats the release logic and reports success when
 * the second wave is cleared. Update calls the active step every frame while the player exists and
 * fails the mission otherwise.
 */
using UnityEngine;
using DuelX;

public class Scenario201 : Scenario {

	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	/// <summary>
	/// Live-count threshold: when the number of living enemies falls to it, the next enemy is
	/// released and the threshold drops to one below the new count.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario201()
	{

	}

	public override void ScenarioStart ()
	{
    	DuelX.StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;

		_player = _playFighterManager.player;
		 
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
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
				_player.state = FighterState.Control;

				//	교전 시작
				PlaneManager planeManager = PlaneManager.instance;
			    // Wave one is a leader at gap 1 that attacks at once, then three planes with
			    // launchers off: two at gap 2 and one at gap -1. All four spawn at random
			    // CenterSquare corners.
			    PlaneInfo planeInfo 		= new PlaneInfo(    
	    										planeManager.GetPlaneInfo(GetPlaneKind()));

			    //	생성
			    Fighter fighter = planeManager.CreateAIPlane(
						    				planeInfo,
						                    new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,    
							                              (Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
				                     			          _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
						                    true,
						                    null);
		 	                                     
				fighter.state 				= FighterState.Control;
				fighter.Init(false);
				fighter.EnableLauncher(true);
				
				//	적 리스트에 추가
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
		 
		        //	적 비행기 생성
		 	    PlaneInfo someInfo 	= new PlaneInfo(
		 	    										planeManager.GetPlaneInfo(GetPlaneKind()));
		        
		        Fighter some = planeManager.CreateAIPlane(
							         				someInfo,
							         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
								                               (Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
			                     			                  _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
							                       			   true,
		                        							   null);
	                         
				some.state = FighterState.Control;
		    	// These three stay linked to the player by interval preservation until Step1
		    	// releases each one as enemys[0].
		    	some.SetIntervalPreservation(true, _player);
				some.Init(false);
				some.EnableLauncher(false);
			    
				//	적 리스트에 추가
				_playFighterManager.AddEnemy(some, new FighterPlayInfo(some, string.Empty, 0));
										
				PlaneInfo second = new PlaneInfo(
												planeManager.GetPlaneInfo(GetPlaneKind()));

				fighter = planeManager.CreateAIPlane(
							         				second,
							         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                             							(Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
	                     			                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
							                       	    true,
							                         	null);
		                         
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				fighter.EnableLauncher(false);

			    //	적 리스트에 추가
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
		        
                PlaneInfo third = new PlaneInfo(
												planeManager.GetPlaneInfo(GetPlaneKind()));

				fighter = planeManager.CreateAIPlane(
							         				 third,
							         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
																(Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
			                     			                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
							                       			   true,
		                        							   null);
		                         
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				fighter.EnableLauncher(false);

			    //	적 리스트에 추가
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
                
                //	난이도 조절	
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				
				// Set after the difficulty adjustment, so the threshold is one below the live
				// count at that moment; for example, four alive gives 3.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

		        _player.EnableLauncher(true);
	            // Installed last so Update never runs the check against a half-built wave.
	            _playStepFunction = Step1;

				break;
	         }
		}    	
	}

	/// <summary>
	/// The player check comes before the step call, so losing the player ends in failure even if
	/// the wave was cleared that frame.
	/// </summary>
	private void Update()
	{
		//	현재 아무 처리 없으므로 넘어간다.
		if (_playStepFunction == null)
			return;

		//	플레이어가 없으면 시나리오 실패
	   	if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
	    	
	    	return;
	  	}
	   
		//	현재 명령 실행
		_playStepFunction();
	}
    
    /// <summary>
    /// Each crossing of the threshold has one of two outcomes: an empty field brings the second
    /// wave, otherwise the first listed enemy is freed. Several deaths in one frame are handled
    /// once, with the threshold recomputed from the live count; for example, count 4 dropping to 2
    /// sets it to 1.
    /// </summary>
    private void Step1()
    {
        //	적이 다 죽으면 끝
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
            	// Step2 takes over from the next frame; this null is replaced before Update next
            	// calls the step.
            	_playStepFunction = null;

				PlaneManager planeManager 	= PlaneManager.instance;
			    // Wave two repeats wave one's layout, except the first three planes use y = ±25
			    // instead of the CenterSquare edge, and the leader also gets _isPlayDataCalculator
			    // set.
			    PlaneInfo planeInfo 		= new PlaneInfo(    
	    										planeManager.GetPlaneInfo(GetPlaneKind()));

			    //	생성
			    Fighter fighter = planeManager.CreateAIPlane(
						    				planeInfo,
						                    new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							                              (Random.Range(0, 2) == 0) ? 25f : -25f,
				                     			          _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
						                    true,
						                    null);
		 	                                     
				fighter.state 				= FighterState.Control;
				fighter.Init(false);
				fighter.EnableLauncher(true);

				//	원점 때문에 이렇게 
				fighter._isPlayDataCalculator = true;
				
				//	적 리스트에 추가
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
		 
		        //	적 비행기 생성
		 	    PlaneInfo someInfo 	= new PlaneInfo(
		 	    										planeManager.GetPlaneInfo(GetPlaneKind()));
		        
		        Fighter some = planeManager.CreateAIPlane(
							         				someInfo,
							         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
								                               (Random.Range(0, 2) == 0) ? 25f : -25f,
			                     			                  _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
							                       			   true,
		                        							   null);
	                         
				some.state = FighterState.Control;
		    	some.SetIntervalPreservation(true, _player);
				some.Init(false);
				some.EnableLauncher(false);
			    
				//	적 리스트에 추가
				_playFighterManager.AddEnemy(some, new FighterPlayInfo(some, string.Empty, 0));
										
				PlaneInfo second = new PlaneInfo(
												planeManager.GetPlaneInfo(GetPlaneKind()));

				fighter = planeManager.CreateAIPlane(
							         				second,
							         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                             							(Random.Range(0, 2) == 0) ? 25f : -25f,
	                     			                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
							                       	    true,
							                         	null);
		                         
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				fighter.EnableLauncher(false);

			    //	적 리스트에 추가
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
		        
                PlaneInfo third = new PlaneInfo(
												planeManager.GetPlaneInfo(GetPlaneKind()));

				// The last plane of wave two keeps the CenterSquare height.
				fighter = planeManager.CreateAIPlane(
							         				 third,
							         				new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
																(Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
			                     			                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
							                       			   true,
		                        							   null);
		                         
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				fighter.EnableLauncher(false);

			    //	적 리스트에 추가
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
           		
				
				// Recomputed for the new wave; SetLevelOfDifficultyEnemys is not applied to it.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                 
				_playStepFunction  = Step2;
             }
            else
            {     
                //	다음 공격 지정
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                // Freeing here means dropping the interval link, arming the launcher and setting
                // _isPlayDataCalculator; unlike Scenario2 and Scenario20, the enemy's state is
                // left unchanged.
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
				//	유도형 미사일 사용 지정
                fighter.EnableLauncher(true);
				//	원점 때문에 이렇게 
				fighter._isPlayDataCalculator = true;
            }
        }
    }
    
    /// <summary>
    /// Same release logic as Step1, but an empty field ends the mission.
    /// </summary>
    private void Step2()
    {
        //	적이 다 죽으면 끝
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // Reached once the last plane dies, after the final release has brought the
                // threshold down to 0.
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {     
                //	다음 공격 지정
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
				//	유도형 미사일 사용 지정
                fighter.EnableLauncher(true);
				//	원점 때문에 이렇게 
				fighter._isPlayDataCalculator = true;
            }
        }
    }
}
