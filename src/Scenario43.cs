/*
 * Runs a two-stage mission: a three-plane wave released one plane per kill, then a single ace
 * fighter introduced by a short camera sequence. NextPlayStep handles the "Step1" entry by
 * spawning the wave and pointing _playStepFunction at Step1, which calls StepFinish(1f) without a
 * result once all of them are down. The "Step2" entry spawns the ace and starts Direction, which
 * gives back control after about four seconds and switches to Step2. Update checks for a lost
 * player before running the current step, and Step2 reports success when no enemies remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Scenario43 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	int _enemyNextKillCount;

	//-------------------------------
	public Scenario43(){}
	//-------------------------------
	public override void ScenarioStart(){
		
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true,true,false,true);
	}
	//-------------------------------
	public override void NextPlayStep(){
		DialogueGUI.instance.CloseDialogue();
		switch(_scenario[_scenarioIndex]._dialogue){
			case "Step1":
			{
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				
				_player.state = FighterState.Control;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// Two coin flips from Random.Range(0,2), which returns 0 or 1, choose the signs of
				// x and y. The z position is the player's z plus the gap distance.
				DuelX.Fighter enemy = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.EnableLauncher(true);
				enemy.SetTarget(_player);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
				// This is taken after all three AddEnemy calls, so three spawns give a threshold
				// of 2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);

				_playStepFunction = Step1;
			}
			break;
			case "Step2":
			{
				PlaneManager planeManager = PlaneManager.instance;
				// The ace flies the plane from its own actor entry rather than one from
				// GetPlaneKind, and AddEnemy receives the actor info instead of a FighterPlayInfo.
				ActorPlayerInfo actorInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(10));
				PlaneInfo planeInfo = new PlaneInfo(actorInfo.planeInfo);
				actorInfo.SetPlaneInfo(planeInfo);
				DuelX.Fighter enemy = planeManager.CreateAIAcePlane(actorInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				// Launchers on both sides stay off until Direction finishes, so neither side fires
				// during the camera intro.
				enemy.EnableLauncher(false);
				enemy.SetTarget(_player);
				_playFighterManager.AddEnemy(enemy, actorInfo);
				_player.EnableLauncher(false);
				// _playStepFunction still points to Step1 while the intro runs; with only the ace
				// alive, lifeEnemyCount is 1 and so stays above the threshold of 0 left by the
				// earlier steps.
				StartCoroutine(Direction());
			}
			break;
		}
	}
	//-------------------------------
	void Update(){
		if(_playStepFunction == null){
			return;
		}
			
		// This is checked first, so a frame with no player ends in failure without running the
		// current step.
		if(_playFighterManager.player == null){
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		_playStepFunction();
	}
	//-------------------------------
	void Step1(){
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount == 0){
				// Unlike the single-stage missions, this sets no result. It only ends the step
				// after one second.
				StepFinish(1f);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The next plane released is the one at index 0 of the manager's enemy list.
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false,null);
				enemy.EnableLauncher(true);
			}
		}
	}
	//-------------------------------
	IEnumerator Direction(){
		
		Joystick.joystick.EnableJoystick(false);
		// Play data is paused and the joystick disabled for the intro, and both are restored at
		// the end in reverse order.
		_player._isPlayDataCalculator = false;
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		// The vector (1, 0.5, 1) has length 1.5, so normalized it is about (0.667, 0.333, 0.667).
		// The rotation passed with it looks along the opposite direction.
		Vector3 targetToCamDir = new Vector3(1,0.5f,1).normalized;
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		cam.SetFiexdCam(ai.thisTrans,targetToCamDir,10,Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(2f);
		// After two seconds the camera stops at its current position while still aimed at the ace,
		// and it holds there for two more seconds.
		cam.SetStopCam(cam._thisTrans.position,ai.thisTrans);
		yield return new WaitForSeconds(2f);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.EnableLauncher(true);
		ai.EnableLauncher(true);
		ai.SetTarget(_player);
		// Step2 is installed only after control returns, so the zero-enemy win check begins when
		// the intro ends.
		_playStepFunction = Step2;
		_player._isPlayDataCalculator = true;
		Joystick.joystick.EnableJoystick(true);
	}
	//-------------------------------
	void Step2(){
		if(_playFighterManager.lifeEnemyCount == 0){
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
		}
	}
}
