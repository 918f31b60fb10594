/*
 * Runs a timed fight against three guard planes and a special ship. Step1 of the dialogue spawns
 * them, labelling each guard with a number suffix. The Direction coroutine then plays a camera
 * intro and installs Step1 as the per-frame check only at its end. Step1 counts down the
 * 180-second clock and frees the first listed enemy each time another enemy dies. It ends with
 * success when no enemies remain, or with failure when time runs out. FinishArrange hides the
 * timer UI that ScenarioStart showed.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;

public class Scenario20 : Scenario {

	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	/// <summary>
	/// Live-enemy count that releases the next enemy when reached; it is kept one below the current
	/// live count.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario20()
	{

	}

	public override void ScenarioStart ()
	{
		_playFighterManager = PlayFighterManager.instance;

		DuelX.StateBase.SwitchState(GameState.Play);
		
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
		
        PlayGUI.playGUI.ShowTimeUI(true);
        // The countdown only runs inside Step1, which starts after the camera intro, so these 180
        // seconds exclude the intro's 7 seconds.
        _remainTime = 180f;  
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
				_player.state = FighterState.NonControl;

		        //	수호 비행기 생성
		        PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo guardingInfo = new PlaneInfo(
											planeManager.GetPlaneInfo(GetPlaneKind()));	    
				
				// The first guard spawns at a random corner; the second and third are pinned to
				// the right and left edges at a random height. All three use the same z gap.
				Fighter guardingPlane = planeManager.CreateAIPlane(
								guardingInfo,

				         			new Vector3((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, 
	                             		(Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
	                     			    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
	                     			    true,
										null);
										 
			    guardingPlane.SetMoveTarget(Vector2.up * 10f);
                
                guardingPlane.SetIntervalPreservation(true, _player);
                
                guardingPlane.Init(false);
			    guardingPlane.EnableLauncher(true);
			    
			    //	가디언 리스트에 추가
			    _playFighterManager.AddEnemy(guardingPlane, 
			    							new FighterPlayInfo(guardingPlane, string.Format("{0}3", TextLanguage.GetText("GuardingPlane")), 0));
		    
              
				guardingInfo = new PlaneInfo(
									planeManager.GetPlaneInfo(GetPlaneKind()));	 
                
                guardingPlane = planeManager.CreateAIPlane(
										guardingInfo,
                                    new Vector3(Content.CenterSquare.x,
                                            (Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                                    true,
                                    null);

             
			    guardingPlane.SetMoveTarget(Vector2.right * 10f);
              
                guardingPlane.Init(false);
			    guardingPlane.SetIntervalPreservation(true, _player);
                      
			    //	가디언 리스트에 추가
			    _playFighterManager.AddEnemy(guardingPlane, 
			    							new FighterPlayInfo(guardingPlane, string.Format("{0}1", TextLanguage.GetText("GuardingPlane")), 0));
		    
              
				guardingInfo = new PlaneInfo(
									planeManager.GetPlaneInfo(GetPlaneKind()));	
                
                guardingPlane = planeManager.CreateAIPlane(
										guardingInfo,
                                        new Vector3(-Content.CenterSquare.x,
                                                (Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                                        true,
                                        null);

                guardingPlane.SetMoveTarget(Vector2.right * -10f);

            	guardingPlane.SetIntervalPreservation(true, _player);
                guardingPlane.Init(false);
                guardingPlane.EnableLauncher(false);
			    
			    //	가디언 리스트에 추가
			    _playFighterManager.AddEnemy(guardingPlane, 
			    							new FighterPlayInfo(guardingPlane, string.Format("{0}2", TextLanguage.GetText("GuardingPlane")), 0));
		
		
				//	적 비행기 생성	
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                
				PlaneInfo specialShipInfo = new PlaneInfo(planeManager.GetPlaneInfo(124));
           		
           		Fighter specialShip = planeManager.CreateAISpecialShip(
											specialShipInfo,
                                    new Vector3(0f,
                                            0f,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
                                    true,
                                    null);
                                            
                specialShip.state = FighterState.Continue;
                //	유도형 미사일류 봉쇄
				specialShip.verticalMaxDistance = 70f;
				specialShip.horizontalMaxDistance = 100f;

				specialShip.SetIntervalPreservation(true, _player);
                specialShip.Init(false);
			    specialShip.EnableLauncher(false);
			    
			   //	적 리스트에 추가
			    _playFighterManager.AddEnemy(specialShip, new FighterPlayInfo(specialShip, string.Empty, 0));
                        
					
				// Set one below the live count, so the first kill of any enemy triggers the
				// release logic in Step1; for example, four alive gives a threshold of 3.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				StartCoroutine(Direction());
					
				
				break;
	         }
		}   	
	}
	
	private void Update()
	{
		//	현재 아무 처리 없으므로 넘어간다.
		if (_playStepFunction == null)
			return;

	   	if(_playFighterManager.player == null)
    	{
			_successResult = false;
			SetResultScenario();
			StepFinish(0f);

			return;
	    }

	   	//	현재 명령 실행
		_playStepFunction();
	}
	
  private IEnumerator Direction()
	{
	    CamControl cam 			= CamControl.camControl;
	    List<Fighter> enemys 	= _playFighterManager.enemys;

	    // Normalized, this offset is about (0, 0.45, 0.89), used at distance 25; the rotation
	    // looks along the negated offset, back toward the target.
	    Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
	   
	    cam.SetFiexdCam(enemys[enemys.Count - 1].thisTrans,
                        targetToCamDir, 
                        25f, 
                       Quaternion.LookRotation(-targetToCamDir));
	    
	    yield return new WaitForSeconds(3f);
	    
	    enemys[0]._breakbutton 		= 1f;
	    // Indexes 0 and 3 require at least four entries in the enemy list.
	    enemys[3]._boostbutton 		= 1f;
	 
	    yield return new WaitForSeconds(2f);

	    // Holds the camera at its current position while it keeps watching the last listed enemy.
	    cam.SetStopCam(cam._thisTrans.position, enemys[enemys.Count -1].thisTrans);

	    yield return new WaitForSeconds(2f);

	    cam.camMode = CamMode.Normal;
	    cam.SetTarget(_player);
	    enemys[0].EnableLauncher(true);
	    
	    enemys[0].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove,
																				FighterState.NoControlAttack,
																				FighterState.Control);
	    _player.EnableLauncher(true);
	    
	    // Player control returns only here, after Step1 of the dialogue set the player to
	    // NonControl for the intro.
	    _player.state = FighterState.Control;
	    	    
	    // Installed last, so Update does nothing and the clock stays at 180 during the whole
	    // intro.
	    _playStepFunction = Step1;
	}

    private void Step1()
    {	
		_remainTime -= Time.deltaTime;     
		// Clamping to 0 lets the exact comparison in the failure branch below match.
		if (_remainTime <= 0f)
		{
	    	_remainTime = 0f;
	    }

		PlayGUI.playGUI.SetTimeLabel(_remainTime);     
	    
        //	적이 다 죽으면 끝
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Kill handling runs before the timeout check, so a final kill on the frame the clock
            // reaches 0 still counts as success. For example, with threshold 3, if one of four
            // dies then count 3 ≤ 3 and is non-zero, so the threshold becomes 2 and enemys[0] is
            // sent at the player.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(1f);
            }
            else
            {     
                //	다음 공격 지정
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                Fighter behaviour = _playFighterManager.enemys[0];
                // Drops the link to the player that was set at spawn, then targets the player
                // directly.
                behaviour.SetIntervalPreservation(false, null);

                behaviour.SetTarget(_player);
                behaviour.state = MissionLevelSystem.instance.GetMissionLevelFighterState(
			    																FighterState.HitToMove,
																				FighterState.NoControlAttack,
																				FighterState.Control);
                behaviour.EnableLauncher(true);
            }
        }
        //	못죽였으니 시나리오 실패
        else if (_remainTime == 0f)
        {
			// Reached only with enemies still above the threshold and the clock clamped to exactly
			// 0.
			_successResult = false;
			SetResultScenario();
			StepFinish(1f);
        }       
    }
    
		public override void FinishArrange()
		{
        PlayGUI.playGUI.ShowTimeUI(false);
		}
}
