/*
 * Runs a five-minute survival fight against respawning pairs of AI planes. Step1 of the dialogue
 * spawns the first pair and installs Step1 as the per-frame check that Update calls while the
 * player exists. Each frame, Step1 counts down the timer and reports success when it reaches zero.
 * It also frees the first listed enemy after each kill and spawns a new pair when all are dead.
 * FinishArrange hides the timer UI.
 */
using UnityEngine;
using DuelX;

public class Scenario200 : Scenario {

	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	private int _enemyNextKillCount;

	public Scenario200()
	{

	}

	public override void ScenarioStart ()
	{
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager = PlayFighterManager.instance;

		_player = _playFighterManager.player;
	    
	    
        _remainTime = 300f;
        PlayGUI.playGUI.ShowTimeUI(true);
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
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
				CreateEnemy();
		        
		        //	난이도 조절

		        SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

		        // Recomputed after the difficulty adjustment, replacing the value CreateEnemy set,
		        // so it reflects the live count after SetLevelOfDifficultyEnemys has run.
		        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		 
		        _player.EnableLauncher(true);
		        
		        
	            _playStepFunction = Step1;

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

	private void Step1()
	{	
		_remainTime -= Time.deltaTime;
		
		// Clamping makes the exact equality below true once time runs out. The timer check comes
		// first, so the final frame succeeds even if a kill also happened.
		if (_remainTime < 0f)
		{
	    	_remainTime = 0f;
	    }
		
		PlayGUI.playGUI.SetTimeLabel(_remainTime);     

		//	5분간 버티면 시나리오 성공
		if (_remainTime == 0f)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(1f);

			return;
		}

		//	몹이 1마리 인경우에
	    if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
	    {
	    	//	다음 단계 몹을 생성한다
	    	if (_playFighterManager.lifeEnemyCount == 0)
	    	{
	    		// New waves skip SetLevelOfDifficultyEnemys; CreateEnemy resets the threshold
	    		// itself.
	    		CreateEnemy();
	    	}
            else
            {     
                //	다음 공격 지정
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
                // For example, with a pair alive the threshold is 1; when one dies, count 1 ≤ 1,
                // the threshold becomes 0, and enemys[0] is freed and armed.
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.state = FighterState.Control;
                fighter.SetIntervalPreservation(false, null);
				//	유도형 미사일 사용 지정
                fighter.EnableLauncher(true);

				//	원점 때문에 이렇게 
				fighter._isPlayDataCalculator = true;
            }
	    }
	} 

	public override void FinishArrange()
	{
        PlayGUI.playGUI.ShowTimeUI(false);
	}

    private void CreateEnemy()
    {      	
        //	적 비행기 생성      
	    PlaneManager planeManager 	= PlaneManager.instance;
	    // Both planes spawn at x = ±25 rather than the CenterSquare edge, with random height. The
	    // leader at gap 1 attacks at once, while the wingman at gap 2 waits in NonControl with
	    // launchers off, linked to the player.
	    PlaneInfo planeInfo 		= new PlaneInfo(    
	    										planeManager.GetPlaneInfo(GetPlaneKind()));

	    //	생성
	    Fighter fighter = planeManager.CreateAIPlane(
					    				planeInfo,
					                    new Vector3((Random.Range(0, 2) == 0) ? 25f : -25f,
						                              (Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
			                     			          _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
					                    true,
					                    null);
	 	                                     
		fighter.state 				= FighterState.Control;
		fighter.Init(false);
		fighter.EnableLauncher(true);

		//	적 리스트에 추가
		_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

		//	원점 때문에 이렇게 
		fighter._isPlayDataCalculator = true;
 
        //	적 비행기 생성
 	    PlaneInfo wingaarmyInfo 	= new PlaneInfo(
 	    										planeManager.GetPlaneInfo(GetPlaneKind()));
        
        Fighter wingarmy = planeManager.CreateAIPlane(
					         				wingaarmyInfo,
					         				new Vector3((Random.Range(0, 2) == 0) ? 25f : -25f,     
						                               (Random.Range(0, 2) == 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
	                     			                   _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),
					                       			   true,
                        							   null);
                         
		wingarmy.state = FighterState.NonControl;
		wingarmy.Init(false);
		wingarmy.EnableLauncher(false);
	    wingarmy.SetIntervalPreservation(true, _player);
	    
		//	적 리스트에 추가
		_playFighterManager.AddEnemy(wingarmy, new FighterPlayInfo(wingarmy, string.Empty, 0));

		//	원점 때문에 이렇게 
		wingarmy._isPlayDataCalculator = true;

		// One below the live count, so the next kill of either plane triggers the release branch
		// in Step1.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
