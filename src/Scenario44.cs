/*
 * Runs a wave of three planes released one per kill, followed by a duel with a single ace that
 * arrives after a camera intro. NextPlayStep reacts to the "Step1" entry by spawning the wave and
 * installing Step1, which ends the step with StepFinish(1f) once no planes are alive. The "Step2"
 * entry spawns the ace and starts Direction. Direction holds input through two fixed-camera phases
 * of two seconds each, then restores the camera and launchers and installs Step2, which reports
 * success at zero enemies. Update stops with a failure result whenever the player is gone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Scenario44 : Scenario {

	PlayFighterManager _playFighterManager;
	int _enemyNextKillCount;
	DuelX.Fighter _player;

	//-------------------------------
	public Scenario44(){}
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
				// If the two random picks return 1 and then 0, the plane starts at
				// (CenterSquare.x, -CenterSquare.y), offset in z from the player by
				// GetPlaneGapDistance(1).
				DuelX.Fighter enemy = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.EnableLauncher(true);
				enemy.SetTarget(_player);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				// Reserve planes hold their interval from the player with launchers off and no
				// target until Step1 releases them one at a time.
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
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);
				
				_playStepFunction = Step1;
			}
			break;
			case "Step2":
			{
				PlaneManager planeManager = PlaneManager.instance;
				ActorPlayerInfo actorInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(11));
				// The ace keeps its actor info but flies the plane from GetPlaneInfo(5) in place
				// of the actor entry's own plane.
				PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(5));
				actorInfo.SetPlaneInfo(planeInfo);
				DuelX.Fighter enemy = planeManager.CreateAIAcePlane(actorInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.SetTarget(_player);
				enemy.EnableLauncher(false);
				// The ace is registered with the actor info in place of a FighterPlayInfo.
				_playFighterManager.AddEnemy(enemy, actorInfo);

				// Step1 ended with StepFinish, so no step runs during the intro.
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
		
		// This is checked before the step runs, so a missing player ends the mission in failure
		// without evaluating that frame's kill count.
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
				// No result is set here, and the mission only succeeds after the ace falls in
				// Step2.
				StepFinish(1f);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The plane at index 0 of the manager's enemy list at that moment is the one
				// released.
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false,null);
				enemy.EnableLauncher(true);
			}
		}
	}
	//-------------------------------
	IEnumerator Direction(){
		
		Joystick.joystick.EnableJoystick(false);
		// The player's launcher is turned off here rather than in NextPlayStep, and it comes back
		// on once the camera returns to the player.
		_player.EnableLauncher(false);
		_player._isPlayDataCalculator = false;
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		Vector3 targetToCamDir = new Vector3(1,0.5f,1).normalized;
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		// The normalized (1, 0.5, 1) is about (0.667, 0.333, 0.667), since its length is 1.5. The
		// rotation given looks along the opposite of that direction.
		cam.SetFiexdCam(ai.thisTrans,targetToCamDir,10,Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(2f);
		// After two seconds the camera freezes at its present position, still aimed at the ace,
		// for another two seconds.
		cam.SetStopCam(cam._thisTrans.position,ai.thisTrans);
		yield return new WaitForSeconds(2f);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.EnableLauncher(true);
		ai.EnableLauncher(true);
		ai.SetTarget(_player);
		// Step2 is installed only now, so the zero-enemy win check stays idle until the intro is
		// over and input is back.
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
