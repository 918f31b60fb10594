/*
 * Runs a three-step duel against a single ace, driven by dialogue entries. NextPlayStep reads the
 * current entry's label, sets up that step and, for Step2 and Step3, installs a per-frame check in
 * _playStepFunction that Update calls while the player exists. Step1 spawns the ace and hands off
 * to the Direction coroutine, which calls StepFinish when the intro shot ends. Step2 counts hits
 * on the ace while restoring its hp, and Step3 reports success once the ace is gone or falls below
 * 5 hp.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario198 : Scenario {

	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	private int _hitCount;
	/// <summary>
	/// Ace hp captured right after Init; Step2 treats any lower value as a hit and writes this
	/// value back.
	/// </summary>
	private int _originHp;
	private DuelX.Fighter _ai;

	public Scenario198()
	{

	}

	public override void ScenarioStart ()
	{
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		Joystick.joystick.SetJoysticCondition(true, false, true, true);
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
				
				//	아그레시브 에이스		
				PlaneManager planeManager = PlaneManager.instance;
				ActorPlayerManager actorPlayerInfoManager = ActorPlayerManager.instance;
				ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerInfoManager.GetActorPlayerInfo(22));
				actorPlayerInfo.SetActorNameKey("DoctorOs");

				// Spawns at the left or right edge of CenterSquare, chosen at random, at height 0,
				// and offset along z from the player by GetPlaneGapDistance(-1).
				_ai = planeManager.CreateAIAcePlane(
											actorPlayerInfo,
											new Vector3(((Random.Range(0, 2) == 0) ? Content.CenterSquare.x : -Content.CenterSquare.x), 
                 							0f,
                 							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
						 					true,
						 					null);

				_ai.state = FighterState.NonControl;
				_ai.Init(false);
				
				_originHp = _ai.hp;
				_playFighterManager.AddEnemy(_ai, actorPlayerInfo);

                StartCoroutine(Direction());
				               
	         	break;
		   }
	   		case "Step2":
		   	{
				//	AI랑 플레이어 셋팅
				_ai.EnableLauncher(true);
				_ai.state = FighterState.Control;
				_player.EnableLauncher(true);

				//	상대 입장
				_playStepFunction = Step2;
				
				break;
			}
			case "Step3":
			{
				//	조이스틱 원상복구
				Joystick.joystick.SetJoysticCondition(false, true, true, true);
				
				//	상대 유도 미사일 쏘기	
				_ai.FireEventMissile(BulletKind.AroundPointMissile.ToString(), 
																		25,
																		0.1f,
																		SkillType.Induction);

				//	플레이어 상대입장
				_ai.EnableLauncher(true);
				_player._isPlayDataCalculator = true;
				
				//	국면 진행
				_playStepFunction = Step3;
				   
				break;
			}
		}   
	}

   	//	카메라 관련 명령
  private IEnumerator Direction()
	{
	    CamControl cam 	= CamControl.camControl;

	    Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f);
	    cam.SetFiexdCam(_player.thisTrans, 
	    				targetToCamDir, 
	    				15f,       
	    				Quaternion.LookRotation(targetToCamDir));
		
		yield return new WaitForSeconds(1f);
		
		_playFighterManager.enemys[0]._boostbutton = 1f;
		// Lowers the camera offset's y from 0.5 to 0.2 for the follow-up move.
		targetToCamDir.y -= 0.3f;
	    cam.SetFixedTargetMove(targetToCamDir, 
							    23f,
							    1f); 

	    yield return new WaitForSeconds(3f);

	    //	카메라 원상 복귀
	    cam.camMode = CamMode.Normal;
	    
	    //	끝
		StepFinish(0f);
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
  
	/// <summary>
	/// Each frame whose hp reading is below the baseline counts as one hit, however much damage
	/// landed. For example, hp 100 dropping to 70 gives one hit and puts hp back to 100, and a
	/// second such frame starts StepFinish.
	/// </summary>
	private void Step2()  
	{
		//	초간단 데미지 입력
		if (_originHp > _ai.hp)
		{
			_hitCount++;
			_ai.hp = _originHp;	
		}
		
		if (_hitCount >= 2)
		{
			_player._isPlayDataCalculator = false;

	       //	상대 유도 미사일 못쏘게 하기
	       _ai.EnableLauncher(false);
			
			//	추가 명령 없음
			StepFinish(1f);
		}
	}
	
	//	게임오버
	private void Step3()  
	{
		//	AI가 죽으면 시나리오 종료
		if (_ai == null)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(3f);
			
			return;
		}
		else
		{    
			// A weakened ace is sent off at boost rather than finished, and that also ends the
			// mission as a success.
			if(_ai.hp < 5)
			{
				 //	주인공 플레그 조절 계산
				_ai._isPlayDataCalculator = false;
				
				//	AI 후퇴
		     	_ai._boosterToSpeed = 100f;
		     	_ai._boostbutton = 1f;
				
				//	시나리오 성공
				_successResult = true;
				SetResultScenario();
				StepFinish(3f);
				return;
			}
		}
	}
}
